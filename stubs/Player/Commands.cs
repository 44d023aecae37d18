// The Player's commands (the engine host's input and output, not the engine): one command a line.
// Screen points are in pixels with the origin at the bottom left, as the engine's Input reports them
// and as `screen` prints them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public partial class GamePlayerCommands
{
	public const string HELP =
		"wait N | click X Y | click NAME | hold X Y N | drag X1 Y1 X2 Y2 [N] | pinch X Y FROM TO [N] |\n" +
		"key NAME | tilt X Y Z | type TEXT (\\n ends, \\b erases one) | screen | objects | prefs | help | quit |\n" +
		"swipe X1 Y1 X2 Y2 [X3 Y3 ...] (one finger along the points) | hotspots (the fight's hotspots: centre and radius in pixels) |\n" +
		"set OBJECT/PATH Component.field VALUE (an inspector edit; VALUE as in prefab data: true, 3, [1,0,2], LaGrange, {\"resource\":\"P\"}, {\"child\":\"A/B\"}) |\n" +
		"get OBJECT/PATH Component.field (prints an inspector value) | load SCENE (loads a scene over the running game, as the editor's Play on an open scene) |\n" +
		"tap OBJECT/PATH | tap X Y Z (a finger down and up where Camera.main sees a scene object or a world point)";

	private readonly GamePlayer _player;
	private readonly TextWriter _out;

	public GamePlayerCommands(GamePlayer player, TextWriter output)
	{
		_player = player;
		_out = output;
	}

	/// <summary>Runs every command the reader gives; false once `quit` was read.</summary>
	public bool RunAll(TextReader reader)
	{
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			if (!Run(line))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>Runs one command; false for `quit`.</summary>
	public bool Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return true;
		}
		int space = line.IndexOf(' ');
		string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
		string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		string[] a = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		_out.WriteLine("> " + line);
		switch (verb)
		{
			case "wait":
				_player.Frames(a.Length > 0 ? int.Parse(a[0]) : 1);
				break;
			case "click":
				Vector2 point;
				if (a.Length == 2 && IsNumber(a[0]) && IsNumber(a[1]))
				{
					point = new Vector2(F(a[0]), F(a[1]));
				}
				else if (!FindOnScreen(rest, out point))
				{
					_out.WriteLine("nothing on screen is called \"" + rest + "\"");
					break;
				}
				Tap(point, 1);
				break;
			case "tap":
				Vector3 world;
				if (a.Length == 3 && IsNumber(a[0]) && IsNumber(a[1]) && IsNumber(a[2]))
				{
					world = new Vector3(F(a[0]), F(a[1]), F(a[2]));
				}
				else if (GameObject.Find(rest) != null)
				{
					world = GameObject.Find(rest).transform.position;
				}
				else
				{
					_out.WriteLine("no object " + rest + " to tap");
					break;
				}
				if (Camera.main == null)
				{
					_out.WriteLine("no main camera to tap through");
					break;
				}
				Vector3 seen = Camera.main.WorldToScreenPoint(world);
				_out.WriteLine(string.Format(CultureInfo.InvariantCulture, "tap at ({0:0},{1:0})", seen.x, seen.y));
				Tap(new Vector2(seen.x, seen.y), 1);
				break;
			case "hold":
				Tap(new Vector2(F(a[0]), F(a[1])), a.Length > 2 ? int.Parse(a[2]) : 30);
				break;
			case "swipe":
				SwipeCommand(a);
				break;
			case "hotspots":
				PrintHotspots();
				break;
			case "drag":
				Drag(new Vector2(F(a[0]), F(a[1])), new Vector2(F(a[2]), F(a[3])), a.Length > 4 ? int.Parse(a[4]) : 10);
				break;
			case "pinch":
				Pinch(new Vector2(F(a[0]), F(a[1])), F(a[2]), F(a[3]), a.Length > 4 ? int.Parse(a[4]) : 10);
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				_player.Frames(1);
				break;
			case "tilt":
				Input.SetAcceleration(new Vector3(F(a[0]), F(a[1]), F(a[2])));
				_player.Frames(1);
				break;
			case "type":
				Input.TypeText(rest.Replace("\\n", "\n").Replace("\\b", "\b"));
				_player.Frames(1);
				break;
			case "screen":
				PrintScreen();
				break;
			case "objects":
				PrintObjects();
				break;
			case "prefs":
				PrintPrefs();
				break;
			case "load":
				Application.LoadLevel(rest);
				_player.Frames(1);
				break;
			case "get":
				GetField(a.Length > 0 ? a[0] : "", a.Length > 1 ? a[1] : "");
				break;
			case "set":
				SetField(a.Length > 0 ? a[0] : "", a.Length > 1 ? a[1] : "", a.Length > 2 ? rest.Substring(rest.IndexOf(a[2], rest.IndexOf(a[1]) + a[1].Length)) : "");
				break;
			case "help":
				_out.WriteLine(HELP);
				break;
			case "quit":
				return false;
			default:
				_out.WriteLine("unknown command: " + verb + "\n" + HELP);
				break;
		}
		_out.Flush();
		return true;
	}

	private static bool IsNumber(string s)
	{
		float f;
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
	}

	private static float F(string s)
	{
		return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	/// <summary>A finger down on the point, held for the frames given, then lifted.</summary>
	public void Tap(Vector2 point, int frames)
	{
		Input.TouchBegin(0, point);
		_player.Frames(Math.Max(1, frames));
		Input.TouchEnd(0);
		_player.Frames(2);
	}

	public void Drag(Vector2 from, Vector2 to, int frames)
	{
		Input.TouchBegin(0, from);
		_player.Frames(1);
		for (int i = 1; i <= frames; i++)
		{
			Input.TouchMove(0, Vector2.Lerp(from, to, (float)i / frames));
			_player.Frames(1);
		}
		Input.TouchEnd(0);
		_player.Frames(2);
	}

	/// <summary>Two fingers on either side of the centre, their distance going from one value to the other.</summary>
	public void Pinch(Vector2 centre, float fromDistance, float toDistance, int frames)
	{
		Vector2 half = new Vector2(fromDistance / 2, 0);
		Input.TouchBegin(0, centre - half);
		Input.TouchBegin(1, centre + half);
		_player.Frames(1);
		for (int i = 1; i <= frames; i++)
		{
			half = new Vector2(Mathf.Lerp(fromDistance, toDistance, (float)i / frames) / 2, 0);
			Input.TouchMove(0, centre - half);
			Input.TouchMove(1, centre + half);
			_player.Frames(1);
		}
		Input.TouchEnd(0);
		Input.TouchEnd(1);
		_player.Frames(2);
	}

	/// <summary>One visible element of the game's UI or of an OnGUI tool.</summary>
	public class ScreenItem
	{
		public string Name;
		public string Text;
		public Rect Rect;
		public bool Enabled;

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" at ({2:0},{3:0}) size {4:0}x{5:0}{6}",
				Name, Text, Rect.x, Rect.y, Rect.width, Rect.height, Enabled ? "" : " (disabled)");
		}
	}

	/// <summary>
	/// What a player sees: every shown UI element of the game (its object name, its text or its
	/// button's label, its screen rectangle, whether it takes taps) and the OnGUI controls drawn
	/// in the last frame.
	/// </summary>
	public static List<ScreenItem> VisibleItems()
	{
		List<ScreenItem> items = new List<ScreenItem>();
		foreach (UIElement element in UnityEngine.Object.FindObjectsOfType(typeof(UIElement)))
		{
			if (!element.IsShowing() || !element.gameObject.activeInHierarchy)
			{
				continue;
			}
			string text = string.Empty;
			UITextElement textElement = element as UITextElement;
			ButtonUIElement button = element as ButtonUIElement;
			if (textElement != null)
			{
				text = textElement.GetText();
			}
			else if (button != null && button.GetLabel() != null)
			{
				text = button.GetLabel().GetText();
			}
			items.Add(new ScreenItem
			{
				Name = element.gameObject.name,
				Text = text ?? string.Empty,
				Rect = ScreenRect(element),
				Enabled = element.CanBeHit(),
			});
		}
		foreach (GUI.DrawnControl control in GUI.drawnThisFrame)
		{
			Rect r = control.rect;
			items.Add(new ScreenItem
			{
				Name = control.kind,
				Text = control.text ?? string.Empty,
				Rect = new Rect(r.x, Screen.height - r.y - r.height, r.width, r.height),
				Enabled = control.enabled,
			});
		}
		return items;
	}

	/// <summary>
	/// Where the element stands on the screen: its renderer's bounds seen through the UI camera
	/// (or the main camera when only that one sees it), or, for an element with no renderer, the rectangle the game hit-tests.
	/// </summary>
	private static Rect ScreenRect(UIElement element)
	{
		Renderer renderer = element.renderer;
		UICamera uiCamera = (UICamera)UnityEngine.Object.FindObjectOfType(typeof(UICamera));
		if (renderer != null && uiCamera != null)
		{
			Camera camera = uiCamera.camera;
			Bounds b = renderer.bounds;
			// UI placed in the game world (icons and text over a map's landmarks) is seen by the main camera.
			if (!camera.CanSee(b) && Camera.main != null && Camera.main.CanSee(b))
			{
				camera = Camera.main;
			}
			Vector3 min = camera.WorldToScreenPoint(b.min);
			Vector3 max = camera.WorldToScreenPoint(b.max);
			return new Rect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
		}
		Vector2 centre = element.GetRelativeScreenPosition();
		Vector2 size = element.GetRelativeScreenDimensions();
		return new Rect((centre.x - size.x / 2) * Screen.width, (centre.y - size.y / 2) * Screen.height, size.x * Screen.width, size.y * Screen.height);
	}

	/// <summary>
	/// The centre of the shown element whose text or object name is the one given (text first;
	/// among several, the one that takes taps and was made last).
	/// </summary>
	public static bool FindOnScreen(string name, out Vector2 point)
	{
		List<ScreenItem> items = VisibleItems();
		ScreenItem found = items.LastOrDefault(i => i.Enabled && i.Text == name)
			?? items.LastOrDefault(i => i.Text == name)
			?? items.LastOrDefault(i => i.Enabled && i.Name == name)
			?? items.LastOrDefault(i => i.Name == name);
		point = found == null ? Vector2.zero : found.Rect.center;
		return found != null;
	}

	private void PrintScreen()
	{
		_out.WriteLine("scene " + Application.loadedLevelName + ", " + Screen.width + "x" + Screen.height);
		foreach (ScreenItem item in VisibleItems())
		{
			_out.WriteLine("  " + item);
		}
	}

	private void PrintObjects()
	{
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			if (t.parent == null)
			{
				PrintObject(t, "  ");
			}
		}
	}

	private void PrintObject(Transform t, string indent)
	{
		string components = string.Join(", ", t.gameObject.GetComponents(typeof(Component))
			.Where(c => !(c is Transform)).Select(c => c.GetType().Name));
		_out.WriteLine(indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + " [" + components + "]");
		foreach (Transform child in t)
		{
			PrintObject(child, indent + "  ");
		}
	}

	/// <summary>The `get` command: prints one field or property of a component of a scene object.</summary>
	private void GetField(string objectPath, string member)
	{
		GameObject go = GameObject.Find(objectPath);
		int dot = member.IndexOf('.');
		Component component = go == null || dot < 0 ? null : go.GetComponent(member.Substring(0, dot));
		const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
		string name = member.Substring(dot + 1);
		for (Type t = component == null ? null : component.GetType(); t != null; t = t.BaseType)
		{
			System.Reflection.FieldInfo f = t.GetField(name, all | System.Reflection.BindingFlags.DeclaredOnly);
			System.Reflection.PropertyInfo p = f == null ? t.GetProperty(name, all | System.Reflection.BindingFlags.DeclaredOnly) : null;
			if (f != null || (p != null && p.GetIndexParameters().Length == 0))
			{
				_out.WriteLine("  " + objectPath + " " + member + " = " + Show(f != null ? f.GetValue(component) : p.GetValue(component)));
				return;
			}
		}
		_out.WriteLine("no " + (go == null ? "object " + objectPath : component == null ? "component " + member : "field " + member));
	}

	private static string Show(object value)
	{
		if (value is UnityEngine.Object || value is string || !(value is System.Collections.IEnumerable))
		{
			string text = value is UnityEngine.Object && !(UnityEngine.Object)value ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture) ?? "null";
			// a plain [Serializable] class shows its public fields, as the inspector does
			return value != null && text == value.GetType().FullName
				? "{" + string.Join(", ", value.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Select(f => f.Name + "=" + Convert.ToString(f.GetValue(value), CultureInfo.InvariantCulture))
					.Concat(value.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
					.Select(p => p.Name + "=" + Convert.ToString(p.GetValue(value), CultureInfo.InvariantCulture)))) + "}"
				: text;
		}
		return "[" + string.Join(", ", ((System.Collections.IEnumerable)value).Cast<object>().Select(Show)) + "]";
	}

	/// <summary>The `set` command: an inspector edit of one field of a component of a scene object.</summary>
	private void SetField(string objectPath, string member, string value)
	{
		GameObject go = GameObject.Find(objectPath);
		int dot = member.IndexOf('.');
		Component component = go == null || dot < 0 ? null : go.GetComponent(member.Substring(0, dot));
		if (component == null)
		{
			_out.WriteLine("no " + (go == null ? "object " + objectPath : "component " + member) + " to set");
		}
		else
		{
			try
			{
				if (!PrefabData.SetFromText(component, member.Substring(dot + 1), value))
				{
					_out.WriteLine(component.GetType().Name + " has no field " + member.Substring(dot + 1));
				}
			}
			catch (Exception e)
			{
				_out.WriteLine("cannot set " + member + " to " + value + ": " + (e.InnerException ?? e).Message);
			}
		}
	}

	private void PrintPrefs()
	{
		foreach (KeyValuePair<string, object> pair in PlayerPrefs.All().OrderBy(p => p.Key, StringComparer.Ordinal))
		{
			_out.WriteLine("  " + pair.Key + " = " + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
		}
	}
}
