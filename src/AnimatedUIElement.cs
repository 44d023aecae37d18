using UnityEngine;
using System.Collections.Generic;

/** 
 * This animated element uses the UI3DIcon to animate a series of textures
 * onto a plane.
 */
[AddComponentMenu ("UI/Animated element")]
public class AnimatedUIElement : UI3DIcon {
	public float _changeRate;
	
	public bool _loop;
	public bool _hideWhenFinished;
	
	public bool _playReversed;
	
	public List<Texture> _textureList;
	private List<Material> _materialsForTexture;
	private float _currentTime;
	private int _currentTexture;
	private bool _finishedNotified;
	
	/// <summary>
	/// The materials are instances made in InitializeElement and are destroyed here to free them.
	/// </summary>
	public void OnDestroy() {
		foreach (Material material in _materialsForTexture) {
			Destroy(material);
		}
	}
	
	protected override void InitializeElement () {
		// The first frame change comes after one full _changeRate interval.
		_currentTime = _changeRate;
		
		// The materials are merely copies of the same material, with different
		// textures assigned to them. This costs memory but makes the animation
		// smooth.
		_materialsForTexture = new List<Material>();
		AddMaterials();
		
		Reset();
	}
	
	public void Reset() {
		_finishedNotified = false;
		// Reversed play starts at the last texture; with an empty list this is -1 and the
		// animation counts as finished.
		if (_playReversed && _textureList != null) {
			_currentTexture = _textureList.Count - 1;
		} else {
			_currentTexture = 0;	
		}
		ChangeTexture(_currentTexture);
	}
	
	public bool IsFinishedAnimating() {
		// A hidden element counts as finished and stops advancing until shown again.
		return (_currentTexture < 0 || !IsShowing());
	}
	
	void Update () {
		if (IsFinishedAnimating()) {
			return;
		}
		// Advances at most one frame per Update, so a _changeRate shorter than a frame plays
		// slower than set.
		_currentTime -= Time.deltaTime;
		if (_currentTime <= 0) {
			if (_playReversed) {
				_currentTexture--;
			} else {
				_currentTexture++;
			}
			
			if ((!_playReversed && _currentTexture >= _textureList.Count)
				|| (_playReversed && _currentTexture < 0)) {
				if (_loop) {
					if (_playReversed) {
						_currentTexture = _textureList.Count - 1;
					} else {
						_currentTexture = 0;
					}
				} else {
					if (_hideWhenFinished) {
						// -1 marks the animation finished and stops Update until Reset.
						_currentTexture = -1;
						Hide();
					} else {
						if (_playReversed) {
							_currentTexture = 0;
						} else {
							_currentTexture = _textureList.Count - 1;
						}
					}
					// Sent only for non-looping animations, once per run.
					if (!_finishedNotified) {
						_finishedNotified = true;
						UIEvent eventToSend = UIManager.GetInstance().GetNextUIEvent();
						eventToSend.Init(UIEventType.AnimationFinished);
						eventToSend.SetSource(this);
						NotifyListeners(eventToSend, true);
					}
					
				}
			}
			ChangeTexture(_currentTexture);
			_currentTime = _changeRate;
		}
	}
	
	public void ChangeTextureList(List<Texture> newList) {
		_textureList = newList;
		// The materials are rebuilt for the new list and the old ones are destroyed.
		if (_materialsForTexture != null) {
			foreach (Material oldMaterial in _materialsForTexture) {
				Destroy(oldMaterial);
			}
		}
		_materialsForTexture = new List<Material>();
		if (_textureList != null) {
			AddMaterials();
		}
		ChangeTexture(0);
	}
	
	/// <summary>
	/// Adds one copy of the icon material per texture in _textureList, in the same order.
	/// </summary>
	private void AddMaterials() {
		for (int i = 0; i < _textureList.Count; i++) {
			Material material = (Material)Instantiate(AssetLoader.Load("Materials/UI3DIconMaterial",
				typeof(Material)) as Material);
			material.mainTexture = _textureList[i];
			_materialsForTexture.Add(material);
		}
	}
	
	public void ChangeTexture(int textureIndex) {
		if (textureIndex < 0) {
			return;
		}
		if (_textureList == null || textureIndex >= _textureList.Count) {
			return;
		}
		// Uses the prebuilt material for that index.
		gameObject.renderer.material = _materialsForTexture[textureIndex];
	}
}
