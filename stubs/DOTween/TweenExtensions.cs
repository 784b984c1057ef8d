// Stand-in for DOTween's DG.Tweening.TweenExtensions: control calls on a tween (Kill, Complete, Restart,
// IsPlaying). Like DOTween's, they accept a null or already killed tween and do nothing.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>
        /// Stops the tween for good; with complete, it is sent to its end first (OnComplete fires).
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.DoKill(complete);
            }
        }

        /// <summary>
        /// Sends the tween to its end and fires OnComplete (a Sequence's inner callbacks are skipped).
        /// Does nothing to tweens with infinite loops.
        /// </summary>
        public static void Complete(this Tween t)
        {
            if (t != null)
            {
                t.DoComplete();
            }
        }

        /// <summary>
        /// Goes back to the start (values return to their start) and plays again, delay included.
        /// </summary>
        public static void Restart(this Tween t)
        {
            if (t != null)
            {
                t.DoRestart();
            }
        }

        /// <summary>True while the tween is alive and playing (its delay counts as playing).</summary>
        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying && !t.isComplete;
        }
    }
}
