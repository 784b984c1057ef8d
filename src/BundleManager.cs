using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Loads asset bundles from StreamingAssets by file name and caches each bundle and the GameObjects
/// taken from it, keyed by bundle name and then object name.
/// </summary>
public class BundleManager : Singleton<BundleManager>
{
    public delegate void LoadBundleCallback();
    public delegate void LoadObjectCallback();
    Dictionary<string, AssetBundle> loadedBundles;
    Dictionary<string, Dictionary<string, GameObject>> loadedObjects;
    /// <summary>
    /// Holds bundle names during an async bundle load and object names during an async object load,
    /// so IsLoading answers for either kind of name.
    /// </summary>
    List<string> objects_being_loaded;
    LoadBundleCallback loadBundleEvent;
    LoadObjectCallback loadObjectEvent;
    string platform;
    // Use this for initialization
    void Awake()
    {
        loadedBundles = new Dictionary<string, AssetBundle>();
        loadedObjects = new Dictionary<string, Dictionary<string, GameObject>>();
        objects_being_loaded = new List<string>();
        // Bundle paths are built for the Android folder layout only.
        platform = "/Android/";
    }

    /// <summary>
    /// Load a bundle from the given path
    /// </summary>
    /// <param name="bundleName">Name of the file to load.</param>
    public void LoadBundle(string bundleName)
    {
        // A name that is already cached is rejected rather than reloaded, so the cached bundle
        // stays the one in use until UnLoadBundle removes it.
        if (loadedBundles.ContainsKey(bundleName))
        {
            Debug.LogError("Bundle " + bundleName + " has already been loaded. Please unload it before loading another one of the same type.");
            return;
        }

        // Path.Combine keeps the leading slash of platform, so the result is appended straight
        // onto streamingAssetsPath, giving ".../Android/name".
        string filePath = Application.streamingAssetsPath + Path.Combine(platform, bundleName);
        loadedBundles.Add(bundleName, AssetBundle.LoadFromFile(filePath));
        // LoadFromFile returns null on failure. The entry is added first and then removed, so a
        // failed load leaves nothing cached.
        if (loadedBundles[bundleName] == null)
        {
            Debug.LogError("Could not load bundle : " + bundleName);
            loadedBundles.Remove(bundleName);
            return;
        }
    }

    /// <summary>
    /// Loads the bundled object.
    /// </summary>
    /// <returns>The Bundled Object.</returns>
    /// <param name="bundleName">File name.</param>
    /// <param name="objName">Object name.</param>
    public GameObject LoadBundledObject(string bundleName, string objName)
    {
        if (!loadedBundles.ContainsKey(bundleName))
        {
            LoadBundle(bundleName);
        }

        if (!loadedObjects.ContainsKey(bundleName))
        {
            loadedObjects.Add(bundleName, new Dictionary<string, GameObject>());
        }

        if (loadedObjects[bundleName].ContainsKey(objName))
        {
            return loadedObjects[bundleName][objName];
        }
        else
        {
            // A null result, from a bundle that failed to load or from LoadAsset or the cast, is
            // cached too, so later calls return that null without loading again.
            GameObject newObject = loadedBundles.ContainsKey(bundleName) ? loadedBundles[bundleName].LoadAsset(objName) as GameObject : null;
            loadedObjects[bundleName].Add(objName, newObject);
            return newObject;
        }
    }

    /// <summary>
    /// Asynchronously loads a bundle from a given path
    /// </summary>
    /// <returns>The bundle async.</returns>
    /// <param name="bundleName">Name of file.</param>
    /// <param name="callback">callback.</param>
    public IEnumerator LoadBundleAsync(string bundleName, LoadBundleCallback callback = null)
    {
        // The duplicate check, which also rejects a bundle still loading, runs before the bundle
        // name is added to objects_being_loaded, so a rejected call never shows as loading.
        if (loadedBundles.ContainsKey(bundleName) || objects_being_loaded.Contains(bundleName))
        {
            Debug.LogError("Bundle " + bundleName + " has already been loaded. Please unload it before loading another one of the same type.");
            yield break;
        }

        if (callback != null)
        {
            loadBundleEvent += callback;
        }

        // Between these two lines IsLoading(bundleName) is true while IsLoaded is still false.
        objects_being_loaded.Add(bundleName);
        string filePath = Application.streamingAssetsPath + Path.Combine(platform, bundleName);
        AssetBundleCreateRequest bundle = AssetBundle.LoadFromFileAsync(filePath);
        yield return bundle;
        loadedBundles.Add(bundleName, bundle.assetBundle);
        objects_being_loaded.Remove(bundleName);

        if (loadedBundles[bundleName] == null)
        {
            Debug.LogError("Could not load bundle : " + bundleName);
            loadedBundles.Remove(bundleName);
            loadBundleEvent -= callback;
            yield break;
        }

        // Only this call's callback runs, as other loads in flight may not have finished; it is
        // then removed from the shared event.
        if (callback != null)
        {
            callback();
            loadBundleEvent -= callback;
        }
    }

    /// <summary>
    /// Loads the bundled object async.
    /// </summary>
    /// <returns>The bundled object async.</returns>
    /// <param name="bundleName">Bundle name.</param>
    /// <param name="objName">Object name.</param>
    /// <param name="callback">Callback.</param>
    public IEnumerator LoadBundledObjectAsync(string bundleName, string objName, LoadObjectCallback callback = null)
    {
        if (!loadedBundles.ContainsKey(bundleName))
        {
            LoadBundle(bundleName);
        }

        if (!loadedObjects.ContainsKey(bundleName))
        {
            loadedObjects.Add(bundleName, new Dictionary<string, GameObject>());
        }

        if (callback != null)
        {
            loadObjectEvent += callback;
        }

        if (loadedObjects[bundleName].ContainsKey(objName))
        {
            // The object is already cached, so this waits one frame and then runs the callback.
            yield return null;
        }
        else
        {
            objects_being_loaded.Add(objName);
            AssetBundleRequest loadedAsset = loadedBundles.ContainsKey(bundleName) ? loadedBundles[bundleName].LoadAssetAsync(objName) : null;
            yield return loadedAsset;
            objects_being_loaded.Remove(objName);
            loadedObjects[bundleName][objName] = loadedAsset == null ? null : (GameObject)loadedAsset.asset;
        }

        // Only this call's callback runs, as another caller's object may not be cached yet.
        if (callback != null)
        {
            callback();
            loadObjectEvent -= callback;
        }
    }

    /// <summary>
    /// Unloads the bundle and all instances of bundled objects.
    /// </summary>
    /// <param name="bundleName">Filepath of the bundle.</param>
    public void UnLoadBundle(string bundleName)
    {
        if (!loadedBundles.ContainsKey(bundleName) || loadedBundles[bundleName] == null)
        {
            Debug.LogError(bundleName + " bundle has not been loaded. Can't unload it.");
            return;
        }

        // Cached objects are dropped before Unload(true), which also destroys objects instantiated
        // from this bundle.
        loadedObjects.Remove(bundleName);
        loadedBundles[bundleName].Unload(true);
        loadedBundles.Remove(bundleName);

        // Clear assets that are not used anywhere in the Scene
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Removes only the cache entry; the bundle stays loaded.
    /// </summary>
    public void UnLoadBundledObject(string bundleName, string objectName)
    {
        if (!loadedBundles.ContainsKey(bundleName) || loadedBundles[bundleName] == null)
        {
            Debug.LogError(bundleName + " bundle has not been loaded. Can't unload it.");
            return;
        }

        if (!loadedObjects.ContainsKey(bundleName) || !loadedObjects[bundleName].ContainsKey(objectName) || loadedObjects[bundleName][objectName] == null)
        {
            Debug.LogError(objectName + " has not been created from bundle " + bundleName + ". Can't unload it.");
            return;
        }

        loadedObjects[bundleName].Remove(objectName);
    }

    public bool IsLoaded(string bundleName)
    {
        return loadedBundles.ContainsKey(bundleName);
    }

    public bool IsLoading(string objName)
    {
        return objects_being_loaded.Contains(objName);
    }

    /// <summary>
    /// Returns only what is already cached. It never loads, and it returns null with an error log
    /// when the bundle or object is absent.
    /// </summary>
    public GameObject GetAsset(string bundleName, string assetName)
    {
        if (!loadedBundles.ContainsKey(bundleName) || loadedBundles[bundleName] == null)
        {
            Debug.LogError(bundleName + " bundle has not been loaded. Can't unload it.");
            return null;
        }

        if (!loadedObjects.ContainsKey(bundleName) || !loadedObjects[bundleName].ContainsKey(assetName) || loadedObjects[bundleName][assetName] == null)
        {
            Debug.LogError(assetName + " has not been created from bundle " + bundleName + ". Can't unload it.");
            return null;
        }

        return loadedObjects[bundleName][assetName];
    }
}
