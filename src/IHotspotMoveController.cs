using System;
using UnityEngine;

/// <summary>
/// Hotspot animation handler - this is used to define behavior of the hotspot when swiped or depending on a time.
/// </summary>
[RequireComponent(typeof(Hotspot))]
public abstract class IHotspotMoveController : MonoBehaviour
{
	/// <summary>
	/// Our reference back to the hotspot we are attached to.
	/// </summary>
	protected Hotspot _hotspot;

	/// <summary>
	/// Copy one move controller into another controller. These are flyweight and we need to create duplicates of
	/// them when instantiating their prefabs otherwise they all share a reference and when updated don't get updated correctly.
	/// </summary>
	/// <param name="other"></param>
	public void CopyInto(IHotspotMoveController other)
	{
		this.DoCopyInto(other);
	}

	/// <summary>
	/// Stub function to be overridden for children classes. Children classes should first call the response super class,
	/// in this case they would call base.DoCopyInto(other) then add their specific case to upcast and copy their specific
	/// class variable into the child reference passed into the super-class.
	/// </summary>
	/// <param name="other">Other movement controller to also make this variable.</param>
	protected virtual void DoCopyInto(IHotspotMoveController other)
	{
	}

	/// <summary>
	/// Initial setup for the move controller, performs the initial random move on the hotspot at the same time.
	/// </summary>
	/// <param name="randomSeed">Seed to use for random number generation, our controller is flyweight so we need to generate the same random
	/// numbers together, this is done because of the random nature of these hotspots.</param>
	public void InitializeMover(int randomSeed)
	{
		// This sets Unity's global random state, so any other code using UnityEngine.Random in the
		// same frame is affected.
		UnityEngine.Random.seed = randomSeed;
		// The Hotspot reference is fetched here, so DoMove must not run before InitializeMover.
		_hotspot = gameObject.GetComponent<Hotspot>();
		DoInitialMove();
	}

	/// <summary>
	/// Update our controller hotspot position if it does something based on a time update, moves the hotspot by one frame if
	/// it is based on some time controller.
	/// </summary>
	public void MoverUpdate()
	{
		DoMove();
	}

	/// <summary>
	/// Stub function to be overriden by the children classes. This is the initial movement of the hotspot when the mover gets created.
	/// </summary>
	protected virtual void DoInitialMove()
	{
	}

	/// <summary>
	/// Stub function to be overriden by the children classes. This is the movement of the hotspot on a per-frame basis if it does one.
	/// </summary>
	protected virtual void DoMove()
	{
	}
}
