// Stand-in for the Unity engine (UnityEngine.Renderer, MeshRenderer, Material, Shader): what is drawn with what; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        // Shader code is not shipped: every name stands for a blank shader of that name.
        public static Shader Find(string name)
        {
            // Any other name gets a cached blank shader, so Find never returns null here, unlike
            // Unity, which returns null for a shader it cannot find.
            if (name == null) return null;
            lock (s_shaders)
            {
                Shader shader;
                if (!s_shaders.TryGetValue(name, out shader))
                {
                    shader = new Shader();
                    shader.name = name;
                    s_shaders[name] = shader;
                }
                return shader;
            }
        }
    }

    public class Material : Object
    {
        // Kept in a list (not a dictionary) so that Instantiate copies the values.
        private class Property
        {
            public string m_name;
            public bool m_hasColor;
            public Color m_color;
            public bool m_hasFloat;
            public float m_float;
            public Texture m_texture;
        }

        private List<Property> m_properties = new List<Property>();

        public Shader shader;

        // For blank placeholder materials (Resources.Load of art we lack).
        private Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (Property p in source.m_properties)
            {
                Property copy = Find(p.m_name, true);
                copy.m_hasColor = p.m_hasColor;
                copy.m_color = p.m_color;
                copy.m_hasFloat = p.m_hasFloat;
                copy.m_float = p.m_float;
                copy.m_texture = p.m_texture;
            }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            Property p = Find(name, true);
            p.m_hasColor = true;
            p.m_color = value;
        }

        public Color GetColor(string name)
        {
            Property p = Find(name, false);
            return p != null && p.m_hasColor ? p.m_color : Color.white;
        }

        public void SetFloat(string name, float value)
        {
            Property p = Find(name, true);
            p.m_hasFloat = true;
            p.m_float = value;
        }

        public float GetFloat(string name)
        {
            Property p = Find(name, false);
            return p != null && p.m_hasFloat ? p.m_float : 0f;
        }

        public void SetTexture(string name, Texture value)
        {
            Find(name, true).m_texture = value;
        }

        private Property Find(string name, bool create)
        {
            foreach (Property p in m_properties)
            {
                if (p.m_name == name) return p;
            }
            if (!create) return null;
            Property added = new Property();
            added.m_name = name;
            m_properties.Add(added);
            return added;
        }
    }

    public class Renderer : Component
    {
        private Material[] m_sharedMaterials = new Material[0];
        // Instance id of the renderer that made the instances; a copied renderer keeps its original's id, so it makes its own.
        private int m_instanceOwner;

        public bool enabled = true;
        public string sortingLayerName = "Default";

        public Material sharedMaterial
        {
            get { return m_sharedMaterials.Length > 0 ? m_sharedMaterials[0] : null; }
            set { sharedMaterials = new Material[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_sharedMaterials.Clone(); }
            set
            {
                m_sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0];
                m_instanceOwner = 0;
            }
        }

        // The first access gives this renderer its own copies of the shared materials (a default one when it has none).
        public Material material
        {
            get
            {
                if (m_sharedMaterials.Length == 0)
                {
                    m_sharedMaterials = new Material[] { new Material(Shader.Find("Standard")) };
                    m_instanceOwner = GetInstanceID();
                }
                if (m_instanceOwner != GetInstanceID())
                {
                    for (int i = 0; i < m_sharedMaterials.Length; i++)
                    {
                        if (m_sharedMaterials[i] == null) continue;
                        Material copy = new Material(m_sharedMaterials[i]);
                        copy.name = m_sharedMaterials[i].name + " (Instance)";
                        m_sharedMaterials[i] = copy;
                    }
                    m_instanceOwner = GetInstanceID();
                }
                return m_sharedMaterials[0];
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
