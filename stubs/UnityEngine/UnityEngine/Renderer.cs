// Stand-in for UnityEngine.Renderer: draws nothing; keeps its sorting order and its own material.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;

        public int sortingOrder { get; set; }

        // As in the engine, each renderer's material is its own instance, made on first use.
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material();
                    m_Material.name = name + " (Instance)";
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        public Material[] materials
        {
            get { return new Material[] { material }; }
        }
    }
}
