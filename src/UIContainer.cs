/*
 * Groups child UIElements under one UI3DIcon. CalculateContainerSettings measures the children's
 * combined bounding box in relative screen coordinates and moves the container to their average
 * position, slightly above the highest child. The children are detached and reattached around that
 * move so that they stay in place. The stored box answers size queries, and transparency is pushed
 * down to the children.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("UI/Container")]
public class UIContainer : UI3DIcon {

	private Vector2 _containerDimensions;
	
	/// <summary>
	/// Recalculates its position and size according to its colliders. Run this *after* everything is setup and ready to go.
	/// </summary>
	public void CalculateContainerSettings () {
		Vector2 aggCenter = Vector2.zero;
		_containerDimensions = Vector2.zero;
		// Any child level, including a negative one, raises this maximum.
		float maxLevel = float.MinValue;
		Vector2 topLeftCorner = Vector2.zero, bottomRightCorner = Vector2.zero;
		// With no children, the dimensions stay zero and the position is left unchanged.
		if (transform.GetChildCount() > 0) {
			int i = 0;
			foreach (Transform child in transform) {
				UIElement elem = child.gameObject.GetComponent<UIElement>();
				if (elem == null) {
					continue;
				}
				Vector2 elemDim;
				// A child's custom collision size takes precedence over its drawn size.
				if (elem.IsUsingCustomSize()) {
					elemDim = elem.GetCustomRelativeCollisionSize();
				}
				else {
					elemDim = elem.GetRelativeScreenDimensions();
				}
				Vector2 elemPos = elem.GetRelativeScreenPosition();
				float minX = elemPos.x - elemDim.x*0.5f, maxX = elemPos.x + elemDim.x*0.5f;
				float maxY = elemPos.y + elemDim.y*0.5f, minY = elemPos.y - elemDim.y*0.5f;
				
				// i counts only children that have a UIElement, so the first such child seeds both
				// corners.
				if (i == 0) {
					topLeftCorner.x = minX;
					topLeftCorner.y = maxY;
					bottomRightCorner.x = maxX;
					bottomRightCorner.y = minY;
				}
				else {
					if (minX < topLeftCorner.x) {
						topLeftCorner.x = minX;
					}
					if (maxX > bottomRightCorner.x) {
						bottomRightCorner.x = maxX;
					}
					if (maxY > topLeftCorner.y) {
						topLeftCorner.y = maxY;
					}
					if (minY < bottomRightCorner.y) {
						bottomRightCorner.y = minY;
					}
				}
				
				aggCenter += elemPos;
				
				float childLevel = elem.GetLevel();
				if (childLevel > maxLevel) {
					maxLevel = childLevel;
				}
				
				i++;
			}
			if (i > 0){
				// This is the mean of the child positions, not the box midpoint. Children at x
				// 0.2, 0.3 and 0.7 give 0.4, while the box midpoint is 0.45.
				aggCenter /= i;
			}
			
			List<Transform> children = new List<Transform>();
			foreach (Transform child in transform) {
				children.Add(child);
			}
			// Children are detached so that moving the container does not drag them. They are
			// reattached afterwards at the same world positions.
			transform.DetachChildren();
			// The 0.01 offset puts the container at a level just above its highest child.
			gameObject.transform.localPosition = UICamera.GetInstance().ConvertRelativeToWorldPosition(aggCenter, maxLevel + 0.01f);
			foreach (Transform child in children) {
				child.parent = transform;
			}
			// Width is right minus left and height is top minus bottom, both in relative screen
			// units.
			_containerDimensions.x = bottomRightCorner.x - topLeftCorner.x;
			_containerDimensions.y = topLeftCorner.y - bottomRightCorner.y;
		}
	}
	
	public static UIContainer CreateContainer () {
		GameObject containerGameObject = (GameObject) GameObject.Instantiate(AssetLoader.Load("UI/UIContainer", typeof(GameObject)));
		UIContainer element = containerGameObject.GetComponent<UIContainer>();
		element.Initialize();
		// The container itself is not hittable.
		element.SetCanBeHit(false);
		return element;
	}
	
	//The true screen dimensions - the pixel bounding boxes becomes 1.
	public override Vector2 GetScreenDimensions () {
		// The relative box is scaled to the expected UI resolution.
		return new Vector2(_containerDimensions.x * UIManager.EXPECTED_WIDTH, _containerDimensions.y * UIManager.EXPECTED_HEIGHT);
	}
	
	//The screen dimensions relative to the camera
	public override Vector2 GetRelativeScreenDimensions () {
		return new Vector2(_containerDimensions.x, _containerDimensions.y);
	}

	public override void SetTransparency (float transparency) {
		_transparency = transparency;
		// Only direct children with a UIElement receive the value, and other children are skipped.
		foreach (Transform child in gameObject.transform) {
			UIElement elem = child.gameObject.GetComponent<UIElement>();
			if (elem) {
				elem.SetTransparency(transparency);
			}
		}
	}
}
