/*
 * Shows a lock icon over a landmark. Awake creates it hidden, 0.5 units above the landmark and
 * parented to it. LockLandmark shows the locked texture. A new unlock shows the icon, plays a
 * flash, swaps to the unlocked texture and hides it after half a second, while any other unlock
 * hides it at once.
 */
using UnityEngine;

[AddComponentMenu("Region Map/Effects/Lock Landmark")]
[RequireComponent(typeof (Landmark))]
public class LockLandmarkEffect : LandmarkEffect
{
	private UI3DIcon _lockIcon;

	private float _currentTimeDelay;

	void Awake()
	{
		_currentTimeDelay = 0;
		GameObject o = (GameObject)Instantiate(AssetLoader.Load("UI/UI3DIconObject", typeof(GameObject)), 
													Vector3.zero, Quaternion.identity);
		_lockIcon = o.GetComponent<UI3DIcon>();
		_lockIcon.SetTexture("UITextures/LandmarkPanel/Landmark_Lock");
		_lockIcon.SetPixelDimensions(128, 128);
		Vector3 newPos = this.gameObject.transform.position;
		newPos.y += 0.5f;
		_lockIcon.gameObject.transform.position = newPos;
		_lockIcon.transform.parent = transform;
		_lockIcon.SetCanBeHit(false);
		_lockIcon.Hide();
	}

	void Update()
	{
		// The half-second countdown only advances in region mode, so the unlocked icon stays up
		// while another game state is active.
		if(_currentTimeDelay > 0.0f && GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.regionMode)
		{
			_currentTimeDelay -= Time.deltaTime;
			if(_currentTimeDelay <= 0.0f)
			{
				_lockIcon.Hide();
			}
		}
	}

	protected override void UnlockLandmark(bool newlyUnlocked)
	{
		if(newlyUnlocked)
		{
			_lockIcon.Show();
			_currentTimeDelay = 0.5f;
			GameObject flash = (GameObject)Instantiate(AssetLoader.Load("Effects/LandmarkLockFlash", typeof(GameObject)));
			flash.transform.position = this.transform.position;
			// set this after we do the flash
			_lockIcon.SetTexture((Texture)AssetLoader.Load("Textures/UITextures/LandmarkPanel/Landmark_Unlock", typeof(Texture)));
		}
		else
			_lockIcon.Hide();
	}
	protected override void LockLandmark()
	{
		_lockIcon.SetTexture((Texture)AssetLoader.Load("Textures/UITextures/LandmarkPanel/Landmark_Lock", typeof(Texture)));
		_lockIcon.Show();
	}
}
