// Stand-in for the Unity engine's Material, MaterialPropertyBlock and Shader (working property stores; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        [NonSerialized] static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        [NonSerialized] static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }

        /// <summary>
        /// In this stub any name gives a shader, created on first ask and reused after. Unity
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    // Float and colour properties by shader property id.
    [Serializable]
    internal sealed class PropertyStore
    {
        public Dictionary<int, float> floats = new Dictionary<int, float>();
        public Dictionary<int, Color> colors = new Dictionary<int, Color>();

        public PropertyStore Copy()
        {
            return new PropertyStore
            {
                floats = new Dictionary<int, float>(floats),
                colors = new Dictionary<int, Color>(colors)
            };
        }
    }

    public class Material : Object
    {
        [SerializeField] Shader m_Shader;
        [SerializeField] PropertyStore m_Props = new PropertyStore();
        public int renderQueue = -1;

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = shader != null ? shader.name : "Material";
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_Props = source.m_Props.Copy();
            renderQueue = source.renderQueue;
            name = source.name;
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        /// <summary>
        /// True only for properties already set on this material. Unity asks the shader instead, so
        /// there a declared but unset property counts and an undeclared but set one does not.
        /// </summary>
        public bool HasProperty(int id) { return m_Props.floats.ContainsKey(id) || m_Props.colors.ContainsKey(id); }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int id) { return m_Props.floats.TryGetValue(id, out float v) ? v : 0f; }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int id, float value) { m_Props.floats[id] = value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int id) { return m_Props.colors.TryGetValue(id, out Color c) ? c : Color.white; }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int id, Color value) { m_Props.colors[id] = value; }
    }

    public sealed class MaterialPropertyBlock
    {
        internal PropertyStore m_Props = new PropertyStore();

        public void Clear() { m_Props = new PropertyStore(); }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int id) { return m_Props.floats.TryGetValue(id, out float v) ? v : 0f; }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int id, float value) { m_Props.floats[id] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int id) { return m_Props.colors.TryGetValue(id, out Color c) ? c : Color.clear; }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int id, Color value) { m_Props.colors[id] = value; }
    }
}
