// Stand-in for Unity's UnityEngine.LayerMask: a bit mask of layers, and the layer-name table.
// Unity's built-in layer names are known; any other name is given the next free user layer (8..31) the first
// time it is asked for, so the scene code and the game agree on it (Unity reads these from the project settings).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;

        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };
        private static int nextUserLayer = 8;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m = new LayerMask();
            m.m_Mask = intVal;
            return m;
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (layers)
            {
                int layer;
                if (layers.TryGetValue(layerName, out layer))
                {
                    return layer;
                }
                if (nextUserLayer > 31)
                {
                    return -1;
                }
                layers[layerName] = nextUserLayer;
                return nextUserLayer++;
            }
        }

        public static string LayerToName(int layer)
        {
            lock (layers)
            {
                foreach (KeyValuePair<string, int> pair in layers)
                {
                    if (pair.Value == layer)
                    {
                        return pair.Key;
                    }
                }
            }
            return string.Empty;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
