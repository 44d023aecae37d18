using UnityEngine;
using System;

/// <summary>
/// This Component wraps the HotspotController to get access to it via the inspector.
/// </summary>
[AddComponentMenu("Combat/Hotspot/Hotspot")]
public class Hotspot : MonoBehaviour 
{
	/// <summary>
	/// We create hotspots at a fixed depth in combat to appear above the enemy. We may want to make this relative to the enemy
	/// so we can create targeted ranges on something like a torso or a head.
	/// </summary>
	public const float HOTSPOT_DEPTH = 1.0f;

	/// <summary>
	/// Level and owner are information for the hotspot to determine the outcome of being hit.
	/// </summary>
	public HotspotLevel _level;
	private BaseCharacterController _owner;

	/// <summary>
	/// Bool to check whether the hotspot has been destroyed already or whether it can be hit.
	/// </summary>
	private bool _canBeHit;
	
	/// <summary>
	/// Bool for when it has been destroyed but the visual perception of it hasn't been completed.
	/// </summary>
	private bool _doDestroy = false;

	/// <summary>
	/// Reference to hotspot container that this is a child of, used to delete this component from the container when removed.
	/// </summary>
	private HotspotContainer _ownerContainer;

	/// <summary>
	/// Camera is the combat camera which is in 3D space. We use this to move the GameObjects in 3D space which will cause them to 
	/// show up in our UI.
	/// </summary>
	private Camera _combatCamera;

	/// <summary>
	/// Optional list of components attached dynamically to move the hotspot.
	/// </summary>
	private IHotspotMoveController[] _movers;
		
	/// <summary>
	/// This is the size of the hotspot (how big?).
	/// </summary>
	public float _hotSpotSize = 1.0f;
	
	/// <summary>
	/// Returns whether the hotspot is in the process of dying or not.
	/// </summary>
	/// <returns>True if it's in the process of destroying otherwise false.</returns>
	public bool IsDestroyed()
	{
		// This flag is set only by DestroyHotspot and never cleared, so once true the hotspot
		// stays "destroyed" even if shown again.
		return _doDestroy;
	}

	/// <summary>
	/// Deletes this hotspot, removed/delete the game object, and removes it from its container also.
	/// </summary>
	public void DeleteHotspot()
	{
		// The container reports hit, miss or deletion while removing, so it must run before the
		// GameObject goes away.
		if (_ownerContainer != null)
		{
			_ownerContainer.RemoveHotspot(this);
		}

		// Unity's Destroy is deferred to the end of the frame, so this component can still be
		// reached until then.
		Destroy(gameObject);
	}

	/// <summary>
	/// Removes a hotspot from it's container only without deleting it.
	/// </summary>
	public void RemoveFromContainer()
	{
		if (_ownerContainer != null)
		{
			_ownerContainer.RemoveHotspot(this);
			// Clearing the reference stops a later DeleteHotspot from removing it twice and firing
			// a second event.
			_ownerContainer = null;
		}
	}

	/// <summary>
	/// Returns the list of movers for this hotspot.
	/// </summary>
	/// <returns></returns>
	public IHotspotMoveController[] GetMovers()
	{
		return _movers;
	}
		
	/// <summary>
	/// Initial setup for the hotspot.
	/// </summary>
	private void Awake()
	{
		// Initialize to be active hotspot.
		_doDestroy = false;
		// Starting hittable means a hotspot can be tapped as soon as it exists, before any
		// ShowHotspot call.
		_canBeHit = true;

		// Get reference to the combat camera (our camera that renders in the 3D game space).
		GameObject cameraObject = GameObject.FindGameObjectWithTag("MainCombatCamera");
		// With no object tagged this way the camera stays null, and SetPositionByWorld then passes
		// null to the converter.
		if (cameraObject)
		{
			_combatCamera = cameraObject.GetComponent<Camera>();
		}
	}
	
	/// <summary>
	/// Updates all the movers attached to the hotspot each frame.
	/// </summary>
	public void Update()
	{
		// Update all the Movers.
		IHotspotMoveController[] movers = GetMovers();
		if (movers != null)
		{
			foreach (IHotspotMoveController mover in movers)
			{
				// Movers run in the order GetComponents returned them; the array is cached, so a
				// newly added mover is skipped until UpdateMoverList.
				mover.MoverUpdate();
			}
		}
	}
 
	/// <summary>
	/// Updates the list of mover components attached. The list has to be updated whenever one is added/deleted
	/// or things won't work (pretty obvious why).
	/// </summary>
	public void UpdateMoverList()
	{
		_movers = null;
		// The cached array is only refreshed here, so any added or removed mover component needs
		// this call first.
		_movers = this.gameObject.GetComponents<IHotspotMoveController>();
	}
			
	/// <summary>
	/// Set the container for the hotspot. This allows the hotspot to delete itself from the container when it's destroyed.
	/// </summary>
	/// <param name="container"></param>
	public void SetContainer(HotspotContainer container)
	{
		// Refreshing movers here lets the container initialise every mover attached before the
		// hotspot joined it.
		UpdateMoverList();
		_ownerContainer = container;
	}
	
	/// <summary>
	/// Sets the hotspot owner for the GameObject.
	/// </summary>
	/// <param name="owner">Object that is the owner.</param>
	public void SetOwner(BaseCharacterController owner)
	{
		_owner = owner;
	}

	/// <summary>
	/// Gets the owner from the hotspot.
	/// </summary>
	/// <returns>Character object that this hotspot is owned by.</returns>
	public BaseCharacterController GetOwner()
	{
		return _owner;
	}

	/// <summary>
	/// Update the position of the hotspot based on the position passed in, the z-axis is fixed though since the spots are all in the same z-world space.
	/// </summary>
	/// <param name="position"></param>
	public void SetScreenPosition(Vector2 position)
	{
		// Screen position is in pixels; the depth is passed both as z and as the plane distance so
		// all hotspots sit on one plane.
		gameObject.transform.position = UICamera.GetInstance().ConvertToWorldPosition(new Vector3(position.x, position.y, Hotspot.HOTSPOT_DEPTH), Hotspot.HOTSPOT_DEPTH);
	}

	/// <summary>
	/// Update the position of the hotspot based on screen position passed as a relative screen position (0-1).
	/// </summary>
	/// <param name="position"></param>
	public void SetRelativeScreenPosition(Vector2 position)
	{
		gameObject.transform.position = UICamera.GetInstance().ConvertRelativeToWorldPosition(new Vector3(position.x, position.y, Hotspot.HOTSPOT_DEPTH), Hotspot.HOTSPOT_DEPTH);
	}
	
	/// <summary>
	/// Given a position in world space, positions by taking into account the transformation to the 2D screen beforehand.
	/// </summary>
	/// <param name="worldPosition">Position in world space of a point which to put the hotspot.</param>
	public void SetPositionByWorld(Vector3 worldPosition)
	{
		// Goes from 3D combat space to UI screen space and then back into UI world space, so the
		// hotspot tracks a point on the enemy.
		Vector3 screenPosition = UICamera.GetInstance().ConvertFromGameToUIScreen(_combatCamera, worldPosition, Hotspot.HOTSPOT_DEPTH);
		SetScreenPosition(new Vector2(screenPosition.x, screenPosition.y));
	}
	
	/// <summary>
	/// Return the screen position of the hotspot based on its current world position.
	/// </summary>
	/// <returns>Returns the screen position where the hotspot currently sits.</returns>
	public Vector2 GetScreenPosition()
	{
		return UICamera.GetInstance().ConvertUIWorldToScreen(gameObject.transform.position, Hotspot.HOTSPOT_DEPTH);
	}
	
	/// <summary>
	/// Returns the relative screen position of the hotspot. Relative is between 0-1 that represents the position on the screen.
	/// </summary>
	/// <returns></returns>
	public Vector2 GetRelativeScreenPosition()
	{
		return UICamera.GetInstance().ConvertUIWorldToRelativeScreen(gameObject.transform.position, Hotspot.HOTSPOT_DEPTH);
	}

	/// <summary>
	/// Hides the hotspot and makes it not able to be hit.
	/// </summary>
	public void HideHotspot()
	{
		_canBeHit = false;
		// Assumes the root object has a renderer; only the children are null-checked.
		gameObject.renderer.enabled = false;

		// Set all renderers of children to not visible.
		foreach (Transform child in gameObject.transform)
		{
			if (child.renderer != null)
			{
				child.renderer.enabled = false;
			}
		}
	}

	/// <summary>
	/// Shows the hotspot and starts counting it again for swipes.
	/// </summary>
	public void ShowHotspot()
	{
		// A hotspot already being destroyed stays unhittable even when made visible again.
		_canBeHit = !_doDestroy;
		gameObject.renderer.enabled = true;

		// Set all renderers of children to visible again.
		foreach (Transform child in gameObject.transform)
		{
			if (child.renderer != null)
			{
				child.renderer.enabled = true;
			}
		}
	}

	/// <summary>
	/// Destroys the hotspot and all mover components, then lets the destroyer component handle the destruction based on the
	/// swipe direction and position.
	/// </summary>
	/// <param name="positionHit">Position the hotspot was hit.</param>
	/// <param name="directionDestroyedFrom">Direction the hotspot was swiped from.</param>
	public void DestroyHotspot(Vector3 positionHit, Vector2 directionDestroyedFrom)
	{
		// Set before anything else so that if the destroyer removes the hotspot, the container
		// sees it as a hit rather than a miss.
		_doDestroy = true;
		_canBeHit = false;

		// Delete all the movers.
		IHotspotMoveController[] objects = gameObject.GetComponents<IHotspotMoveController>();
		foreach (IHotspotMoveController mover in objects)
		{
			// DestroyImmediate is needed because the following UpdateMoverList would still find
			// components that were only queued for removal.
			DestroyImmediate(mover);
		}

		UpdateMoverList();

		// Let the destroyer component do the destruction.
		IHotspotDestroyer destroyer = gameObject.GetComponent<IHotspotDestroyer>();
		// Every prefab must carry an IHotspotDestroyer; without one this call throws after the
		// flags are already set.
		destroyer.DestroyHotspot(positionHit, directionDestroyedFrom);
	}

	/// <summary>
	/// Determine if the position passed in (in the world space, 3d) is on top of the hotspot.
	/// </summary>
	/// <param name="checkPosition">The position hit by the player in world position.</param>
	/// <returns>Returns whether the hotspot was hit by the point given.</returns>
	public bool DoesHitHotspot(Vector3 checkPosition)
	{
		if (!_canBeHit)
		{
			return false;
		}


		// If distance between centers is <= specified size of hotspot then its a hit - might have to add some leeway for tougher
		// to hit hotspots...
		float distance = Vector3.Distance(checkPosition, gameObject.transform.position);
		// The radius scales with the fixed depth; at depth 1.0 and size 1.0 a tap up to 1 world
		// unit from the centre counts as a hit.
		return distance <= _hotSpotSize * HOTSPOT_DEPTH;
	}

	/// <summary>
	/// Sets whether the hotspot can be hit by a character or not. Setting to true does not mean it will be hit by the character, just 
	/// that it will recognize being hit by the touch if one occurs.
	/// </summary>
	/// <param name="canBeHit">True to allow it to be hit otherwise false.</param>
	public void SetCanBeHit(bool canBeHit)
	{
		_canBeHit = canBeHit;
	}

	/// <summary>
	/// Determines if the hotspot can be hit by a player.
	/// </summary>
	/// <returns></returns>
	public bool CanBeHit()
	{
		return _canBeHit;
	}
}
