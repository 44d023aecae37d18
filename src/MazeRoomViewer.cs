// The game's maze room debug view: a label over a room with its name and contents (cheat "drlr").
using System.Text;
using UnityEngine;

/// <summary>
/// Added to each room by the debug cheat. Shows a text label floating over the room's centre
/// with the room's name and counts of what it holds, marks the room the player is in, and traces
/// the floor's outline and the links to the room's enemies as debug lines.
/// </summary>
[RequireComponent(typeof(MazeRoom))]
public class MazeRoomViewer : MonoBehaviour
{
	/// <summary>
	/// Height of the label above the floor.
	/// </summary>
	public float _labelHeight = 6.0f;
	
	private MazeRoom _room = null;
	private TextMesh _label = null;
	private bool _wasCurrent = false;
	
	/// <summary>
	/// Makes the label over the room. Calling it again only refreshes the text.
	/// </summary>
	public void Setup()
	{
		_room = GetComponent<MazeRoom>();
		
		if (_label == null)
		{
			GameObject labelObject = new GameObject(_room.GetRoomName() + "_Viewer");
			labelObject.transform.parent = transform;
			_label = labelObject.AddComponent<TextMesh>();
			_label.anchor = TextAnchor.MiddleLeft;
			_label.alignment = TextAlignment.Left;
			_label.characterSize = 0.5f;
			// The label lies flat, facing the top-down maze camera.
			labelObject.transform.eulerAngles = new Vector3(90f, 0f, 0f);
		}
		
		_label.transform.position = _room.GetRoomCenter() + Vector3.up * _labelHeight;
		_wasCurrent = IsCurrentRoom();
		_label.text = BuildText(_wasCurrent);
	}
	
	void Update()
	{
		if (_room == null || _label == null)
		{
			return;
		}
		
		// The text is rebuilt when the player walks in or out and when the contents change
		// (enemies killed, loot picked up).
		bool current = IsCurrentRoom();
		string text = BuildText(current);
		if (current != _wasCurrent || text != _label.text)
		{
			_wasCurrent = current;
			_label.text = text;
		}
		
		DrawOutline(current ? Color.green : Color.yellow);
		foreach (CharacterCombatController enemy in _room.GetEnemies())
		{
			Debug.DrawLine(_label.transform.position, enemy.transform.position, Color.red);
		}
	}
	
	private bool IsCurrentRoom()
	{
		return MazeRoomManager.Exists() && MazeRoomManager.GetInstance().GetCurrentRoom() == _room;
	}
	
	private string BuildText(bool current)
	{
		StringBuilder sb = new StringBuilder();
		if (current)
		{
			sb.Append("> ");
		}
		sb.Append(_room.GetRoomName());
		sb.Append("\nEnemies ").Append(_room.GetEnemies().Length);
		sb.Append(" Swarms ").Append(_room.GetSwarms().Length);
		sb.Append(" Bosses ").Append(_room.GetBosses().Length);
		sb.Append("\nDoors ").Append(_room.GetLockedDoors().Length);
		sb.Append(" Gates ").Append(_room.GetToggleDoors().Length);
		sb.Append(" Switches ").Append(_room.GetSwitches().Length);
		sb.Append(" Plates ").Append(_room.GetPressurePlates().Length);
		sb.Append("\nCollectibles ").Append(_room.GetCollectibles().Length);
		sb.Append(" Chests ").Append(_room.GetChests().Length);
		sb.Append(" Secrets ").Append(_room.GetSecretAreas().Length);
		sb.Append(" Hazards ").Append(_room.GetHazards().Length);
		sb.Append("\nWalls ").Append(_room.GetWalls().Length);
		return sb.ToString();
	}
	
	/// <summary>
	/// Traces the floor's box as a rectangle a little above the ground.
	/// </summary>
	private void DrawOutline(Color color)
	{
		GameObject floor = _room.GetFloor();
		if (floor == null)
		{
			return;
		}
		BoxCollider box = floor.GetComponent<BoxCollider>();
		if (box == null)
		{
			return;
		}
		Vector3 half = box.size / 2f;
		Vector3 a = floor.transform.TransformPoint(box.center + new Vector3(-half.x, half.y, -half.z));
		Vector3 b = floor.transform.TransformPoint(box.center + new Vector3(half.x, half.y, -half.z));
		Vector3 c = floor.transform.TransformPoint(box.center + new Vector3(half.x, half.y, half.z));
		Vector3 d = floor.transform.TransformPoint(box.center + new Vector3(-half.x, half.y, half.z));
		Debug.DrawLine(a, b, color);
		Debug.DrawLine(b, c, color);
		Debug.DrawLine(c, d, color);
		Debug.DrawLine(d, a, color);
	}
}
