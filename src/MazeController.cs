// The game's maze controller on the player: puzzle-item inventory and the player's side of breaking, switching and opening maze objects.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on the player. Holds the puzzle items (keys) picked up in the current maze and tells its
/// listeners (the MazePanel) whenever a count changes, with the item type as the event object.
/// The counts are cleared by InitializeForMaze, so items never carry from one maze to the next.
/// </summary>
public class MazeController : MazeCharacterSubject
{
	private Dictionary<PuzzleItemType, int> _items;

	void Awake()
	{
		EnsureSetup();
	}

	private void EnsureSetup()
	{
		// Listeners may register before the first maze starts, so the subject exists from the start.
		if (_observers == null)
		{
			InitializeSubject();
		}
		if (_items == null)
		{
			_items = new Dictionary<PuzzleItemType, int>();
		}
	}

	/// <summary>
	/// Called once the maze scene is loaded. Empties the inventory; listeners are kept, and each
	/// type that was still held is reported so its icon is hidden.
	/// </summary>
	public void InitializeForMaze()
	{
		EnsureSetup();

		List<PuzzleItemType> heldTypes = new List<PuzzleItemType>();
		foreach (KeyValuePair<PuzzleItemType, int> pair in _items)
		{
			if (pair.Value > 0)
			{
				heldTypes.Add(pair.Key);
			}
		}
		_items.Clear();

		foreach (PuzzleItemType itemType in heldTypes)
		{
			RaiseItemQtyChanged(itemType);
		}
	}

	/// <summary>
	/// Adds the item's quantity to the count of its type. A null item or the None type is ignored.
	/// </summary>
	public void AddCollectible(PuzzleItem item)
	{
		if (item == null || item._itemType == PuzzleItemType.None)
		{
			return;
		}
		EnsureSetup();

		// A quantity below 1 still counts as one item picked up.
		int quantity = Mathf.Max(1, item._quantity);
		_items[item._itemType] = GetItemCount(item._itemType) + quantity;
		RaiseItemQtyChanged(item._itemType);
	}

	/// <summary>
	/// Takes amount items of the type away; the count never drops below zero. Nothing is raised
	/// when the count does not change.
	/// </summary>
	public void DecrementItem(PuzzleItemType itemType, int amount)
	{
		EnsureSetup();

		int oldCount = GetItemCount(itemType);
		int newCount = Mathf.Max(0, oldCount - amount);
		if (newCount == oldCount)
		{
			return;
		}

		_items[itemType] = newCount;
		RaiseItemQtyChanged(itemType);
	}

	public int GetItemCount(PuzzleItemType itemType)
	{
		int count = 0;
		if (_items != null && _items.TryGetValue(itemType, out count))
		{
			return count;
		}
		return 0;
	}

	/// <summary>
	/// The player turns to the object it hits; each hit that breaks (or damages) an object earns
	/// that object's XP.
	/// </summary>
	public void BreakObject(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		FaceObject(obj);

		InteractableObject interactable = obj.GetComponent<InteractableObject>();
		if (interactable != null && GameManager.GetCurrentPlayer() != null)
		{
			interactable.grantXP();
		}
	}

	/// <summary>
	/// The player turns to the switch it pulls. Switches give no XP, since they can be flipped
	/// without end.
	/// </summary>
	public void SwitchObject(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		FaceObject(obj);
	}

	/// <summary>
	/// The player turns to the chest it opens. The chest grants its own XP.
	/// </summary>
	public void OpenObject(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		FaceObject(obj);
	}

	/// <summary>
	/// Turns the player about the vertical axis only, so it keeps standing upright.
	/// </summary>
	private void FaceObject(GameObject obj)
	{
		Vector3 target = obj.transform.position;
		target.y = transform.position.y;
		if ((target - transform.position).sqrMagnitude > 0.0001f)
		{
			transform.LookAt(target);
		}
	}

	private void RaiseItemQtyChanged(PuzzleItemType itemType)
	{
		if (_observers == null)
		{
			return;
		}

		MazeCharacterEvent e = ScriptableObject.CreateInstance<MazeCharacterEvent>();
		e.Init(MazeCharacterEventType.PuzzleItemQtyChanged);
		e.SetSource(this);
		// Listeners unbox the object to int before casting it to PuzzleItemType.
		e.SetObject((int)itemType);
		NotifyListeners(e, true);
	}
}
