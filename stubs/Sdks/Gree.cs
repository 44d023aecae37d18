// Stand-in for the Gree social SDK's Unity bridge (not the SDK): see README.
using UnityEngine;

namespace Gree.Unity
{
	public interface IExecutor { }
	public interface IInputExecutor { }
	public abstract class BasicCallback
	{
		public abstract void OnSucceed();
		public abstract void OnError();
		public abstract void OnCancel();
	}
	public abstract class BaseUI : MonoBehaviour
	{
		public abstract eNavScreen getID();
		public abstract void initializeInterface();
		public abstract bool DrawGUI();
	}
}
