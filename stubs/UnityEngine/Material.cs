// Stand-in for Unity's Material and Shader: materials keep their named colours, floats, textures
// and texture offsets; shaders are names, and the global shader values are kept in
// dictionaries. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Shader m_Shader;
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        // A new material has a white _Color and an empty _MainTex, as Unity's common shaders do.
        public Material(Shader shader)
        {
            m_Shader = shader;
            name = "";
            m_Colors["_Color"] = Color.white;
            m_Textures["_MainTex"] = null;
        }

        // A copy of every value of the source material, under the same name.
        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
        }

        // Object.Instantiate of a material: a copy with its own values.
        internal override Object CloneAsset()
        {
            Material copy = (Material)base.CloneAsset();
            copy.m_Colors = new Dictionary<string, Color>(m_Colors);
            copy.m_Floats = new Dictionary<string, float>(m_Floats);
            copy.m_Textures = new Dictionary<string, Texture>(m_Textures);
            copy.m_Offsets = new Dictionary<string, Vector2>(m_Offsets);
            return copy;
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        // True for _Color and _MainTex and for every property set since.
        public bool HasProperty(string propertyName)
        {
            return m_Colors.ContainsKey(propertyName) || m_Floats.ContainsKey(propertyName)
                || m_Textures.ContainsKey(propertyName);
        }

        // A colour never set reads as clear (all zero), as Unity answers for a missing property.
        public Color GetColor(string propertyName)
        {
            Color value;
            return m_Colors.TryGetValue(propertyName, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string propertyName, Color color)
        {
            m_Colors[propertyName] = color;
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture value;
            return m_Textures.TryGetValue(propertyName, out value) ? value : null;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            m_Textures[propertyName] = texture;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 value;
            return m_Offsets.TryGetValue(propertyName, out value) ? value : new Vector2(0f, 0f);
        }

        // Setting an offset or scale makes the texture property exist (empty) if it did not.
        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            m_Offsets[propertyName] = offset;
            if (!m_Textures.ContainsKey(propertyName))
            {
                m_Textures[propertyName] = null;
            }
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, Color> s_GlobalColors = new Dictionary<string, Color>();
        private static readonly Dictionary<string, float> s_GlobalFloats = new Dictionary<string, float>();

        private Shader(string shaderName)
        {
            name = shaderName;
        }

        // Every name is a shader here; the same name answers the same Shader.
        public static Shader Find(string name)
        {
            Shader shader;
            if (!s_Found.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader(name);
                s_Found[name] = shader;
            }
            return shader;
        }

        public static void SetGlobalColor(string propertyName, Color color)
        {
            s_GlobalColors[propertyName] = color;
        }

        public static void SetGlobalFloat(string propertyName, float value)
        {
            s_GlobalFloats[propertyName] = value;
        }
    }
}
