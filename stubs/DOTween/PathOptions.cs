// Stand-in for DOTween's DG.Tweening.Plugins.Options namespace: the options of a path tween
// (DOPath/DOLocalPath), including the look-at set by SetLookAt.
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
        public PathType pathType;
        public PathMode mode;
        public bool isLocal;
        /// <summary>Look-ahead along the path (0..1 of its length); less than 0 means no look-at.</summary>
        public float lookAhead;
        public Vector3? forward;
        public Vector3? up;
    }
}
