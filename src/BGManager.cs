/*
 * Shows the scrolling background for a game sector, built from asset bundles. Each
 * bundleConfigData entry, indexed by sector, names a high and a low quality bundle, a layer prefab
 * and background object prefabs. SetBG unloads the previous sector's instances and bundle, loads
 * the bundle for the current quality, and instantiates the layer and objects under this transform.
 * The other methods start, stop, boost or reverse that layer and those objects, and fade two
 * overlay sprites for blackouts.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BGManager : Singleton<BGManager>
{
    [SerializeField] private SpriteRenderer hideOverlay;
    [SerializeField] private SpriteRenderer superBlackOverlay;
    
    [SerializeField] private BGBundleConfig[] bundleConfigData;
    
    private List<ScrollingObject> bgObjects;
    private ScrollingLayer _bgLayer;
    [SerializeField] private float introScrollSpeed = 0.75f;
    [SerializeField] private float boostScrollSpeed = 7f;
    [SerializeField] private float boostSlowDownSpeed = 7f;
    public AnimationCurve boostSlowCurve;
    /// <summary>
    /// Index of the sector shown by SetBG, or -1 before the first call, which tells SetBG there is
    /// nothing to unload.
    /// </summary>
    private int currentLoadedSector = -1;


    public ScrollingLayer bgLayer { get{return _bgLayer;}}

    private void Awake()
    {
        bgObjects = new List<ScrollingObject>();

    }

public float slowDownSpeed { get{return boostSlowDownSpeed;}}
    /// <summary>
    /// Loads the high quality bundle only, whatever the quality setting.
    /// </summary>
    public void LoadBundle(int sector)
    {
        Singleton<BundleManager>.Instance.LoadBundle(bundleConfigData[sector].bundleName);
    }
    /// <summary>
    /// Requires the bundle for the current quality to be loaded already; otherwise it only logs and
    /// creates nothing.
    /// </summary>
    public void LoadFromBundle(int sector)
    {
        var bundleName = Singleton<GameManager>.Instance.gameQuality == QualityMode.Low? bundleConfigData[sector].lowQuality_bundleName: bundleConfigData[sector].bundleName;
        if (Singleton<BundleManager>.Instance.IsLoaded(bundleName))
        {
            GameObject prefab = Singleton<BundleManager>.Instance.LoadBundledObject(bundleName, bundleConfigData[sector].bgLayerName);

            GameObject instance;

            // Each instance takes its prefab's position and rotation, then is parented to this
            // object.
            instance = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
            _bgLayer = instance.GetComponent<ScrollingLayer>();
            _bgLayer.transform.SetParent(transform);
            _bgLayer.reverse = false;
            var arrayLength = bundleConfigData[sector].bgObjectNames.Length;
            for (var i = 0; i < arrayLength; i++)
            {
                prefab = Singleton<BundleManager>.Instance.LoadBundledObject(bundleName, bundleConfigData[sector].bgObjectNames[i]);

                instance = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
                instance.transform.SetParent(transform);
                bgObjects.Add(instance.GetComponent<ScrollingObject>());
                // bgObjects[i] is the instance just added only when the list started empty, which
                // the Clear in UnloadPreviousSector ensures for SetBG.
                bgObjects[i].Reposition();
            }
        }
        else
        {
            Debug.Log("The bundle for this sector is not loaded");
        }
    }
    
    /// <summary>
    /// Expects currentLoadedSector to be a valid index, which SetBG checks before calling.
    /// </summary>
    public void UnloadPreviousSector()
    {
        // Takes the name of the bundle that is loaded, so that a quality changed since loading
        // still unloads the old one.
        var bundleName = !Singleton<BundleManager>.Instance.IsLoaded(bundleConfigData[currentLoadedSector].bundleName)? bundleConfigData[currentLoadedSector].lowQuality_bundleName: bundleConfigData[currentLoadedSector].bundleName;
        if (Singleton<BundleManager>.Instance.IsLoaded(bundleName))
        {

            // Instances are destroyed before their bundle is unloaded. If neither bundle is
            // loaded, they are left in place.
            DestroyImmediate(_bgLayer.gameObject);
            var arrayLength = bgObjects.Count;
            for (var i = 0; i < arrayLength; i++)
            {
                DestroyImmediate(bgObjects[i].gameObject);
            }
            bgObjects.Clear();
            
            Singleton<BundleManager>.Instance.UnLoadBundle(bundleName);
        }
        else
        {
            Debug.Log("Previous sector bundle is not loaded");
        }
    }
    /// <summary>
    /// An unset quality falls back to High. Stopping and hiding come first, and the old sector is
    /// unloaded before the new bundle loads. currentLoadedSector is updated even if LoadFromBundle
    /// found no bundle.
    /// </summary>
    public void SetBG(int sector)
    {
        if (Singleton<GameManager>.Instance.gameQuality == QualityMode.NotSet)
        {
            Debug.Log("Game Quality has not been benchmarked.");
            Singleton<GameManager>.Instance.gameQuality = QualityMode.High;
        }
        StopAll();
        HideAll();
        if (currentLoadedSector != -1)
        {
            UnloadPreviousSector();
        }
        var bundleName = Singleton<GameManager>.Instance.gameQuality == QualityMode.Low? bundleConfigData[sector].lowQuality_bundleName: bundleConfigData[sector].bundleName;
        Singleton<BundleManager>.Instance.LoadBundle(bundleName);
        LoadFromBundle(sector);
        currentLoadedSector = sector;
    }
    public void StartIntroScroll()
    {
        if (_bgLayer == null)
        {
            return;
        }
        _bgLayer.SetSpeed(introScrollSpeed);
        _bgLayer.isActive = true;
    }
    /// <summary>
    /// Scrolls the layer backwards at five times the intro speed, 0.75 × 5 = 3.75 with the
    /// defaults, and hides every object.
    /// </summary>
    public void ReverseBoost()
    {
        _bgLayer.SetSpeed(introScrollSpeed * 5);
        _bgLayer.isActive = true;
        _bgLayer.reverse = true;
        if (bgObjects == null)
        {
            return;
        }
        var arrayLength = bgObjects.Count;
        for (var i = 0; i < arrayLength; i++)
        {
            bgObjects[i].gameObject.SetActive(false);
        } 

    }
    /// <summary>
    /// Background objects get 1.5 times the layer's boost speed, 7 × 1.5 = 10.5 with the defaults.
    /// </summary>
    public void GiveBoost()
    {
        _bgLayer.SetDecrementingSpeed(boostScrollSpeed);
        var arrayLength = bgObjects.Count;
        for (var i = 0; i < arrayLength; i++)
        {
            bgObjects[i].SetDecrementingSpeed(boostScrollSpeed * 1.5f);
        }
    }
    void HideAll()
    {
        if (_bgLayer != null)
        {
            _bgLayer.gameObject.SetActive(false);
        }
        if (bgObjects == null)
        {
            return;
        }
        var arrayLength = bgObjects.Count;
        for (var i = 0; i < arrayLength; i++)
        {
            bgObjects[i].gameObject.SetActive(false);
        }
    }
    public void ResetBG()
    {
        _bgLayer.ResetSpeed();
    }
    public void StartBG()
    {
        _bgLayer.isActive = true;
    }
    /// <summary>
    /// Sets only isActive, so objects hidden with SetActive(false) by HideAll or ReverseBoost stay
    /// hidden.
    /// </summary>
    public void StartAll()
    {
        if (_bgLayer != null)
        {
            _bgLayer.isActive = true;
        }
        if (bgObjects == null)
        {
            return;
        }
        var arrayLength = bgObjects.Count;
        for (var i = 0; i < arrayLength; i++)
        {
            bgObjects[i].isActive = true;
        }
    }
    public void StopAll()
    {
        if (_bgLayer != null)
        {
            _bgLayer.isActive = false;
        }
        if (bgObjects == null)
        {
            return;
        }
        var arrayLength = bgObjects.Count;
        for (var i = 0; i < arrayLength; i++)
        {
            bgObjects[i].isActive = false;
        }
    }
    /// <summary>
    /// Turns the overlay on and fades its alpha to 1 over 2.25 seconds. BeginSuperBlackOut does the
    /// same with the other overlay.
    /// </summary>
    public void BeginBlackOut()
    {
        hideOverlay.gameObject.SetActive(true);
        hideOverlay.DOFade(1, 2.25f);
        if (_bgLayer != null)
        {
            _bgLayer.BlackOutHiddenBGs();
        }
    }
    public void BeginSuperBlackOut()
    {
        superBlackOverlay.gameObject.SetActive(true);
        superBlackOverlay.DOFade(1, 2.25f);
        if (_bgLayer != null)
        {
            _bgLayer.BlackOutHiddenBGs();
        }
    }
    /// <summary>
    /// Fades both overlays to 0 over 0.2 seconds and turns each off when its fade ends.
    /// </summary>
    public void EndBlackOut()
    {
        hideOverlay.DOFade(0, 0.2f).OnComplete(() =>
       {
           hideOverlay.gameObject.SetActive(false);
       });
        superBlackOverlay.DOFade(0, 0.2f).OnComplete(() =>
       {
           superBlackOverlay.gameObject.SetActive(false);
       });
        if (_bgLayer != null)
        {
            _bgLayer.RemoveBlackOut();
        }
    }
    /// <summary>
    /// Yoyo with 2 loops raises the alpha to 0.7 in 0.75 seconds, then lowers it back to where it
    /// started, 1.5 seconds in all. The overlay is then turned off.
    /// </summary>
    public void FadeToBlack()
    {
        hideOverlay.gameObject.SetActive(true);
        hideOverlay.DOFade(0.7f, 0.75f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            hideOverlay.gameObject.SetActive(false);
        });
    }
}
