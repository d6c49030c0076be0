// Stand-in for UnityEngine.Texture2D: a 2D image whose pixels are kept.
// Left empty: Apply (drawing: it uploads the pixels, which stay readable here).
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private readonly Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                m_Pixels[y * width + x] = color;
            }
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length)
            {
                throw new UnityException("Texture2D.SetPixels: size of data to be filled was larger than the size of data available in the source array.");
            }
            colors.CopyTo(m_Pixels, 0);
        }

        public void Apply()
        {
        }
    }
}
