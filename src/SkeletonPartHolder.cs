/*
 * Tags a skeleton marker with the part type Skeleton switches on.
 */
using UnityEngine;

public class SkeletonPartHolder : MonoBehaviour {

	public PartName partName;

}
