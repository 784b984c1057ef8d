using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One scrolling layer plus the objects that scroll with it.
/// </summary>
[System.Serializable]
public class BGSet
{
    public ScrollingLayer bgLayer;
    public ScrollingObject[] bgObjects;
}

/// <summary>
/// Names for loading a BGSet from asset bundles, with a separate bundle for low quality.
/// </summary>
[System.Serializable]
public class BGBundleConfig
{
    public string bundleName;  /// AssetBundle name on CDN
    public string lowQuality_bundleName;  /// AssetBundle name on CDN
    public string bgLayerName;  /// name in AssetBundle
    public string[] bgObjectNames;
}
