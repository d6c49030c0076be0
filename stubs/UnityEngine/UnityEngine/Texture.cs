// Stand-in for UnityEngine.Texture: an image asset of a size (nothing is drawn).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }
}
