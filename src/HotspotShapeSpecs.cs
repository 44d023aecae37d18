using UnityEngine;

public class HotspotShapeSpecs : ScriptableObject
{
	public float chanceOfCritical;
	public int difficulty;
	public HitType hitType;
	
	/// <summary>
	/// Unity calls this when the asset loads, so these defaults overwrite values each time.
	/// </summary>
	public void OnEnable()
	{
		chanceOfCritical = 0f;
		difficulty = 0;
		hitType = HitType.None;
	}
}
