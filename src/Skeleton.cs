/*
 * Builds a ship's look by placing prefab copies on the marker objects of a template skeleton.
 * SetAppearnace walks every SkeletonPartHolder under the given skeleton. For Head, Wing and Turret
 * markers it calls SpawnPart with the prefab at the marker's own index. SpawnPart adds one copy
 * per child of the marker, or a single copy at the marker itself when it has no children.
 */
using UnityEngine;

public class Skeleton : MonoBehaviour {

	public bool allowDuplicates = true;

	void SpawnPart(GameObject partPrefab, SkeletonPartHolder part){
		// Each child acts as a mount point, so a wing marker with two children yields two wing
		// copies. Each copy takes its child's local position and scale and its world rotation.
		if (part.transform.childCount > 0) {
			for (int i = 0; i < part.transform.childCount; i++) {
				Transform temp = Instantiate (partPrefab.transform);
				temp.SetParent (this.transform);
				temp.localPosition = part.transform.GetChild (i).localPosition;
				temp.localScale = part.transform.GetChild (i).localScale;
				temp.rotation = part.transform.GetChild (i).rotation;
			}
		} else {

			Transform temp = Instantiate (partPrefab.transform);
			temp.SetParent (this.transform);
			temp.localPosition = part.transform.localPosition;
			temp.localScale = part.transform.localScale;
			temp.rotation = part.transform.rotation;

		}
	}

	public void SetAppearnace(Transform skeleton, GameObject[] prefabs){
		int count = 0;
		SkeletonPartHolder[] skelParts = skeleton.GetComponentsInChildren<SkeletonPartHolder> ();

		for (int i = 0; i < skelParts.Length; i++) {
			switch (skelParts[i].partName) {

			case PartName.Head:
				SpawnPart (prefabs [count], skelParts [i]);
				break;
			case PartName.Wing:
				SpawnPart (prefabs [count], skelParts [i]);
				break;
			case PartName.Turret:
				SpawnPart (prefabs [count], skelParts [i]);
				break;
			}
			// Count rises for every marker, including ones that match no case, so prefabs needs at
			// least as many entries as there are markers.
			count++;
		}
	}
}
