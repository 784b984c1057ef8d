/*
 * Generic accessor that lazily finds or creates the single component of type T, under a lock. A
 * component already in the scene is reused; otherwise a new GameObject carrying T is made and kept
 * across scene loads.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    private static object _lock = new object();
    private static T _instance;

    public static T Instance {

        get {
            lock (_lock) {
                // For a Unity object, == null is also true for a destroyed instance, so a
                // destroyed instance is looked up again.
                if (_instance == null) {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // When more than one T exists, the first found is returned and nothing is
                    // created.
                    if (FindObjectsOfType(typeof (T)).Length > 1) {
                        return _instance;
                    }

                    if (_instance == null) {
                        var singleton = new GameObject();
                        // This branch runs only when no T is found in the scene.
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof (T);

                        DontDestroyOnLoad(singleton);
                    }
                }

                return _instance;
            }
        }
    }
}
