// Stand-in for Unity's UnityEngine.Renderer and SpriteRenderer: they keep what they would draw (sprite, colour,
// materials, sorting, flip, enabled) and draw nothing. As in Unity, reading `material` gives this renderer its
// own copy of the shared material.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// Unity's isVisible is true only while some camera sees the renderer; this stub only
        /// checks the enabled flag and whether the object is active, so it is true off screen too.
        /// </summary>
        public bool isVisible
        {
            get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value ?? "Default"; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials != null && m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials == null || m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                else
                {
                    m_Materials = (Material[])m_Materials.Clone();
                }
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return m_Materials == null ? new Material[0] : (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>This renderer's own material (a copy of the shared one, made on first use).</summary>
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared != null && ReferenceEquals(shared.m_InstanceOwner, this))
                {
                    return shared;
                }
                Material instance = shared == null ? new Material("Default-Material") : new Material(shared);
                if (shared != null)
                {
                    instance.name = shared.name + " (Instance)";
                }
                instance.m_InstanceOwner = this;
                sharedMaterial = instance;
                return instance;
            }
            set
            {
                sharedMaterial = value;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_FlipX;
        [SerializeField] private bool m_FlipY;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public bool flipX
        {
            get { return m_FlipX; }
            set { m_FlipX = value; }
        }

        public bool flipY
        {
            get { return m_FlipY; }
            set { m_FlipY = value; }
        }
    }
}
