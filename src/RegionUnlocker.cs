/*
 * Plays a timed unlock for a region. SetupWithRegion shows a lock icon at the region centre and
 * starts a 2 second delay. When that runs out, a flash spawns just under the icon and the texture
 * switches to unlocked. 0.5 s later the icon is removed, the region button enabled, the HUD
 * container shown and this component destroyed.
 */
using UnityEngine;

public class RegionUnlocker : MonoBehaviour
{
	private ButtonUIElement _regionButton;
	private UIContainer _HUDContainer;
	private UI3DIcon _lockIcon;

	private float _currentDelay;
	private bool _didUnlock;

	public RegionUnlocker()
	{ }

	public void SetupWithRegion(ButtonUIElement regionButton, UIContainer container, Vector2 centerOfRegion)
	{
		_didUnlock = false;
		_regionButton = regionButton;
		_HUDContainer = container;

		_lockIcon = UI3DIcon.Create3DIcon("UITextures/LandmarkPanel/Landmark_Lock");
		_lockIcon.SetPixelDimensions(128, 128);
		_lockIcon.SetRelativeScreenPosition(centerOfRegion, 23);
		_lockIcon.Show();
		_currentDelay = 2.0f;
	}

	// Update is called once per frame
	void Update () 
	{
		if(_currentDelay > 0.0f)
		{
			_currentDelay -= Time.deltaTime;
			if(_currentDelay <= 0.0f)
			{

				// _didUnlock tells the two timed stages apart: false means the flash stage is
				// next, true means cleanup.
				if(_didUnlock)
				{
					_lockIcon.DestroyElement();
					_regionButton.SetButtonEnabled(true);
					_HUDContainer.SetCanBeShown(true);
					_HUDContainer.Show();
					Destroy(this);
				}
				else
				{
					_didUnlock = true;
					_currentDelay = 0.5f;
					GameObject flash = (GameObject)Instantiate(AssetLoader.Load("Effects/LandmarkLockFlash", typeof(GameObject)));
					Vector3 newPos = _lockIcon.transform.position;
					newPos.y -= 0.05f;
					flash.transform.position = newPos;
					// set this after we do the flash
					_lockIcon.SetTexture((Texture)AssetLoader.Load("Textures/UITextures/LandmarkPanel/Landmark_Unlock", typeof(Texture)));
				}

			}
		}

	}
}
