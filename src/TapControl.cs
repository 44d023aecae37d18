// The game's maze touch control on the player: taps and drags become walks along A* paths and taps on interactable objects.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on the player with CharacterMovement. It listens to the game's input wrapper (through
/// InputManager) and acts only in maze mode, once SpawnPlayer has given it the maze's AStarGrid.
/// Input events are queued by the handlers and worked through in Update, after the UI has had
/// the chance to claim the touch (UIManager.MouseEventWasConsumed).
///
/// A tap on the ground walks the player along an A* path to the tapped tile, with NavigationFeet
/// marking the way (in FLAG mode the first tap only shows the path and a second tap on the same
/// tile starts the walk). A press on an interactable object calls its onTouch; releasing on it
/// calls onRelease. When that does nothing and the object is tappable, the player walks up to it
/// and onRelease is called again on arrival; a non-tappable object (a key) is walked onto. A tap
/// on the player shows the search icon and touches everything around (highlightAll). A drag
/// steers the player toward the finger (VIRTUAL_PAD: in the drag's direction) and ACCELEROMETER
/// steers by tilt. While movementConstraint is set (a block in hand) the player only moves whole
/// tiles along the allowed directions.
/// </summary>
public class TapControl : MonoBehaviour, IInputHandler
{
	[System.Flags]
	public enum MovementConstraint
	{
		NONE = 0,
		NORTH = 1,
		SOUTH = 2,
		EAST = 4,
		WEST = 8
	}

	/// <summary>
	/// Order matches the CyclingNavButton textures: player relative, virtual pad, flag,
	/// accelerometer.
	/// </summary>
	public enum MovementMode
	{
		PLAYER_RELATIVE = 0,
		VIRTUAL_PAD = 1,
		FLAG = 2,
		ACCELEROMETER = 3
	}

	public int tileWidth = 2;
	public MovementConstraint movementConstraint = MovementConstraint.NONE;
	public MovementMode movementMode = MovementMode.PLAYER_RELATIVE;

	/// <summary>
	/// Screen pixels a finger must move before a press becomes a drag.
	/// </summary>
	public float dragDeadZone = 20f;
	public float moveSpeed = CharacterMovement.DEFAULT_MOVE_SPEED;
	public float tiltThreshold = 0.2f;
	/// <summary>
	/// Seconds without progress before a walk is given up.
	/// </summary>
	public float stallTimeout = 2f;

	private struct QueuedInput
	{
		public BasicInputEventType type;
		public Vector2 position;
		public int fingerId;
		public bool consumedByUI;
	}

	private List<QueuedInput> _queue = new List<QueuedInput>();
	private bool _listening;

	private AStarGrid _astar;
	private CharacterMovement _mover;
	private NavigationFeet _feet;

	private List<PathNode> _path = new List<PathNode>();
	private int _pathIndex;
	private bool _walking;
	private PathNode _previewGoal;
	private InteractableObject _pendingTarget;
	private bool _triedPendingTarget;
	private float _stallTime;
	private Vector3 _lastPosition;

	private bool _pressed;
	private int _fingerId;
	private Vector2 _pressPosition;
	private bool _dragging;
	private bool _gestureOnUI;
	private InteractableObject _touchedObject;

	void Awake()
	{
		_mover = GetComponent<CharacterMovement>();
		_feet = GetComponent<NavigationFeet>();
		if (_feet == null)
		{
			_feet = gameObject.AddComponent<NavigationFeet>();
		}
	}

	void OnDisable()
	{
		_queue.Clear();
		Init();
		ResetNavigationState();
	}

	void OnDestroy()
	{
		if (_listening && InputManager.Exists() && InputManager.GetInstance().GetInput() != null)
		{
			InputManager.GetInstance().GetInput().RemoveListener(this);
		}
		_listening = false;
	}

	/// <summary>
	/// Places the player at the spawn (on its grid node, facing the spawn's forward) and takes
	/// the maze's grid from the loader. A null spawn leaves the player where it is.
	/// </summary>
	public void SpawnPlayer(GameObject loader, GameObject spawn)
	{
		_astar = (loader != null) ? loader.GetComponent<AStarGrid>() : null;
		if (_astar != null)
		{
			tileWidth = _astar.tileWidth;
		}
		// A level that LevelRunner plays on its own is walked as a maze is.
		if (_astar != null && _astar.GetComponent<LevelRunner>() != null && GameStateManager.Exists())
		{
			GameStateManager.GetInstance().SetGameState(GameStateManager.GameState.mazeMode);
		}

		Vector3 pos = (spawn != null) ? spawn.transform.position : transform.position;
		pos.y = 0f;
		if (_astar != null && _astar.aStarGrid != null && HasNodes(_astar.aStarGrid))
		{
			PathNode node = _astar.ClosestNode(pos);
			if (node != null)
			{
				pos = node.Position;
			}
		}
		transform.position = pos;

		if (spawn != null)
		{
			Vector3 forward = spawn.transform.forward;
			forward.y = 0f;
			if (forward.sqrMagnitude > 0.0001f)
			{
				transform.LookAt(pos + forward);
			}
		}

		movementConstraint = MovementConstraint.NONE;
		if (_mover == null)
		{
			_mover = GetComponent<CharacterMovement>();
		}
		if (_mover != null)
		{
			_mover.attatchedObject = null;
			if (_mover.moving)
			{
				_mover.stopMovement();
			}
		}

		_queue.Clear();
		Init();
		ResetNavigationState();
		_lastPosition = transform.position;
	}

	/// <summary>
	/// Drops the current path, its markers, the object waiting to be reached and any drag. The
	/// character itself is not stopped; it finishes its current step.
	/// </summary>
	public void ResetNavigationState()
	{
		_path.Clear();
		_pathIndex = 0;
		_walking = false;
		_previewGoal = null;
		_pendingTarget = null;
		_triedPendingTarget = false;
		_dragging = false;
		_touchedObject = null;
		_stallTime = 0f;
		if (_feet != null)
		{
			_feet.Clear();
		}
	}

	void Update()
	{
		if (!_listening && InputManager.Exists() && InputManager.GetInstance().GetInput() != null)
		{
			InputManager.GetInstance().GetInput().AddListener(this);
			_listening = true;
		}

		if (!InMaze())
		{
			// A pause (a message box, the pre-battle screen, a camera pan) ends the walk, so the
			// player is not drawn back to where it was going when play resumes.
			if (_walking)
			{
				ResetNavigationState();
			}
			_queue.Clear();
			return;
		}

		// Handlers may add to the queue while it is worked through (an object's release starting
		// something), so it is swapped out first.
		if (_queue.Count > 0)
		{
			List<QueuedInput> inputs = new List<QueuedInput>(_queue);
			_queue.Clear();
			foreach (QueuedInput input in inputs)
			{
				ProcessInput(input);
			}
		}

		FollowPath();
		SteerByTilt();
	}

	private bool InMaze()
	{
		if (_mover == null)
		{
			_mover = GetComponent<CharacterMovement>();
		}
		if (_astar == null || _mover == null)
		{
			return false;
		}
		if (!GameStateManager.Exists())
		{
			return false;
		}
		return GameStateManager.GetInstance().GetGameState() == GameStateManager.GameState.mazeMode;
	}

	#region Gestures

	private void ProcessInput(QueuedInput input)
	{
		switch (input.type)
		{
			case BasicInputEventType.TouchDownEvent:
				// A second finger never takes over a press already in progress.
				if (_pressed && input.fingerId != _fingerId)
				{
					return;
				}
				_pressed = true;
				_fingerId = input.fingerId;
				_pressPosition = input.position;
				_dragging = false;
				_touchedObject = null;
				_gestureOnUI = input.consumedByUI || UIConsumed();
				if (!_gestureOnUI)
				{
					_touchedObject = PickInteractable(input.position);
					if (_touchedObject != null)
					{
						_touchedObject.onTouch(gameObject);
					}
				}
				break;

			case BasicInputEventType.TouchHeld:
				if (!IsCurrentGesture(input))
				{
					return;
				}
				// The range colour stays on for as long as the finger rests on the object.
				if (_touchedObject != null && !_dragging)
				{
					_touchedObject.onTouch(gameObject);
				}
				break;

			case BasicInputEventType.DragEvent:
				if (!IsCurrentGesture(input))
				{
					return;
				}
				if (!_dragging && (input.position - _pressPosition).magnitude > dragDeadZone)
				{
					_dragging = true;
					_touchedObject = null;
					if (movementConstraint == MovementConstraint.NONE)
					{
						ResetNavigationState();
						_dragging = true;
					}
				}
				if (_dragging && movementConstraint == MovementConstraint.NONE)
				{
					Steer(input.position);
				}
				break;

			case BasicInputEventType.TouchEvent:
			case BasicInputEventType.TouchEnd:
				if (!IsCurrentGesture(input))
				{
					return;
				}
				_pressed = false;
				Tap(input.position);
				break;

			case BasicInputEventType.DragEndEvent:
				if (!IsCurrentGesture(input))
				{
					return;
				}
				_pressed = false;
				if (_dragging)
				{
					_dragging = false;
					EndDrag(input.position);
				}
				else
				{
					// Moved, but never past the dead zone: still a tap.
					Tap(input.position);
				}
				break;
		}
	}

	private bool IsCurrentGesture(QueuedInput input)
	{
		return _pressed && input.fingerId == _fingerId && !_gestureOnUI;
	}

	private void Tap(Vector2 screenPos)
	{
		InteractableObject obj = PickInteractable(screenPos);
		if (obj != null && obj == _touchedObject)
		{
			_touchedObject = null;
			TapObject(obj);
			return;
		}
		_touchedObject = null;

		Vector3 point;
		if (!GroundPoint(screenPos, out point))
		{
			return;
		}

		// A tap on the player looks around: the search icon and every interactable nearby.
		if (FlatDistance(point, transform.position) < tileWidth * 0.5f && movementConstraint == MovementConstraint.NONE)
		{
			InteractableObject.highlightAll();
			return;
		}

		MoveTo(point);
	}

	private void TapObject(InteractableObject obj)
	{
		MovementConstraint before = movementConstraint;
		bool handled = obj.onRelease(gameObject);
		// Done when the object acted, or took hold of the player (a block now in hand).
		if (handled || movementConstraint != before || obj == null)
		{
			return;
		}

		if (movementConstraint != MovementConstraint.NONE)
		{
			return;
		}

		if (obj.isTappable)
		{
			WalkToObject(obj);
		}
		else
		{
			MoveTo(obj.transform.position);
		}
	}

	private void Steer(Vector2 screenPos)
	{
		Vector3 target;
		if (movementMode == MovementMode.VIRTUAL_PAD)
		{
			// The drag from the press point works as a stick: screen up is maze north.
			Vector2 stick = screenPos - _pressPosition;
			Vector3 dir = new Vector3(stick.x, 0f, stick.y);
			if (dir.sqrMagnitude < 0.0001f)
			{
				return;
			}
			target = transform.position + dir.normalized * tileWidth;
		}
		else if (!GroundPoint(screenPos, out target))
		{
			return;
		}

		target.y = 0f;
		_mover.targetSpeed = moveSpeed;
		_mover.targetLocation = target;
	}

	private void EndDrag(Vector2 screenPos)
	{
		if (movementConstraint != MovementConstraint.NONE)
		{
			Vector3 point;
			if (GroundPoint(screenPos, out point))
			{
				ConstrainedMove(point);
			}
			return;
		}

		// Letting go of the pad stops the player; in the other modes the player finishes the
		// walk to where the finger was lifted.
		if (movementMode == MovementMode.VIRTUAL_PAD && _mover.moving)
		{
			_mover.stopMovement();
		}
	}

	private void SteerByTilt()
	{
		if (movementMode != MovementMode.ACCELEROMETER || _walking || _pressed || movementConstraint != MovementConstraint.NONE)
		{
			return;
		}

		Vector3 tilt = Input.acceleration;
		Vector3 dir = new Vector3(tilt.x, 0f, tilt.y);
		if (dir.magnitude < tiltThreshold)
		{
			return;
		}

		Vector3 target = transform.position + dir.normalized * tileWidth;
		target.y = 0f;
		_mover.targetSpeed = moveSpeed;
		_mover.targetLocation = target;
	}

	#endregion

	#region Paths

	private void MoveTo(Vector3 point)
	{
		point.y = 0f;
		if (movementConstraint != MovementConstraint.NONE)
		{
			ConstrainedMove(point);
			return;
		}

		PathNode goal = _astar.findNode(point);
		// In FLAG mode a second tap on the flagged tile starts the walk.
		if (movementMode == MovementMode.FLAG && _previewGoal != null && goal == _previewGoal && _path.Count > 0)
		{
			_walking = true;
			_feet.footState = NavigationFeet.FootState.ACTIVE;
			return;
		}

		List<PathNode> path = FindPath(transform.position, point);
		if (path == null)
		{
			ResetNavigationState();
			_feet.showUnreachableFoot(point);
			return;
		}

		if (movementMode == MovementMode.FLAG)
		{
			StartPath(path, false);
			_previewGoal = goal;
		}
		else
		{
			StartPath(path, true);
		}
	}

	/// <summary>
	/// Walks to the object's own tile, or failing that to the nearest reachable tile beside it,
	/// and releases the object there.
	/// </summary>
	private void WalkToObject(InteractableObject obj)
	{
		Vector3 centre = obj.transform.position;
		centre.y = 0f;

		List<PathNode> best = FindPath(transform.position, centre);
		if (best == null)
		{
			Vector3[] sides = { Vector3.forward, Vector3.back, Vector3.right, Vector3.left };
			foreach (Vector3 side in sides)
			{
				List<PathNode> path = FindPath(transform.position, centre + side * tileWidth);
				if (path != null && (best == null || PathLength(path) < PathLength(best)))
				{
					best = path;
				}
			}
		}

		if (best == null)
		{
			ResetNavigationState();
			_feet.showUnreachableFoot(centre);
			return;
		}

		StartPath(best, true, obj);
		if (!_walking)
		{
			// Already standing there.
			Arrive();
		}
	}

	/// <summary>
	/// An A* path from one point to another without null entries, or null when there is none.
	/// </summary>
	private List<PathNode> FindPath(Vector3 from, Vector3 to)
	{
		List<PathNode> path = _astar.CalculateAStarPath(from, to);
		if (path == null || path.Count == 0)
		{
			return null;
		}
		if (path.Count > 2)
		{
			_astar.OptimizePath(ref path);
		}
		path.RemoveAll(delegate(PathNode n) { return n == null; });
		return (path.Count > 0) ? path : null;
	}

	/// <summary>
	/// Sets the path to walk (walk false: only shown) and the object to release at its end,
	/// leaving out the node the player already stands on. The markers are laid goal first, so the next step is on top of their stack.
	/// </summary>
	private void StartPath(List<PathNode> path, bool walk, InteractableObject target = null)
	{
		ResetNavigationState();
		_pendingTarget = target;

		List<PathNode> steps = new List<PathNode>(path);
		// The first node is left out when the player stands on it, or already between it and the
		// next one (at a tile's edge the nearest node may lie behind).
		if (steps.Count > 0 && (FlatDistance(steps[0].Position, transform.position) < tileWidth * 0.5f
			|| (steps.Count > 1 && FlatDistance(steps[1].Position, transform.position) < FlatDistance(steps[1].Position, steps[0].Position))))
		{
			steps.RemoveAt(0);
		}
		if (steps.Count == 0)
		{
			return;
		}

		_path = steps;
		_pathIndex = 0;
		_walking = walk;
		_stallTime = 0f;
		_lastPosition = transform.position;

		List<PathNode> markers = new List<PathNode>(steps);
		markers.Reverse();
		_feet.setPath(markers, walk ? NavigationFeet.FootState.ACTIVE : NavigationFeet.FootState.INACTIVE);
	}

	private void FollowPath()
	{
		if (!_walking || _path.Count == 0)
		{
			return;
		}
		if (movementConstraint != MovementConstraint.NONE)
		{
			ResetNavigationState();
			return;
		}

		// The object walked to is released as soon as it is within reach (it may stand on the last
		// tile and block it); once only, so a refusal does not repeat every frame.
		if (_pendingTarget != null && !_triedPendingTarget
			&& FlatDistance(transform.position, _pendingTarget.transform.position) <= tileWidth * 1.4f)
		{
			_triedPendingTarget = true;
			if (_pendingTarget.onRelease(gameObject))
			{
				ResetNavigationState();
				if (_mover.moving)
				{
					_mover.stopMovement();
				}
				return;
			}
		}

		PathNode node = _path[_pathIndex];
		float distance = FlatDistance(transform.position, node.Position);
		bool last = _pathIndex == _path.Count - 1;
		float reach = last ? 0.15f : tileWidth * 0.3f;

		if (distance <= reach || (!_mover.moving && distance < tileWidth * 0.5f))
		{
			_feet.Pop(node.Position);
			_pathIndex++;
			_stallTime = 0f;
			if (_pathIndex >= _path.Count)
			{
				Arrive();
				return;
			}
			node = _path[_pathIndex];
		}

		Vector3 target = node.Position;
		target.y = 0f;
		if (!_mover.moving || _mover.targetLocation != target)
		{
			_mover.targetSpeed = moveSpeed;
			_mover.targetLocation = target;
		}

		// A walk that makes no headway (held by something) is given up.
		if (FlatDistance(transform.position, _lastPosition) < 0.001f)
		{
			_stallTime += Time.deltaTime;
			if (_stallTime > stallTimeout)
			{
				if (_mover.moving)
				{
					_mover.stopMovement();
				}
				// Held up next to the object being walked to: it is tried from here.
				Arrive();
				return;
			}
		}
		else
		{
			_stallTime = 0f;
		}
		_lastPosition = transform.position;
	}

	private void Arrive()
	{
		InteractableObject target = _pendingTarget;
		ResetNavigationState();
		if (target != null)
		{
			target.onRelease(gameObject);
		}
	}

	/// <summary>
	/// With a block in hand the player moves only along an allowed direction, in whole tiles.
	/// </summary>
	private void ConstrainedMove(Vector3 point)
	{
		Vector3 delta = point - transform.position;
		delta.y = 0f;

		Vector3 dir;
		MovementConstraint needed;
		float distance;
		if (Mathf.Abs(delta.x) > Mathf.Abs(delta.z))
		{
			dir = (delta.x > 0f) ? Vector3.right : Vector3.left;
			needed = (delta.x > 0f) ? MovementConstraint.EAST : MovementConstraint.WEST;
			distance = Mathf.Abs(delta.x);
		}
		else
		{
			dir = (delta.z > 0f) ? Vector3.forward : Vector3.back;
			needed = (delta.z > 0f) ? MovementConstraint.NORTH : MovementConstraint.SOUTH;
			distance = Mathf.Abs(delta.z);
		}

		if ((movementConstraint & needed) == MovementConstraint.NONE)
		{
			return;
		}

		int tiles = Mathf.Max(1, Mathf.RoundToInt(distance / tileWidth));
		Vector3 target = transform.position + dir * (tiles * tileWidth);
		target.y = 0f;
		_mover.targetSpeed = moveSpeed;
		_mover.targetLocation = target;
	}

	#endregion

	#region Picking

	private bool UIConsumed()
	{
		return UIManager.Exists() && UIManager.GetInstance().MouseEventWasConsumed();
	}

	/// <summary>
	/// The interactable object under a screen point, looking up from the collider hit to its
	/// parents.
	/// </summary>
	private InteractableObject PickInteractable(Vector2 screenPos)
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			return null;
		}

		int mask = _astar.interactiveLayers.value;
		if (mask == 0)
		{
			mask = ~0;
		}

		Ray ray = cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
		RaycastHit hit;
		if (!Physics.Raycast(ray, out hit, 1000f, mask))
		{
			return null;
		}

		Transform t = hit.collider.transform;
		while (t != null)
		{
			InteractableObject obj = t.GetComponent<InteractableObject>();
			if (obj != null)
			{
				return obj;
			}
			t = t.parent;
		}
		return null;
	}

	/// <summary>
	/// Where the ray through a screen point meets the floor plane (y = 0).
	/// </summary>
	private bool GroundPoint(Vector2 screenPos, out Vector3 point)
	{
		point = Vector3.zero;
		Camera cam = Camera.main;
		if (cam == null)
		{
			return false;
		}

		Ray ray = cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
		if (ray.direction.y > -0.0001f)
		{
			return false;
		}
		float along = -ray.origin.y / ray.direction.y;
		point = ray.origin + ray.direction * along;
		point.y = 0f;
		return true;
	}

	private static bool HasNodes(List<PathNode> nodes)
	{
		foreach (PathNode node in nodes)
		{
			if (node != null)
			{
				return true;
			}
		}
		return false;
	}

	private static float PathLength(List<PathNode> path)
	{
		float length = 0f;
		for (int i = 1; i < path.Count; i++)
		{
			length += FlatDistance(path[i - 1].Position, path[i].Position);
		}
		return length;
	}

	private static float FlatDistance(Vector3 a, Vector3 b)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return Mathf.Sqrt(dx * dx + dz * dz);
	}

	#endregion

	#region IInputHandler Implementation

	/// <summary>
	/// Forgets any press in progress.
	/// </summary>
	public void Init()
	{
		_pressed = false;
		_dragging = false;
		_gestureOnUI = false;
		_touchedObject = null;
	}

	public bool HandleTouchDown(GameInputEvent e)
	{
		return Enqueue(e);
	}

	public bool HandleTouch(GameInputEvent e)
	{
		return Enqueue(e);
	}

	public bool HandleTouchHeld(GameInputEvent e)
	{
		return Enqueue(e);
	}

	public bool HandleTouchEnd(GameInputEvent e)
	{
		return Enqueue(e);
	}

	public bool HandleDrag(GameInputEvent e)
	{
		return Enqueue(e);
	}

	public bool HandleEndDrag(GameInputEvent e)
	{
		return Enqueue(e);
	}

	public bool HandleAccelerometer(GameInputEvent e)
	{
		// Tilt is read straight from Input in ACCELEROMETER mode.
		return false;
	}

	/// <summary>
	/// Events come from a pool and are freed after dispatch, so only their values are kept.
	/// Nothing is blocked for other listeners.
	/// </summary>
	private bool Enqueue(GameInputEvent e)
	{
		if (!enabled || _astar == null)
		{
			return false;
		}

		QueuedInput input = new QueuedInput();
		input.type = e.GetEventType();
		input.position = e.GetPosition();
		input.fingerId = e.GetFingerId();
		input.consumedByUI = UIConsumed();
		_queue.Add(input);
		return false;
	}

	#endregion
}
