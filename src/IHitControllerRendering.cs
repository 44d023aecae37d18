using UnityEngine;

/// <summary>
/// For rendering controllers. Since we are only using one type at a time, the GUI will be part of both the category of controller but since
/// we use the same UI's we are just doing switch statements on which mode it is in. Just need to pass in events in this class which then changes the GUI.
/// </summary>
public class IHitControllerRendering : MonoBehaviour, ICombatHandler
{
	/// <summary>
	/// Camera that we render the 2d UI into.
	/// </summary>
	protected UICamera _combatCamera;
	
	/// <summary>
	/// Initial setup for the rendering controller..
	/// </summary>
	public void Init()
	{
		// Get camera reference.
		_combatCamera = null;
		// Without a UICamera in the scene, DoInit is never run and the renderer stays
		// uninitialised.
		_combatCamera = (UICamera) FindObjectOfType(typeof(UICamera));
		if (_combatCamera == null)
		{
			Debug.LogError("CombatInputRenderingScript: No combat camera found");
			return;
		}

		// Set the position to the center initially, this may change by controller.
		gameObject.transform.position = _combatCamera.GetCenter();
		DoInit();
	}
	
	/// <summary>
	/// Called when initializing the hit controller rendering, plays an animation and sets the position of the filter to the center.
	/// </summary>
	public virtual void DoInit()
	{
	}

	/// <summary>
	/// Tells the hit controller to finish the rendering and do its animations while the actual hit controller doesn't have to wait for these animations.
	/// </summary>
	public virtual void FinishRendering()
	{
	}

	/// <summary>
	/// Changes the material by name passed in.
	/// </summary>
	/// <param name="materialName"></param>
	public virtual bool ChangeMaterial(string materialName)
	{
		return false;
	}
	
	/// <summary>
	/// Handle an event passed from a combat class. Which ones are passed in determine if this rendering object uses them.
	/// </summary>
	/// <param name="e">Event to handle.</param>
	/// <returns>True if used otherwise false.</returns>
	public virtual bool HandleCombatEvent(GameCombatEvent e)
	{
		return false;
	}
}
