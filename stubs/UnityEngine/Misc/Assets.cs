// Stand-in for Unity's art asset types (UnityEngine.Texture, Texture2D, Sprite, Material, Font, TextAsset,
// AudioClip): blank placeholder objects with a name and the few values the code reads. Nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Only the size is kept in this stub; no pixel data is made, unlike Unity, where this
        /// constructor allocates a texture of that size.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Sprite()
        {
        }

        public Sprite(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Texture and rect can be set in this stub; in Unity both are read-only and fixed when the
        /// sprite is made.
        /// </summary>
        public Texture2D texture { get; set; }

        public Rect rect { get; set; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        /// <summary>The renderer this material was copied for by Renderer.material, if any.</summary>
        internal Renderer m_InstanceOwner;

        public Material()
        {
            color = Color.white;
        }

        public Material(string name)
            : this()
        {
            this.name = name;
        }

        /// <summary>A copy of source (its name, colour and values).</summary>
        public Material(Material source)
            : this()
        {
            if (source != null)
            {
                name = source.name;
                color = source.color;
                mainTexture = source.mainTexture;
                foreach (KeyValuePair<string, float> p in source.floats)
                {
                    floats[p.Key] = p.Value;
                }
                foreach (KeyValuePair<string, Color> p in source.colors)
                {
                    colors[p.Key] = p.Value;
                }
            }
        }

        /// <summary>The main colour ("_Color").</summary>
        public Color color { get; set; }

        public Texture mainTexture { get; set; }

        public void SetFloat(string propertyName, float value)
        {
            floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            float value;
            return floats.TryGetValue(propertyName, out value) ? value : 0f;
        }

        public void SetColor(string propertyName, Color value)
        {
            if (propertyName == "_Color")
            {
                color = value;
                return;
            }
            colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            if (propertyName == "_Color")
            {
                return color;
            }
            Color value;
            return colors.TryGetValue(propertyName, out value) ? value : Color.clear;
        }
    }

    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset()
            : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            m_Text = text ?? string.Empty;
        }

        public string text { get { return m_Text; } }

        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(m_Text); } }
    }

    public class AudioClip : Object
    {
        public AudioClip()
        {
        }

        /// <summary>
        /// Length is simply stored in this stub; in Unity an AudioClip's length is read-only and
        /// comes from its sound data.
        /// </summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        /// <summary>Length in seconds (0 for a placeholder unless given).</summary>
        public float length { get; set; }
    }
}
