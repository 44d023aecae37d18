using UnityEngine;

public class HotspotShapeSpecs : ScriptableObject
{
	public float chanceOfCritical;
	public int difficulty;
	public HitType hitType;
	
	/// <summary>
	/// Unity calls this when the asset loads; serialized values are kept.
	/// </summary>
	public void OnEnable()
	{
	}

	/// <summary>
	/// Unity calls this when the asset is created or reset in the editor, so these defaults apply only then.
	/// </summary>
	private void Reset()
	{
		chanceOfCritical = 0f;
		difficulty = 0;
		hitType = HitType.None;
	}
}
