// Stand-in for the Unity engine's rendering classes (UnityEngine): Renderer, MeshRenderer, LineRenderer,
// Material, Shader, Texture and Texture2D. They keep their state; nothing is drawn, textures are blank.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        internal bool m_Enabled = true;
        internal Material m_SharedMaterial;
        [System.NonSerialized] internal bool m_OwnMaterial; // material has been asked for: this renderer has its own copy

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; m_OwnMaterial = false; }
        }

        /// <summary>This renderer's own material: a copy of the shared one made on first use (as Unity does).</summary>
        public Material material
        {
            get
            {
                if (!m_OwnMaterial && m_SharedMaterial != null)
                {
                    m_SharedMaterial = new Material(m_SharedMaterial);
                    m_OwnMaterial = true;
                }
                return m_SharedMaterial;
            }
            set { m_SharedMaterial = value; m_OwnMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        internal List<Vector3> m_Positions = new List<Vector3>();

        public void SetVertexCount(int count)
        {
            while (m_Positions.Count < count) m_Positions.Add(Vector3.zero);
            if (m_Positions.Count > count) m_Positions.RemoveRange(count, m_Positions.Count - count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
            renderQueue = source.renderQueue;
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }

        public void SetColor(string propertyName, Color color)
        {
            m_Colors[propertyName] = color;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_Textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            m_Textures[propertyName] = texture;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            m_Offsets[propertyName] = offset;
        }
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>A blank (transparent) image of the texture's size, as PNG file bytes.</summary>
        public byte[] EncodeToPNG()
        {
            return Png.Blank(m_Width, m_Height);
        }
    }
}
