/*
 * Draws a UI element as a textured plane in front of the UI camera, and converts between screen
 * pixels, relative screen coordinates and world points through UICamera, where a level maps to the
 * z depth. Size is kept in the plane's x and z local scale, turned into pixels and back through
 * PLANE_SIZE and the camera's scaled size. The static creators instantiate a loaded prefab, call
 * Initialize, which registers the icon with UIManager and hides it, and then install a texture.
 * CompareTo sorts higher levels first.
 */
using UnityEngine;

[AddComponentMenu("UI/3D Icon")]
public class UI3DIcon : UIElement, System.IComparable<UI3DIcon> {
	protected bool _stretchToFullScreen = false;


	#region Comparison interface

	/// <summary>
	/// Sorts in descending level order: an icon at level 2 compared with one at level 1 returns -1,
	/// so it comes first. Equal levels return 0.
	/// </summary>
	public int CompareTo (UI3DIcon other) {
		if (_level < other._level) {
			return 1;
		}
		else if (_level > other._level) {
			return -1;
		}
		else {
			return 0;
		}
	}

	#endregion

	#region Sizing

	/// <summary>
	/// GetScaled* divide by this value and GetPixel* multiply by it, so the two conversions stay
	/// exact inverses.
	/// </summary>
	private static float PLANE_SIZE = 1;
	
	/// <summary>
	/// Sets whether or not, before a setfullscreen, to stretch the object or not.
	/// </summary>
	public void SetToStretch (bool stretch) {
		_stretchToFullScreen = stretch;
	}

	/// <summary>
	/// Assigns this 3d icon to cover the full screen, preserving aspect ratio.
	/// </summary>
	/// <param name="level">The level to set in.</param>
	public override void SetToFullScreen(float level = 1f, bool stretch = true, bool useNonTransparencyShader = false) {
		// The stretch flag is recorded on this icon before the same arguments are passed to the
		// base full-screen setup.
		SetToStretch(stretch);
		base.SetToFullScreen (level, stretch, useNonTransparencyShader);
	}

	#endregion

	#region UIElement methods
	
	/// <summary>
	/// Automatically calculates the size for this element, but only once!
	/// </summary>
	/// <returns>The size that covers the entire image in px.</returns>
	protected override Vector2 DoCalculateBoundary () {
		if (gameObject.renderer == null) {
			return Vector2.zero;
		}
		Texture2D texture = (Texture2D)(gameObject.renderer.material.mainTexture);
		if (texture == null) {
			return Vector2.zero;
		}
		// The minimum starts at the texture size and the maximum at zero, so the first opaque
		// pixel sets both. If no pixel is opaque, a 64x32 texture returns (-64, -32).
		Vector2 minOpaque = new Vector2(texture.width, texture.height);
		Vector2 maxOpaque = Vector2.zero;
		try {
			Color32[] pixels = texture.GetPixels32();
			// The flat pixel array is read row by row, so the column wraps to 0 and the row
			// advances each time texture.width pixels have been read.
			int curWidth = 0, curHeight = 0;
			foreach (Color32 pixel in pixels) {
				if (pixel.a != 0) {
					if (curWidth < minOpaque.x) {
						minOpaque.x = curWidth;
					}
					if (curWidth > maxOpaque.x) {
						maxOpaque.x = curWidth;
					}
					if (curHeight < minOpaque.y) {
						minOpaque.y = curHeight;
					}
					if (curHeight > maxOpaque.y) {
						maxOpaque.y = curHeight;
					}
				}
				
				curWidth++;
				if (curWidth >= texture.width) {
					curWidth = 0;
					curHeight++;
				}
			}
		}
		catch (UnityException) {
			Debug.LogWarning("UI3DIcon: texture " + texture.name + " is not readable. Set it as readable in the editor to automatically calculate custom size.");
			return Vector2.zero;
		}
		// This is the distance between the extreme opaque pixels, not a count of them. Opaque
		// columns 2 to 5 give a width of 3, and a single opaque pixel gives (0, 0).
		return new Vector2(maxOpaque.x- minOpaque.x, maxOpaque.y - minOpaque.y);
	}
	
	public override void Initialize () {
		// Every icon starts at the UICamera centre at level 0.
		gameObject.transform.position = UICamera.GetInstance().GetPositionForLevel(0);
		
		SetCanBeHit(true);
		SetConsumesEvents(true);
		_status = UIStatus.Idle;
		
		_transparency = 1;
		InitializeSubject();
		// The plane is turned so that it faces the camera. Its local z axis then carries screen
		// height, which is why the sizing code uses localScale.z.
		gameObject.transform.Rotate(new Vector3(-90, 0, 0));
		InitializeElement();
		UIManager.GetInstance().AddUIElement(this);
		// New icons start hidden, and callers must show them.
		Hide();
	}
	
	protected override void DoShow () {
		// The renderer is enabled only when the object also has a non-empty name.
		if (gameObject.renderer && gameObject.name != string.Empty) {
			gameObject.renderer.enabled = true;
		}
	}
	
	protected override void DoHide () {
		if (gameObject.renderer) {
			gameObject.renderer.enabled = false;
		}
	}
	
	//Positions
	public override float GetLevel () {
		// The level is z minus the depth of level 0 (1000), so z = 1002 gives level 2.
		return UICamera.GetInstance().ConvertWorldToLevel(gameObject.transform.position.z);
	}
	
	public override Vector2 GetScreenPosition () {
		// Level 1 is passed, so z is replaced with depth 1001 before projection.
		return UICamera.GetInstance().ConvertUIWorldToScreen(gameObject.transform.position, 1);
	}
	
	public override Vector2 GetRelativeScreenPosition () {
		return UICamera.GetInstance().ConvertUIWorldToRelativeScreen(gameObject.transform.position, 1);
	}
	
	public override void SetScreenPosition (Vector2 screenPosition, float level = -1) {
		// A level of -1 keeps the stored _level.
		if (level != -1) {
			_level = level;
		}
		gameObject.transform.position = UICamera.GetInstance().ConvertToWorldPosition(screenPosition, _level);
	}
	
	public override void SetRelativeScreenPosition (Vector2 screenPosition, float level = -1) {
		if (level != -1) {
			_level = level;
		}
		else {
			// Without an explicit level, this method re-reads the level from the current z, unlike
			// SetScreenPosition, which uses the stored _level.
			_level = GetLevel();
		}
		gameObject.transform.position = UICamera.GetInstance().ConvertRelativeToWorldPosition(screenPosition, _level);
	}
	
	//Sizes
	public override void SetPixelDimensions(float width, float height) {
		// The y scale is fixed at 1. If the camera's scaled size is 2, a width of 200 px becomes
		// an x scale of 100.
		gameObject.transform.localScale = new Vector3(GetScaledWidth(width), 1, GetScaledHeight(height));
		if (GameManager.IS_DEBUG_BUILD && gameObject.renderer != null && gameObject.renderer.material.mainTexture != null) {
			// Debug builds note each icon's texture against the size set and its size on the device (DebugInfo).
			Texture texture = gameObject.renderer.material.mainTexture;
			Vector2 onDevice = GetScreenDimensions();
			DebugInfo.GetInstance().AddTexureInfo(texture.name, texture.width, texture.height, (int)width, (int)height, (int)onDevice.x, (int)onDevice.y);
		}
	}
	
	public override Vector2 GetScreenDimensions () {
		// Width is scaled against the full Screen.width, while height uses only the camera's
		// height in use.
		return new Vector2(GetPixelWidth(gameObject.transform.localScale.x)/UIManager.EXPECTED_WIDTH * Screen.width, GetPixelHeight(gameObject.transform.localScale.z)/UIManager.EXPECTED_HEIGHT * UICamera.GetInstance().GetHeightInUse());
	}
	
	public override Vector2 GetRelativeScreenDimensions () {
		return new Vector2(GetPixelWidth(gameObject.transform.localScale.x)/UIManager.EXPECTED_WIDTH, GetPixelHeight(gameObject.transform.localScale.z)/UIManager.EXPECTED_HEIGHT);
	}

	#endregion
	
	#region Size maths

	/// <summary>
	/// This factor comes from the stored original orthographic size, so width and height share the
	/// same factor.
	/// </summary>
	private float GetApplicableCameraSize () {
		return UICamera.GetInstance().GetOriginalCameraScaledSize();
	}
	
	// Works like MainMenu version but takes into account uicamera zoom
	public float GetScaledWidth (float pixelSize) {
		return pixelSize/PLANE_SIZE/GetApplicableCameraSize();
	}
	
	// Works like MainMenu version but takes into account uicamera zoom
	public float GetPixelWidth (float scaleFactor) {
		return scaleFactor * GetApplicableCameraSize() * PLANE_SIZE;
	}
	
	// Works like MainMenu version but takes into account uicamera zoom
	public float GetScaledHeight (float pixelSize) {
		return pixelSize/PLANE_SIZE/GetApplicableCameraSize();
	}
	
	// Works like MainMenu version but takes into account uicamera zoom
	public float GetPixelHeight (float scaleFactor) {
		return scaleFactor * GetApplicableCameraSize() * PLANE_SIZE;
	}

	#endregion

	#region Transparency

	public override void SetTransparency (float transparency) {
		if (gameObject.renderer) {
			// Only alpha changes. The material's rgb is kept, and _transparency is not updated
			// here.
			Color color = gameObject.renderer.material.color;
			color.a = transparency;
			gameObject.renderer.material.color = color;
		}
	}

	#endregion

	#region Creation static methods

	public static UI3DIcon Create3DIcon (Texture textureToInstall) {
		GameObject icon3DGameObject = (GameObject) GameObject.Instantiate(AssetLoader.Load("UI/UI3DIconObject", typeof(GameObject)), Vector3.zero, Quaternion.identity);
		UI3DIcon icon3D = icon3DGameObject.GetComponent<UI3DIcon>();
		// Initialize runs before the texture is set, so the icon is registered and hidden before
		// it has a texture.
		icon3D.Initialize();
		icon3D.SetTexture(textureToInstall);
		return icon3D;
	}
	
	public static UI3DIcon Create3DIcon (string textureToInstall) {
		GameObject icon3DGameObject = (GameObject) GameObject.Instantiate(AssetLoader.Load("UI/UI3DIconObject", typeof(GameObject)), Vector3.zero, Quaternion.identity);
		UI3DIcon icon3D = icon3DGameObject.GetComponent<UI3DIcon>();
		icon3D.Initialize();
		icon3D.SetTexture(textureToInstall);
		return icon3D;
	}

	public static UI3DIcon Create3DIconAtRealSize (Texture textureToInstall) {
		GameObject icon3DGameObject = (GameObject) GameObject.Instantiate(AssetLoader.Load("UI/UI3DIconObject", typeof(GameObject)), Vector3.zero, Quaternion.identity);
		UI3DIcon icon3D = icon3DGameObject.GetComponent<UI3DIcon>();
		icon3D.Initialize();
		icon3D.SetTexture(textureToInstall);
		// Real size means the full texture width and height, not the opaque bounds found by
		// DoCalculateBoundary.
		icon3D.SetPixelDimensions(textureToInstall.width, textureToInstall.height);
		return icon3D;
	}

	public static UI3DIcon Create3DIconAtRealSize (string textureToInstall) {
		// The name is resolved under the "Textures/" folder before the Texture overload runs.
		return Create3DIconAtRealSize((Texture)AssetLoader.Load("Textures/" + textureToInstall, typeof(Texture)));
	}

	#endregion
}
