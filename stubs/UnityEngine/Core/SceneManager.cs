// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager and Scene. Scenes are not files here: loading
// scene "<name>" destroys every root object not marked DontDestroyOnLoad and then calls the public static Build()
// of the game's class "<name>Scene" (e.g. "Base" -> BaseScene.Build()). Asked for during a frame, the load
// happens at the end of that frame; otherwise at once.
// While Build() runs, Awake and OnEnable of the new components wait, as in a Unity scene load, until the scene
// stands with its references set; then they run in the order the components were added.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;
        internal int m_Handle;

        public string name
        {
            get { return m_Name; }
        }

    }

    public static class SceneManager
    {
        private static Scene s_Active;
        private static int s_NextHandle = 1;
        private static readonly List<string> s_Pending = new List<string>();

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        public static void LoadScene(string sceneName)
        {
            if (EngineLoop.InFrame)
            {
                s_Pending.Add(sceneName);
                return;
            }
            LoadNow(sceneName);
        }

        /// <summary>Called by EngineLoop after a frame: loads the scenes asked for during it.</summary>
        internal static void LoadPendingScenes()
        {
            while (s_Pending.Count > 0)
            {
                string name = s_Pending[0];
                s_Pending.RemoveAt(0);
                LoadNow(name);
            }
        }

        private static void LoadNow(string sceneName)
        {
            MethodInfo build = FindBuild(sceneName);
            if (build == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no class " + sceneName + "Scene with a public static Build().");
                return;
            }
            foreach (Transform root in Transform.s_Roots.ToArray())
            {
                GameObject go = root.m_GameObject;
                if (go != null && !go.m_DontDestroyOnLoad)
                {
                    Object.DestroyNow(go);
                }
            }
            Scene scene = new Scene();
            scene.m_Name = sceneName;
            scene.m_Handle = s_NextHandle++;
            s_Active = scene;
            GameObject.s_Deferred = new List<Component>();
            try
            {
                build.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Messages.ReportException(e, null);
            }
            GameObject.RunDeferred();
        }

        private static MethodInfo FindBuild(string sceneName)
        {
            string className = sceneName + "Scene";
            for (int attempt = 0; attempt < 2; attempt++)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(className, false);
                    if (type == null && !IsFrameworkAssembly(assembly))
                    {
                        foreach (Type t in SafeTypes(assembly))
                        {
                            if (t.Name == className)
                            {
                                type = t;
                                break;
                            }
                        }
                    }
                    MethodInfo build = type == null ? null : type.GetMethod("Build", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
                    if (build != null)
                    {
                        return build;
                    }
                }
                // The game's assembly may not be loaded yet when the host lives elsewhere.
                try
                {
                    Assembly.Load(new AssemblyName("Game"));
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }

        private static bool IsFrameworkAssembly(Assembly assembly)
        {
            string name = assembly.GetName().Name ?? string.Empty;
            return name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal)
                || name == "netstandard" || name == "mscorlib";
        }

        private static Type[] SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return Array.FindAll(e.Types, t => t != null);
            }
        }
    }
}
