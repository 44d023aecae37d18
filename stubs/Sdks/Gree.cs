// Stand-in for the Gree social SDK's Unity bridge (not the SDK): native social calls are logged and answered as with no network; BaseUI draws its screens with UnityEngine.GUI.
//
// Answers: actions that need a network (sign-in to Facebook/Twitter, sharing, friend requests and
// invitations, finding friends) call the callback's OnError one frame later ("not connected");
// HasFacebookConnected/HasTwitterConnected answer false; NativeInGameNotification is local and
// only logged. CallbackFetcherProperties.OnPropertiesLoaded is raised with true one frame after a
// listener is added (the bridge's properties are local).
using System.Collections.Generic;
using UnityEngine;

namespace Gree.Unity
{
	/// <summary>A button's action in a BaseUI screen.</summary>
	public interface IExecutor
	{
		void execute();
	}

	/// <summary>A button's action that takes the values typed in the group's fields.</summary>
	public interface IInputExecutor
	{
		void execute(object[] input);
	}

	/// <summary>The answer to a native call.</summary>
	public abstract class BasicCallback
	{
		public abstract void OnSucceed();
		public abstract void OnError();
		public abstract void OnCancel();
	}

	public static class UnityToNativeSocial
	{
		private static List<string> _calls = new List<string>();

		public static void DialogFacebookAuthentication(BasicCallback callback)
		{
			NeedsNetwork("DialogFacebookAuthentication", callback);
		}

		public static void DialogTwitterAuthentication(BasicCallback callback)
		{
			NeedsNetwork("DialogTwitterAuthentication", callback);
		}

		public static bool HasFacebookConnected()
		{
			Log("HasFacebookConnected: false");
			return false;
		}

		public static bool HasTwitterConnected()
		{
			Log("HasTwitterConnected: false");
			return false;
		}

		public static void DialogShareOnFacebook(string title, string description, string message, string imageUrl, string linkUrl, BasicCallback callback)
		{
			NeedsNetwork("DialogShareOnFacebook \"" + title + "\" \"" + message + "\"", callback);
		}

		public static void DialogShareOnTwitter(string title, string description, string message, string imageUrl, string linkUrl, BasicCallback callback)
		{
			NeedsNetwork("DialogShareOnTwitter \"" + title + "\" \"" + message + "\"", callback);
		}

		public static void DialogFacebookAppFriendRequest(string text, BasicCallback callback)
		{
			NeedsNetwork("DialogFacebookAppFriendRequest \"" + text + "\"", callback);
		}

		public static void DialogFacebookAppFriendInvitation(string text, BasicCallback callback)
		{
			NeedsNetwork("DialogFacebookAppFriendInvitation \"" + text + "\"", callback);
		}

		public static void DialogFindFriendsFromTwitter(string text, BasicCallback callback)
		{
			NeedsNetwork("DialogFindFriendsFromTwitter \"" + text + "\"", callback);
		}

		private static void NeedsNetwork(string call, BasicCallback callback)
		{
			Log(call + ": not connected");
			if (callback != null)
			{
				SdkCallbackRunner.Later(callback.OnError);
			}
		}

		private static void Log(string call)
		{
			_calls.Add(call);
			Debug.Log("[Gree] " + call);
		}

		// ---- State for tests and the Player, and test-only hooks ----

		/// <summary>The calls made, in order, as logged.</summary>
		public static IList<string> StandInCalls { get { return _calls; } }

		public static void TestOnlyReset()
		{
			_calls.Clear();
		}
	}

	public static class UnityToNativeUtility
	{
		private static List<string> _notifications = new List<string>();

		public static void NativeInGameNotification(string message)
		{
			_notifications.Add(message);
			Debug.Log("[Gree] NativeInGameNotification \"" + message + "\"");
		}

		// ---- State for tests and the Player, and test-only hooks ----

		public static IList<string> StandInNotifications { get { return _notifications; } }

		public static void TestOnlyReset()
		{
			_notifications.Clear();
		}
	}

	public static class CallbackFetcherProperties
	{
		public delegate void PropertiesLoaded(bool initSuccess);

		private static PropertiesLoaded _loaded;

		/// <summary>Raised with true one frame after each listener is added.</summary>
		public static event PropertiesLoaded OnPropertiesLoaded
		{
			add
			{
				_loaded += value;
				PropertiesLoaded listener = value;
				SdkCallbackRunner.Later(delegate
				{
					// A listener removed in the meantime hears nothing.
					if (_loaded == null || System.Array.IndexOf(_loaded.GetInvocationList(), listener) < 0)
					{
						return;
					}
					Debug.Log("[Gree] properties loaded");
					listener(true);
				});
			}
			remove { _loaded -= value; }
		}

		public static void TestOnlyReset()
		{
			_loaded = null;
		}
	}

	/// <summary>
	/// A screen of the bridge's test UI: Start calls initializeInterface, OnGUI calls DrawGUI. The
	/// helpers lay out in a fixed model width (modelScreenWidth) from the top of the screen: a title
	/// bar, a menu window, and a scrolling window of groups (a title, input fields, a button).
	/// </summary>
	public abstract class BaseUI : MonoBehaviour
	{
		public const float modelScreenWidth = 480f;
		public const float titleBarHeight = 60f;
		public const float menuTopMargin = 70f;
		public const float menuWindowHeight = 90f;
		public const float subMenuTopMargin = 170f;
		public const float subMenuHeight = 600f;
		public const float groupHeightSeparator = 10f;

		private const float margin = 10f;
		private const float lineHeight = 30f;
		private const float buttonHeight = 40f;
		private const float windowTitleHeight = 20f;
		private const int menuButtonsPerRow = 3;

		/// <summary>The scroll window's title, set by the screen as it draws.</summary>
		public string viewTopicTitle = string.Empty;
		/// <summary>The height of the scroll window's content, as the last draw measured it.</summary>
		public float scrollViewSize;

		public abstract eNavScreen getID();
		public abstract void initializeInterface();
		/// <summary>Draws the screen; true when the title bar took the frame (Back pressed).</summary>
		public abstract bool DrawGUI();

		protected void Start()
		{
			initializeInterface();
		}

		protected void OnGUI()
		{
			DrawGUI();
		}

		/// <summary>
		/// The rectangle of a menu button inside the menu window: three to a row, equal widths.
		/// </summary>
		public static Rect menuButtonRectForButton(int index)
		{
			float width = (modelScreenWidth - margin * (menuButtonsPerRow + 1)) / menuButtonsPerRow;
			int column = index % menuButtonsPerRow;
			int row = index / menuButtonsPerRow;
			return new Rect(margin + column * (width + margin), windowTitleHeight + row * (buttonHeight + margin), width, buttonHeight);
		}

		/// <summary>
		/// The title bar: title and subtitle, and a Back button when asked. Returns true in the
		/// frame Back is pressed.
		/// </summary>
		public bool DrawTitleBar(string title, string subtitle, bool showBackButton)
		{
			GUI.Label(new Rect(margin, 0f, modelScreenWidth - 2f * margin, lineHeight), title);
			GUI.Label(new Rect(margin, lineHeight, modelScreenWidth - 2f * margin, lineHeight), subtitle);
			if (showBackButton && GUI.Button(new Rect(modelScreenWidth - 100f - margin, margin, 100f, buttonHeight), "Back"))
			{
				Debug.Log("[Gree] BaseUI " + getID() + ": Back");
				return true;
			}
			return false;
		}

		/// <summary>
		/// Opens the scroll view of the sub-menu window (the caller ends it with
		/// GUI.EndScrollView) and returns the new scroll position. The content is as tall as
		/// contentHeight, and at least as tall as groupCount bare groups.
		/// </summary>
		public Vector2 scrollView(Vector2 scrollPosition, int groupCount, float contentHeight)
		{
			float height = Mathf.Max(contentHeight, groupCount * (lineHeight + buttonHeight + groupHeightSeparator));
			Rect view = new Rect(0f, windowTitleHeight, modelScreenWidth, subMenuHeight - windowTitleHeight);
			Rect content = new Rect(0f, 0f, modelScreenWidth - 2f * margin, height);
			return GUI.BeginScrollView(view, scrollPosition, content);
		}

		/// <summary>
		/// A group at blockStart: a title and a button that runs executor. Returns its height.
		/// </summary>
		public float drawGroup(string title, string buttonText, float blockStart, IExecutor executor)
		{
			float width = modelScreenWidth - 4f * margin;
			GUI.Label(new Rect(margin, blockStart, width, lineHeight), title);
			if (GUI.Button(new Rect(margin, blockStart + lineHeight, width, buttonHeight), buttonText))
			{
				executor.execute();
			}
			return lineHeight + buttonHeight + groupHeightSeparator;
		}

		/// <summary>
		/// A group at blockStart: a title, one labelled text field per row of inputs (row: label,
		/// value; typed text is written back into the value), and a button that runs executor with
		/// the values in row order. Returns its height.
		/// </summary>
		public float drawGroupWithInput(string title, string buttonText, float blockStart, IInputExecutor executor, string[,] inputs)
		{
			float width = modelScreenWidth - 4f * margin;
			float labelWidth = width * 0.35f;
			float y = blockStart;
			GUI.Label(new Rect(margin, y, width, lineHeight), title);
			y += lineHeight;
			int rows = inputs.GetLength(0);
			for (int i = 0; i < rows; i++)
			{
				GUI.Label(new Rect(margin, y, labelWidth, lineHeight), inputs[i, 0]);
				inputs[i, 1] = GUI.TextField(new Rect(margin + labelWidth, y, width - labelWidth, lineHeight), inputs[i, 1]);
				y += lineHeight;
			}
			if (GUI.Button(new Rect(margin, y, width, buttonHeight), buttonText))
			{
				object[] values = new object[rows];
				for (int i = 0; i < rows; i++)
				{
					values[i] = inputs[i, 1];
				}
				executor.execute(values);
			}
			y += buttonHeight;
			return y - blockStart + groupHeightSeparator;
		}
	}
}
