// Stand-in for UnityEngine.Material: a shader and the property values set on it (draws nothing).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Records property values keyed by Shader.PropertyToID; copying a material takes its shader,
    /// name and those values.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

        internal Material()
        {
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<int, object> p in source.m_Values)
            {
                m_Values[p.Key] = p.Value;
            }
        }

        public Shader shader { get; set; }

        public void SetFloat(string name, float value)
        {
            m_Values[Shader.PropertyToID(name)] = value;
        }

        public void SetVector(int nameID, Vector4 value)
        {
            m_Values[nameID] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            SetVector(Shader.PropertyToID(name), value);
        }

        public void SetTexture(string name, Texture value)
        {
            m_Values[Shader.PropertyToID(name)] = value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            m_Values[Shader.PropertyToID(name + "_ST.offset")] = value;
        }
    }
}
