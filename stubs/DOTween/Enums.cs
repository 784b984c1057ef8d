// Stand-in for DOTween's DG.Tweening enums and callback delegates (Ease, LoopType, RotateMode,
// PathType, PathMode, LogBehaviour, TweenCallback): only the values the game uses.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// Easing curves. Flash is treated as Linear here.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        OutSine,
        OutExpo,
        InOutExpo,
        InBack,
        OutBack,
        InOutBounce,
        Flash
    }

    public enum LoopType
    {
        /// <summary>Each loop starts again from the start value.</summary>
        Restart,
        /// <summary>Odd loops play backwards.</summary>
        Yoyo,
        /// <summary>Each loop continues from where the previous ended.</summary>
        Incremental
    }

    public enum RotateMode
    {
        /// <summary>World euler angles, shortest way to the target (relative: adds the angles).</summary>
        Fast,
        /// <summary>Adds the angles to the local rotation, beyond 360 if asked.</summary>
        LocalAxisAdd
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Full3D
    }

    public enum LogBehaviour
    {
        ErrorsOnly
    }
}
