// Stand-in for Unity's UnityEngine.AssetBundle, AssetBundleRequest, AssetBundleCreateRequest, AsyncOperation and
// Resources. There are no bundle files: the game's scene code registers the objects it made under their asset
// names (AssetBundle.Register), and every bundle "loaded" from a path finds its assets there, as does Resources.Load.
// Asynchronous requests are complete when returned.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }

        public float progress { get { return 1f; } }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            assetBundle = bundle;
        }

        public AssetBundle assetBundle { get; private set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
        }

        public Object asset { get; private set; }

        public Object[] allAssets { get { return asset == null ? new Object[0] : new[] { asset }; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset)
        {
            this.asset = asset;
        }

        public Object asset { get; private set; }
    }

    public class AssetBundle : Object
    {
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private bool m_Unloaded;

        private AssetBundle(string name)
        {
            this.name = name;
        }

        /// <summary>Makes asset findable by assetName (and by the file name part of a path) for every bundle.</summary>
        public static void Register(string assetName, Object asset)
        {
            if (string.IsNullOrEmpty(assetName))
            {
                throw new ArgumentException("An asset needs a name.", "assetName");
            }
            registered[assetName] = asset;
        }

        /// <summary>The registered asset of that name (a path matches by its last part, without extension).</summary>
        internal static Object Find(string assetName, Type type)
        {
            if (string.IsNullOrEmpty(assetName))
            {
                return null;
            }
            Object asset;
            if (!registered.TryGetValue(assetName, out asset))
            {
                string shortName = Path.GetFileNameWithoutExtension(assetName.Replace('\\', '/'));
                if (!registered.TryGetValue(shortName, out asset))
                {
                    return null;
                }
            }
            if (asset == null || (type != null && !type.IsInstanceOfType(asset)))
            {
                return null;
            }
            return asset;
        }

        /// <summary>A bundle named after the file; its assets are the registered ones.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            return new AssetBundle(Path.GetFileName(path.Replace('\\', '/')));
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest(LoadFromFile(path));
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public Object LoadAsset(string name, Type type)
        {
            return m_Unloaded ? null : Find(name, type);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return new AssetBundleRequest(LoadAsset(name));
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            return new AssetBundleRequest(LoadAsset<T>(name));
        }

        /// <summary>Unloads the bundle; the registered objects themselves stay (they belong to the scene code).</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            m_Unloaded = true;
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return AssetBundle.Find(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return AssetBundle.Find(path, systemTypeInstance);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)AssetBundle.Find(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest(Load(path));
        }

        /// <summary>Nothing is held that could be freed.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
