// Stand-in for the Unity engine's Renderer, SpriteRenderer and SpriteDrawMode (plain: material, sorting and bounds state; nothing is drawn).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        [SerializeField] int m_SortingLayerID;
        [SerializeField] int m_SortingOrder;
        [NonSerialized] bool m_Instanced;
        [NonSerialized] MaterialPropertyBlock m_Block;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // Reading material gives this renderer its own copy of the shared material, like Unity.
        public Material material
        {
            get
            {
                if (!m_Instanced && m_Material != null)
                {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    m_Instanced = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_Instanced = value != null;
            }
        }

        public Material sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                m_Instanced = false;
            }
        }

        /// <summary>
        /// Only one material is kept: reading gives an array of at most one element, and setting
        /// keeps only value[0] and drops the rest, whereas Unity keeps a material array of any
        /// length.
        /// </summary>
        public Material[] materials { get { return m_Material == null ? new Material[0] : new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }

        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public string sortingLayerName { get { return SortingLayer.IDToName(m_SortingLayerID); } set { m_SortingLayerID = SortingLayer.NameToID(value); } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_Block = properties == null ? null : new MaterialPropertyBlock { m_Props = properties.m_Props.Copy() };
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.m_Props = m_Block == null ? new PropertyStore() : m_Block.m_Props.Copy();
        }

        // World bounds: the local bounds' corners through the transform.
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Transform t = transform;
                if (t == null) return local;
                Vector3 mn = local.min, mx = local.max;
                Bounds b = new Bounds(t.TransformPoint(mn), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
                }
                return b;
            }
        }

        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }
    }

    public enum SpriteDrawMode
    {
        Simple = 0,
        Sliced = 1,
        Tiled = 2
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public bool flipX;
        public bool flipY;
        public SpriteDrawMode drawMode;
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        public Vector2 size
        {
            get { return drawMode == SpriteDrawMode.Simple && m_Sprite != null ? (Vector2)m_Sprite.bounds.size : m_Size; }
            set { m_Size = value; }
        }

        internal override Bounds LocalBounds
        {
            get
            {
                if (m_Sprite == null) return new Bounds(Vector3.zero, Vector3.zero);
                Bounds b = m_Sprite.bounds;
                if (drawMode != SpriteDrawMode.Simple) b.size = new Vector3(m_Size.x, m_Size.y, 0f);
                Vector3 c = b.center;
                if (flipX) c.x = -c.x;
                if (flipY) c.y = -c.y;
                b.center = c;
                return b;
            }
        }
    }

    /// <summary>
    /// MeshRenderer keeps the zero-size base local bounds, so its bounds are a point at the
    /// transform's position, whereas Unity sizes them from the mesh on the object's MeshFilter.
    /// </summary>
    public sealed class MeshRenderer : Renderer
    {
    }
}
