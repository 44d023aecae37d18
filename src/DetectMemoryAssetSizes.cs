/*
 * Periodically measures the runtime memory of every loaded object in one chosen asset category and
 * lists the results, grouped by name, in a persistent on-screen text. Awake keeps the object
 * across scenes and builds the UI through Init. Update counts _currentTime down and calls
 * UpdateData every _updateFrequency seconds, with the first run on the first frame. UpdateData
 * fetches objects with Resources.FindObjectsOfTypeAll and sums their Profiler sizes in megabytes
 * per object name. It sorts the names by total usage, largest first, and prints those at or above
 * _minUsage that match _filterString.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class DetectMemoryAssetSizes : MonoBehaviour
{
	public enum MeasurableAssets
	{
		ANIMATION,
		AUDIO,
		MATERIALS,
		MESH,
		TEXTURE,
	}
	
	public MeasurableAssets _assetsToMeasure = MeasurableAssets.TEXTURE;
	
	public float _updateFrequency = 30.0f; // in seconds
	public float _currentTime = 0.0f;
	
	public string _filterString = string.Empty;
	public float _minUsage = 0.001f;
	
	public Color _color = Color.white;
	
	UIContainer _container;
	UITextElement _text;
	
	public void Awake()
	{
		_color = Color.white;
		_currentTime = 0.0f;

		DontDestroyOnLoad(this.gameObject);
		Init();
	}
	
	private static DetectMemoryAssetSizes _instance;
	
	public static void CreateInstance()
	{
		if(_instance == null)
		{
			GameObject g = new GameObject("DetectMemoryAssetSizes");
			_instance = g.AddComponent<DetectMemoryAssetSizes>();
		}
	}
	
	public static DetectMemoryAssetSizes GetInstance()
	{
		return _instance;
	}
	
	public static bool Exists()
	{
		return _instance != null;
	}
	
	public static void DestroyInstance()
	{
		Destroy (_instance.gameObject);
		_instance = null;
	}
	
	public void Init()
	{
		_container = UIContainer.CreateContainer();
		
		_text = UITextElement.CreateText(string.Empty, "GRF", 26, 70);
		_text.SetRelativeScreenPosition(new Vector2(.95f,.9f));
		_text.SetAlignment(TextAnchor.UpperRight, TextAlignment.Right);
		
		this._container.transform.parent = this.transform;
		this._text.transform.parent = this._container.transform;
		_container.Show();
	}

	public void Update()
	{
    _currentTime -= Time.deltaTime;
    if (_currentTime <= 0.0f)
    {
      _currentTime = _updateFrequency;
      UpdateData();
    }
  }
  
	private void UpdateData()
	{
		UnityEngine.Object[] assetsOfType = null;
		
		// Values outside the enum leave without touching the display.
		switch(_assetsToMeasure)
		{
			case(MeasurableAssets.ANIMATION):
			{
				assetsOfType = Resources.FindObjectsOfTypeAll(typeof(AnimationClip));
				break;
			}
			case(MeasurableAssets.AUDIO):
			{
				assetsOfType = Resources.FindObjectsOfTypeAll(typeof(AudioClip));
				break;
			}
			case(MeasurableAssets.MATERIALS):
			{
				assetsOfType = Resources.FindObjectsOfTypeAll(typeof(Material));
				break;
			}
			case(MeasurableAssets.MESH):
			{
				assetsOfType = Resources.FindObjectsOfTypeAll(typeof(Mesh));
				break;
			}
			case(MeasurableAssets.TEXTURE):
			{
				assetsOfType = Resources.FindObjectsOfTypeAll(typeof(Texture2D));
				break;
			}
			default:
			{
				return;
			}
		}
		
		if(assetsOfType == null)
		{
			return;
		}
		
		Dictionary<string, int> amountOfEachType = new Dictionary<string, int>();
		Dictionary<string, float> memoryPerType = new Dictionary<string, float>();
		
		// Converts bytes to megabytes, e.g. 2,097,152 bytes counts as 2.0 MB.
		float bytesToMegs = 1.0f/(1024*1024);
		float totalMemCounted = 0.0f;
		float otherMemCounted = 0.0f;
		
		foreach(UnityEngine.Object subObject in assetsOfType)
		{
			float curMem = Profiler.GetRuntimeMemorySize (subObject)*bytesToMegs;
			
			// Unnamed objects go only into the "other" total and are never listed.
			if((subObject.name != string.Empty) && (subObject.name != null))
			{
				totalMemCounted += curMem;
				// Objects that share a name are merged, so two 1.5 MB meshes with one name become
				// a single line with count 2, 3 MB total and 1.5 MB each.
				if(memoryPerType.ContainsKey (subObject.name))
				{
					memoryPerType[subObject.name] += curMem;
					amountOfEachType[subObject.name] ++;
				}
				else
				{
					memoryPerType.Add (subObject.name, curMem);
					amountOfEachType.Add(subObject.name, 1);
				}
			}
			else
			{
				otherMemCounted += curMem;
			}
		}
		
		List<KeyValuePair<string, float>> myList = new List<KeyValuePair<string, float>>(memoryPerType);
		myList.Sort((
			delegate(KeyValuePair<string, float> firstPair, KeyValuePair<string, float> nextPair) {
				// Comparing the second value to the first reverses the order, so the largest total
				// comes first.
				return nextPair.Value.CompareTo(firstPair.Value);
			}
		)
		);
		
		
		StringBuilder builder = new StringBuilder();
		builder.Append("Total Usage: ");
		builder.Append(totalMemCounted + otherMemCounted);
		builder.Append (" (game - ");
		builder.Append(totalMemCounted);
		builder.Append(") (other - ");
		builder.Append (otherMemCounted);
		builder.Append (")\n");
		
		foreach(KeyValuePair<string, float> myPair in myList)
		{
			// The threshold is in megabytes and applies to each name's combined total, not to
			// single objects.
			if(myPair.Value >= _minUsage)
			{
				// A null or empty filter shows every name; otherwise a case-sensitive substring
				// match is required.
				if((_filterString == null) || (_filterString.Equals (string.Empty)) || (myPair.Key.Contains (_filterString)))
				{
					builder.Append(myPair.Key);
					builder.Append (" (");
					builder.Append(amountOfEachType[myPair.Key]);
					builder.Append (")");
					builder.Append (": ");
					// The "#.###" format drops the leading zero, so 0.5 prints as ".5".
					builder.Append (myPair.Value.ToString("#.###"));
					builder.Append(" MB Total.");
					builder.Append (" / ");
					builder.Append ((myPair.Value/amountOfEachType[myPair.Key]).ToString("#.###"));
					builder.Append(" MB Each.");
					builder.Append ("\n");
				}
			}
		}
		
		string textToSet = builder.ToString();
		if((textToSet == null) || (textToSet == string.Empty))
		{
			textToSet = "No data available";
		}
		
		_text.SetText (textToSet);
		_text.SetColor(_color);
	}
}
