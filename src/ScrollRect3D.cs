/*
 * Caches the attached ScrollRect, the RectTransforms of its content's children and a fraction
 * split evenly by the child count, all when the component wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRect3D : MonoBehaviour {
	
	private ScrollRect scrlRect;
	private int childCount;
	private float rectHt;
	private float singleVal;
	private float effectivePos;
	private RectTransform[] children;
	private int blocksToShow = 3;

	void Awake() {
		scrlRect = GetComponent<ScrollRect> ();
		childCount = scrlRect.content.childCount;
		children = new RectTransform[childCount];
		for (int i = 0; i < childCount; i++) {
			children[i] = scrlRect.content.GetChild(i).GetComponent<RectTransform>();
		}
		// For 3 children this gives 1/(3+1) = 0.25; the +1 keeps the divisor nonzero when the
		// content has no children.
		singleVal = 1f/(childCount+1); 
	}

	public void Changed(Vector2 pos) {
	}
}
