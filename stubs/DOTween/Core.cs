// Stand-in for DOTween's DG.Tweening.Core namespace: the getter/setter delegates of DOTween.To and the
// hidden DOTweenComponent whose Update advances every tween by engine time.
using UnityEngine;
using DG.Tweening;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Lives on a DontDestroyOnLoad GameObject made on first use; each frame it advances all
    /// tweens by Time.deltaTime (Time.unscaledDeltaTime for tweens that ignore the time scale).
    /// </summary>
    public class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent instance;

        internal static void Ensure()
        {
            if (instance != null)
            {
                return;
            }
            var go = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(go);
            instance = go.AddComponent<DOTweenComponent>();
        }

        private void Update()
        {
            TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
