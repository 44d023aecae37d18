/*
 * Turns a template object placed in the scene into a Hotspot that HotspotBuilder builds for the
 * proxy's level and the given hit type. Both methods clone this object and parent the clone under
 * the new hotspot. Each IHotspotMoveController is then copied onto the hotspot by adding a
 * component of the same type name and calling CopyInto. The editor variant copies from the clone
 * and then removes the move components from the clone. The runtime variant first strips the proxy
 * and the move components from the clone, then copies from this original instead.
 */
using UnityEngine;

public class HotspotProxy : MonoBehaviour 
{
	public HotspotLevel _level;
	
	public Hotspot CreateEditorHotspot(HitType _hitType)
	{
		Hotspot hotspot = HotspotBuilder.CreateHotspot(_level, _hitType);
		
		GameObject hotspotPosition = (GameObject) GameObject.Instantiate(gameObject);
		hotspotPosition.transform.parent = hotspot.gameObject.transform;
		
		// Instantiate appends "(Clone)" to the name; trimming it keeps the child named like its
		// template.
		if (hotspotPosition.name.EndsWith("(Clone)"))
		{
			hotspotPosition.name = hotspotPosition.name.Substring(0, hotspotPosition.name.Length - "(Clone)".Length);
		}

		IHotspotMoveController[] moveComponents = hotspotPosition.gameObject.GetComponents<IHotspotMoveController>();
		
		if (moveComponents != null)
		{
			foreach(IHotspotMoveController moveComponent in moveComponents)
			{
				// Copy component into the new one
				string typeName = moveComponent.GetType().ToString();
				
				// AddComponent resolves the type from its name string, and the result is cast back
				// to the move interface.
				IHotspotMoveController addComp = (IHotspotMoveController)hotspot.gameObject.AddComponent(typeName);
				
				moveComponent.CopyInto(addComp);
				
				// Removing the component from the clone leaves the movement only on the hotspot
				// object itself.
				DestroyImmediate(moveComponent);
			}
		}

		return hotspot;
	}
	
	
	public Hotspot CreateActualHotspot(HitType _hitType)
	{
		Hotspot hotspot = HotspotBuilder.CreateHotspot(_level, _hitType);
		
		GameObject hotspotPosition = (GameObject) GameObject.Instantiate(gameObject);
		
		// The runtime copy drops the proxy and move components; move settings are read from this proxy,
		// which keeps its own.
		DestroyImmediate(hotspotPosition.GetComponent<HotspotProxy>());
		foreach(IHotspotMoveController clonedMove in hotspotPosition.GetComponents<IHotspotMoveController>())
		{
			DestroyImmediate(clonedMove);
		}
		
		hotspotPosition.transform.parent = hotspot.gameObject.transform;

		IHotspotMoveController[] moveComponents = gameObject.GetComponents<IHotspotMoveController>();
		
		if (moveComponents != null)
		{
			foreach(IHotspotMoveController moveComponent in moveComponents)
			{
				// Copy component into the new one
				string typeName = moveComponent.GetType().ToString();
				
				IHotspotMoveController addComp = (IHotspotMoveController)hotspot.gameObject.AddComponent(typeName);
				
				// Unlike the editor path, the source components stay in place because they belong
				// to this template, not to the clone.
				moveComponent.CopyInto(addComp);
			}
		}
		
		return hotspot;
	}
}
