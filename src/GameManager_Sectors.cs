/*
 * Serializable data that, for each sector ID, names the skeleton transform, pool names and head,
 * wing and turret objects for normal, mini-boss and mega-boss enemies. The bundle variant names
 * the same parts by string, with a normal and a low-quality bundle name and no mega-boss entry.
 */
using UnityEngine;

[System.Serializable]
public class SectorSkeletons {
	public int SectorID;
	public SkeletonData normalSkeleton;
	public SkeletonData miniBossSkeleton;
	public SkeletonData megaBossSkeleton;
}

[System.Serializable]
public class SkeletonData {
	public Transform skeleton;
	public string poolName;
	public GameObject[] heads;
	public GameObject[] wings;
	public GameObject[] turrets;
	/// <summary>
	/// Serialized default; a value set in the inspector replaces it.
	/// </summary>
	public string mixedPoolName = "SectorParts";
}

[System.Serializable]
public class SectorSkeletonBundle {
	public int SectorID;
	public string bundleName;
	public string lowQuality_bundleName;
	public SkeletonBundleData normalSkeleton;
	public SkeletonBundleData miniBossSkeleton;
}

[System.Serializable]
public class SkeletonBundleData {
	public string skeleton;
	public string poolName;
	public string[] heads;
	public string[] wings;
	public string[] turrets;
	public string mixedPoolName = "SectorParts";
}
