/*
 * Receiver told when a game object is touched or released, each call returning a bool.
 */
using UnityEngine;

public interface ITappableListener {
	bool onTouch(GameObject obj);
	bool onRelease(GameObject obj);
}
