// Stand-in for TextMeshPro's TMPro.TMP_FontAsset: a blank placeholder font (art is not rebuilt).
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        public TMP_FontAsset()
        {
        }

        public TMP_FontAsset(string name)
        {
            this.name = name;
        }
    }
}
