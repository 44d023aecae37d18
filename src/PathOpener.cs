//------------------------------------------------------------
// This script opens a path after a set amount of time has passed
//------------------------------------------------------------
using UnityEngine;


[AddComponentMenu("Region Map/Landmark Path Effects/Path Opener")]
public class PathOpener : LandmarkPathEffect {
	LandmarkPath _path;
	
	float _percentage;

	public float _openRate;	
	
	bool _isEnabled;
	
	public PathOpener()
	{
		_openRate = 100f;
	}
	
    void Awake()
	{
		_isEnabled = false;
		_path = gameObject.GetComponent<LandmarkPath>();
	}
	
    void Update()
	{
		//Show how this landmark is revealing the path, and send a message when we're done
		if (_isEnabled) 
		{
			// _openRate is a fraction of the path per second, so the default of 100 fills it in
			// about a hundredth of a second, while a rate of 0.5 takes two seconds.
			_percentage += (_openRate * Time.deltaTime);
			if (_percentage >= 1f)
			{
				_percentage = 1f;
				_isEnabled = false;
				// Connected paths are opened only once, on the frame the percentage first reaches
				// 1, because _isEnabled is cleared just before.
				OpenConnectedPaths();
			}
			_path.SetMaxPercentage(_percentage);
		}
	}
	
	public override void DoEffect()
	{
		OpenPath();
	}
	
	public override void OpenPath()
	{
		_isEnabled = true;
		// Opening resumes from the path's current maximum percentage, so a path that is already
		// partly open never shrinks back.
		_percentage = _path.GetMaxPercentage();
	}
	
	private void OpenConnectedPaths()
	{
		Landmark lm = _path._endPoint.GetComponent<Landmark>();
		
		// Chaining only happens at bare junction endpoints; a landmark or an "_entrance" endpoint
		// stops the spread.
		if (lm == null && !_path._endPoint.name.Contains("_entrance")) // for linking other paths
		{
			PathList paths = MapSystem.GetMapPaths();
			
			foreach (LandmarkPath pth in paths.GetPathsStartingWithEndpoint (_path._endPoint)) {
				foreach (PathOpener opener in pth.GetComponents<PathOpener>()) {
					opener.OpenPath ();
				}
			}
		}
		
	}

}
