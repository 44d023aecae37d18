/*
 * Awake caches the object's CharacterData and its child "model" transform, then calls the DoInit
 * hook that subclasses override for their own setup.
 */
using UnityEngine;

[RequireComponent (typeof (CharacterData))]
public class BaseCharacterController : MonoBehaviour {

	private Transform model;
	private CharacterData _character;
	
	public void Awake() {
		_character = gameObject.GetComponent<CharacterData>();
		
		// Only a direct child named "model" is found; when it is missing the error is logged and
		// model stays null, so GetAnimator then throws.
		model = transform.Find("model");
		if (model == null) {
			Debug.LogError("BaseCharacterController: Couldn't find model node");
		}	
		
		DoInit();
	}
	protected virtual void DoInit()
	{
		
	}

	public CharacterData GetCharacterData() {
		// Fetches lazily so callers running before Awake still get the component.
		if (_character == null) {
			_character = gameObject.GetComponent<CharacterData>();
		}
		return _character;
	}
		
	public void InitializeBaseCharacter() {
		CharacterData cd = gameObject.GetComponent<CharacterData>();
		cd.ResetForNewArea();
	}
	
	public Transform GetModel() {
		return model;
	}
	
	public Animation GetAnimator() {
		return model.animation;
	}

	
	
}
