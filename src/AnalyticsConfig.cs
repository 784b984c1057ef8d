/*
 * Asset holding one key and secret entry per store.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsConfig : ScriptableObject
{
	public List<AnalticsData> Analytics;

	public AnalyticsConfig()
	{
		Analytics = new List<AnalticsData> ();

		// Seeds five entries by casting 0 through 4 to TargetStore, so a new asset starts with one
		// slot per store value.
		for (int i = 0; i < 5; i++) {
			var analytic = new AnalticsData ();
			analytic.Store = (TargetStore)i;
			Analytics.Add (analytic);
		}
	}
}

[System.Serializable]
public class AnalticsData
{
	public TargetStore Store;
	public string Key;
	public string Secret;
}
