
using UnityEngine;

[AddComponentMenu("Combat/UI/UI Camera")]
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour {
	private static UICamera _instance;

	/// <summary>
	/// Size and offsets of the letterboxed area within the screen, in pixels.
	/// </summary>
	private Vector2 _pixelSizeToUse = Vector2.one, _pixelOffsets = Vector2.zero;
	public float _originalOrthoSize;
	
	#region Instance
	
	public static UICamera GetInstance() {
		if (_instance == null) {
			// Created lazily from the prefab on first use and kept across scene loads.
			GameObject newInstanceObject = (GameObject) GameObject.Instantiate(AssetLoader.Load("Cameras/UICamera", typeof(GameObject)));
			newInstanceObject.name = "UICamera";
			_instance = newInstanceObject.GetComponent<UICamera>();
			_instance.SetupCamera();
		}
		return _instance;
	}

	public void SetOriginalOrthographicSize (float originalSize) {
		_originalOrthoSize = originalSize;
	}
	
	//If you make changes to the main UI camera settings, this camera will NOT be re-created. You'll have to redo the settings for the UI Camera.
	public void SetupCamera() {
		_pixelSizeToUse = Vector2.zero;
		_pixelOffsets = Vector2.zero;
		
		// Example: 1024x768 at aspect 16/9 gives a height of 576, under 768, so 96 px bars go
		// above and below.
		_pixelSizeToUse.y = Screen.width/UIManager.EXPECTED_ASPECT;
		if (_pixelSizeToUse.y < Screen.height) {
			_pixelSizeToUse.x = Screen.width;
			_pixelOffsets.y = (Screen.height - _pixelSizeToUse.y) * 0.5f;
		}
		else {
			// The screen is wider than the aspect, so height is kept and bars go left and right.
			_pixelSizeToUse.y = Screen.height;
			_pixelSizeToUse.x = Screen.height * UIManager.EXPECTED_ASPECT;
			_pixelOffsets.x = (Screen.width - _pixelSizeToUse.x) * 0.5f;
		}
		
		DontDestroyOnLoad(this.gameObject);
	}
	
	public Rect GetCameraRectangle () {
		float relX = _pixelSizeToUse.x/Screen.width, relY = _pixelSizeToUse.y/Screen.height;
		// Centred viewport rect: each edge gets half the unused fraction.
		return new Rect((1 - relX) * 0.5f, (1 - relY) * 0.5f, relX, relY);
	}
	
	public float GetWidthInUse () {
		return _pixelSizeToUse.x;
	}
	
	public float GetHeightInUse () {
		return _pixelSizeToUse.y;
	}
	
	#endregion
	
	//This is beyond the usual clipping because we need to move the camera a lot due to flickering issues.
	public Vector3 GetCenter () {
		// Far from the game world so UI geometry never falls within the game cameras' view.
		return new Vector3(1000, 1000, 1000);
	}
	
	private Camera GetCamera () {
		return this.gameObject.GetComponent<Camera>();
	}
	
	public float GetOriginalCameraSize () {
		return _originalOrthoSize;
	}
	
	public float GetOriginalCameraScaledSize () {
		// Pixels per world unit at the original ortho size, e.g. height 768 and size 5 gives 76.8;
		// a zero size divides by zero.
		return UIManager.EXPECTED_HEIGHT/2.0f/_originalOrthoSize;
	}
	
	public float GetCameraScaledSize () {
		return UIManager.EXPECTED_HEIGHT/2.0f/GetCamera().orthographicSize;
	}
	
	public float GetDepth (float level) {
		// Level is a plain z offset from 1000, so ConvertWorldToLevel subtracts the same base.
		return 1000 + level;
	}
	
	public void PlaceAtLevel (ref Vector3 position, float level) {
		position.z = GetDepth(level);
	}
	
	public Vector3 GetPositionForLevel (float level) {
		Vector3 pos = GetCenter();
		pos.z = GetDepth(level);
		return pos;
	}
	
	//Returns a level based on this z value
	public float ConvertWorldToLevel (float position) {
		return position - GetDepth(0);
	}
	
	//Takes a 2D position and returns the full 3D position
	public Vector3 GetPositionForLevel(Vector2 position, float level) {
		return new Vector3(position.x, position.y, GetDepth(level));
	}
	
	//Takes a 3D position and returns the full 3D position with level. Useful if I don't have the right method to supply just a level to...
	public Vector3 GetPositionForLevel(Vector3 position, float level) {
		return new Vector3(position.x, position.y, GetDepth(level));
	}
	
	//Consumes a Vector2 in terms of screen pixels and converts into world position
	public Vector3 ConvertToWorldPosition(Vector2 screenPos, float level = 1) {
		// Here level is the z distance from the camera passed to ScreenToWorldPoint, not a depth
		// from GetDepth.
		return GetCamera().ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, level));
	}
	
	//Consumes a relative screen position and converts into world position.
	public Vector3 ConvertRelativeToWorldPosition(Vector2 screenPos, float level = 1) {
		// Relative 0..1 coordinates span only the letterboxed area, shifted past the bars.
		return GetCamera().ScreenToWorldPoint(new Vector3(screenPos.x * _pixelSizeToUse.x + _pixelOffsets.x, screenPos.y * _pixelSizeToUse.y + _pixelOffsets.y, level));
	}
	
	//Consumes a game world position and converts into screen world position.
	public Vector2 ConvertUIWorldToRelativeScreen(Vector3 worldPos, float level = 1) {
		// Overriding z with the level's depth means only x and y of the input affect the result.
		worldPos.z = GetDepth(level);
		return ConvertScreenToUIRelative(GetCamera().WorldToScreenPoint(worldPos)); 
	}
	
	//Consumes a game world position and converts into screen world position.
	public Vector2 ConvertUIWorldToScreen(Vector3 worldPos, float level = 1) {
		worldPos.z = GetDepth(level);
		return GetCamera().WorldToScreenPoint(worldPos);
	}	
	
	//Consumes a game world position and converts into screen world position. Makes sense? :O
	public Vector3 ConvertFromGameToUIWorld(Camera camTouse, Vector3 worldPos, float level = 1) {
		if (camTouse == null) {
			// Returns a zero vector when no camera is given, which cannot be told apart from a
			// real result at the origin.
			return Vector2.zero;
		}
		Vector3 screenPos = camTouse.WorldToScreenPoint(worldPos);
		return ConvertToWorldPosition(new Vector2(screenPos.x, screenPos.y), level);
	}

	public Vector2 ConvertFromGameToUIRelativeScreen (Camera camTouse, Vector3 worldPos, float level = 1) {
		if (camTouse == null) {
			return Vector2.zero;
		}
		return ConvertScreenToUIRelative(camTouse.WorldToScreenPoint(worldPos));
	}

	public Vector2 ConvertScreenToUIRelative (Vector2 screenPosition) {
		// Inverse of the mapping used in ConvertRelativeToWorldPosition; points on the bars come
		// out below 0 or above 1.
		screenPosition.x = (screenPosition.x - _pixelOffsets.x)/_pixelSizeToUse.x;
		screenPosition.y = (screenPosition.y - _pixelOffsets.y)/_pixelSizeToUse.y;
		return new Vector2(screenPosition.x, screenPosition.y);
	}
	
	//Consumes a game world position and converts into screen world position. Makes sense? :O
	public Vector3 ConvertFromGameToUIScreen(Camera camTouse, Vector3 worldPos, float level = 1) {
		if (camTouse == null) {
			return Vector2.zero;
		}
		Vector3 screenPos = camTouse.WorldToScreenPoint(worldPos);
		return screenPos;
	}
}
