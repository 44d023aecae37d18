/*
 * Collects the sizes at which one texture is used, next to its own _width and _height. It
 * summarizes them as maximum, minimum, average and average offset from the texture's dimensions.
 * Init must run before AddSize or AddDeviceSize, because it creates both lists. Each summary
 * method takes useDevice to read _deviceSizes instead of _sizes, while ToString and IsFlagged use
 * only _sizes.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureInfo : ScriptableObject {

	public string _textureName;
	public int _width;
	public int _height;
	public List<Vector2> _sizes;
	public List<Vector2> _deviceSizes;

	public void Init()
	{
		_sizes = new List<Vector2>();
		_deviceSizes = new List<Vector2>();
	}
	
	public void AddSize(Vector2 size)
	{
		_sizes.Add(size);
	}

	public void AddDeviceSize(Vector2 size)
	{
		_deviceSizes.Add(size);
	}

	public Vector2 GetMaxUsed(bool useDevice = false)
	{
		var sizeList = _sizes;
		if (useDevice)
		{
			sizeList = _deviceSizes;
		}
		Vector2 maxVec = new Vector2(0, 0);
		foreach (var s in sizeList)
		{
			// Starts at zero, so an empty list gives (0, 0); each component is truncated to a
			// whole number.
			maxVec.x = (int)Mathf.Max(s.x, maxVec.x);
			maxVec.y = (int)Mathf.Max(s.y, maxVec.y);
		}
		
		return maxVec;
	}
	
	public Vector2 GetMinUsed(bool useDevice = false)
	{
		var sizeList = _sizes;
		if (useDevice)
		{
			sizeList = _deviceSizes;
		}
		// With no sizes, the result stays at int.MaxValue in both components.
		Vector2 minVec = new Vector2(int.MaxValue, int.MaxValue);
		foreach (var s in sizeList)
		{
			minVec.x = (int)Mathf.Min(s.x, minVec.x);
			minVec.y = (int)Mathf.Min(s.y, minVec.y);
		}
		
		return minVec;
	}
	
	public Vector2 GetAvgUsed(bool useDevice = false)
	{
		var sizeList = _sizes;
		if (useDevice)
		{
			sizeList = _deviceSizes;
		}
		Vector2 avgVec = Vector2.zero;
		foreach (var s in sizeList)
		{
			avgVec += s;
		}
		// The guard leaves an empty list at Vector2.zero instead of dividing by zero.
		if (sizeList.Count > 0)
		{
			avgVec.x /= sizeList.Count;
			avgVec.y /= sizeList.Count;
		}
		
		return avgVec;
	}

	public Vector2 GetDeviation(bool useDevice = false)
	{
		var sizeList = _sizes;
		if (useDevice)
		{
			sizeList = _deviceSizes;
		}
		Vector2 avgVec = Vector2.zero;
		foreach (var s in sizeList)
		{
			// Averages how far each used size is from the texture's own size; a negative value
			// means it is drawn smaller. Example: width 512 with used widths 256 and 384 gives
			// (-256 - 128) / 2 = -192.
			avgVec.x += s.x - _width;
			avgVec.y += s.y - _height;
		}
		if (sizeList.Count > 0)
		{
			avgVec.x /= sizeList.Count;
			avgVec.y /= sizeList.Count;
		}
		
		return avgVec;
	}

	public override string ToString()
	{
		string result = string.Empty;

		var maxUsed = GetMaxUsed();
		var minUsed = GetMinUsed();
		var avgUsed = GetAvgUsed();
		var deviation = GetDeviation();
		
		if (IsFlagged())
		{
			result += "!!!!!!!!!!!!!" + _textureName + "!!!!!!!!!!!!!\n";
		}
		else
		{
			result += "-------------" + _textureName + "-------------\n";
		}

		result += "width: " + _width + "   height: " + _height + "\n";
		result += "deviation width used: " + deviation.x + "   deviation height used: " + deviation.y + "\n";
		result += "max width used: " + maxUsed.x + "   max height used: " + maxUsed.y + "\n";
		result += "min width used: " + minUsed.x + "   min height used: " + minUsed.y + "\n";
		result += "avg width used: " + avgUsed.x + "   avg height used: " + avgUsed.y + "\n";
		result += "---------------------------------------";
		result += "\n\n";

		return result;
	}

	public bool IsFlagged()
	{
		var deviation = GetDeviation();
		// size is half the texture, and the threshold below is half of that, so a quarter of each
		// dimension. A texture is flagged when either axis is, on average, used more than that
		// much smaller. Example: width 512 gives a threshold of 128, so a deviation of -192 flags
		// it.
		var size = new Vector2(_width, _height) - new Vector2(_width * 0.5f, _height * 0.5f);
		return ((deviation.x < 0 && Mathf.Abs(deviation.x) > size.x * 0.5f) ||
			    (deviation.y < 0 && Mathf.Abs(deviation.y) > size.y * 0.5f));		
	}
}
