// Stand-in for the Unity engine (not the engine): coroutines, yield instructions and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class YieldInstruction
	{
	}

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	/// <summary>A running coroutine: a stack of enumerators (nested IEnumerators run inside their parent).</summary>
	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal string _methodName;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _waitingOn;
		internal float _resumeAt;
		internal int _yieldFrame;
		internal bool _done;
	}

	/// <summary>Level loads (Application.LoadLevelAsync...) return one; done once the load has happened.</summary>
	public partial class AsyncOperation : YieldInstruction
	{
		internal bool _isDone;

		public bool isDone
		{
			get { return _isDone; }
		}

		/// <summary>
		/// Progress in this stub is only 0 before the load and 1 after it, unlike Unity, where an
		/// asynchronous level load reports fractional progress while it runs.
		/// </summary>
		public float progress
		{
			get { return _isDone ? 1f : 0f; }
		}
	}

	/// <summary>Runs coroutines and Invoke timers once a frame (PlayerLoop), after Update.</summary>
	internal static class Coroutines
	{
		private static readonly List<Coroutine> _running = new List<Coroutine>();
		private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
		private static readonly Dictionary<Type, PropertyInfo> _isDoneProps = new Dictionary<Type, PropertyInfo>();

		private sealed class InvokeEntry
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float at;
			internal float repeat;
			internal int addedFrame;
		}

		internal static void Clear()
		{
			_running.Clear();
			_invokes.Clear();
		}

		internal static int RunningCount
		{
			get { return _running.Count; }
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine();
			c._owner = owner;
			c._methodName = methodName;
			c._stack.Push(routine);
			_running.Add(c);
			// runs at once up to its first yield, as in Unity
			Step(c);
			if (c._done)
			{
				_running.Remove(c);
			}
			return c;
		}

		private static void Step(Coroutine c)
		{
			while (!c._done)
			{
				if (c._stack.Count == 0 || !Object.IsAlive(c._owner))
				{
					c._done = true;
					return;
				}
				IEnumerator top = c._stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					PlayerLoop.ReportException(e);
					c._done = true;
					return;
				}
				if (c._done)
				{
					return; // stopped from inside its own body
				}
				if (!moved)
				{
					c._stack.Pop();
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					c._stack.Push(nested);
					continue;
				}
				c._waitingOn = y;
				c._yieldFrame = Time.frameCount;
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null)
				{
					c._resumeAt = Time.time + w._seconds;
				}
				return;
			}
		}

		private static bool Ready(Coroutine c)
		{
			object w = c._waitingOn;
			if (Time.frameCount <= c._yieldFrame)
			{
				// whatever was yielded, the coroutine resumes in a later frame
				Coroutine other0 = w as Coroutine;
				if (other0 == null || !other0._done)
				{
					return false;
				}
			}
			if (w == null)
			{
				return true;
			}
			Coroutine other = w as Coroutine;
			if (other != null)
			{
				return other._done;
			}
			WaitForSeconds wait = w as WaitForSeconds;
			if (wait != null)
			{
				return Time.time >= c._resumeAt - 1e-5f;
			}
			// In this stub, a yielded object of any other type that has a public bool isDone
			// property holds the coroutine until that property is true. A type without one resumes
			// the coroutine on the next tick. In Unity, an arbitrary object yielded this way only
			// waits one frame.
			PropertyInfo isDone = IsDoneProperty(w.GetType());
			if (isDone != null)
			{
				try
				{
					return (bool)isDone.GetValue(w);
				}
				catch (Exception e)
				{
					PlayerLoop.ReportException(e);
					return true;
				}
			}
			return true;
		}

		/// <summary>WWW, AsyncOperation and anything else with a bool isDone: wait until it is true.</summary>
		private static PropertyInfo IsDoneProperty(Type t)
		{
			PropertyInfo p;
			if (!_isDoneProps.TryGetValue(t, out p))
			{
				p = t.GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance);
				if (p != null && p.PropertyType != typeof(bool))
				{
					p = null;
				}
				_isDoneProps[t] = p;
			}
			return p;
		}

		/// <summary>One pass: resumes every coroutine whose wait is over, then fires due Invokes.</summary>
		internal static void Tick()
		{
			foreach (Coroutine c in _running.ToArray())
			{
				if (c._done)
				{
					continue;
				}
				if (!Object.IsAlive(c._owner) || !c._owner.gameObject.activeInHierarchy)
				{
					c._done = true;
					continue;
				}
				if (Ready(c))
				{
					Step(c);
					if (c._done)
					{
						ResumeWaiters(c);
					}
				}
			}
			_running.RemoveAll(c => c._done);
			TickInvokes();
		}

		/// <summary>A coroutine that yielded a finished one goes on in the same frame.</summary>
		private static void ResumeWaiters(Coroutine finished)
		{
			foreach (Coroutine w in _running.ToArray())
			{
				if (w._done || !ReferenceEquals(w._waitingOn, finished))
				{
					continue;
				}
				if (!Object.IsAlive(w._owner) || !w._owner.gameObject.activeInHierarchy)
				{
					w._done = true;
					continue;
				}
				Step(w);
				if (w._done)
				{
					ResumeWaiters(w);
				}
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in _running)
			{
				if (ReferenceEquals(c._owner, owner))
				{
					c._done = true;
				}
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.method = method;
			e.at = Time.time + Math.Max(0f, delay);
			e.repeat = repeat;
			e.addedFrame = Time.frameCount;
			_invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			_invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
		}

		private static void TickInvokes()
		{
			if (_invokes.Count == 0)
			{
				return;
			}
			float now = Time.time;
			foreach (InvokeEntry e in _invokes.ToArray())
			{
				if (!_invokes.Contains(e))
				{
					continue; // cancelled meanwhile
				}
				if (!Object.IsAlive(e.owner))
				{
					_invokes.Remove(e);
					continue;
				}
				if (e.at > now + 1e-5f)
				{
					continue;
				}
				if (e.repeat > 0f)
				{
					e.at += e.repeat;
				}
				else
				{
					_invokes.Remove(e);
				}
				if (e.owner.gameObject.activeInHierarchy)
				{
					Messages.Invoke(e.owner, e.method, null, false);
				}
			}
		}
	}
}
