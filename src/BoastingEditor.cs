using UnityEngine;


[ExecuteInEditMode()]
[AddComponentMenu("Region Map/Editor/Boasting Editor")]
[RequireComponent(typeof(MazeLevel) )]
public class BoastingEditor : MonoBehaviour {
	// private members
	private MazeLevel _level = null;
	
	/// <summary>
	/// Edit-mode helper only. It removes itself as soon as play starts.
	/// </summary>
	void Start() {
		// NOTE: this editor script is not ment to do anything during a play sessions
		if (Application.isPlaying == true) Destroy(this);
	}
	
	// Update is called once per frame
	void Update () {
		if (_level == null) {
			_level = this.gameObject.GetComponent<MazeLevel>();
		}

		// Works as an inspector button. Ticking the flag reruns BoastingSetup on every level
		// boasting once, then clears the flag.
		if (_updateBoastings == true) {
			_updateBoastings = false;
			
			if (_level != null && _level._boastings != null && _level._boastings.Count > 0) {
				foreach (Boasting boasting in _level._boastings) {
					BoastingSetup.SetupBoasting(boasting);
				}
			}
		}
	}
	
	public bool _updateBoastings = false;
}
