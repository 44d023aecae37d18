/*
 * Landmark effect that needs a Landmark and holds a private 3D icon reference; its Awake is empty.
 */
using UnityEngine;

[RequireComponent(typeof (Landmark))]
[AddComponentMenu("Region Map/Effects/Background for Landmark")]
public class BackgroundLandmarkEffect : LandmarkEffect
{
	private UI3DIcon _background;

	void Awake()
	{

	}
}
