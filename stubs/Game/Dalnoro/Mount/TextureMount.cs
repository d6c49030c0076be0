// Stand-in for the client's TextureMount: the textures a view keeps by name; a texture that is not here is a blank one.
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Mount
{
    public class TextureMount : MonoBehaviour
    {
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Texture GetTexture(string key)
        {
            Texture texture;
            if (!_textures.TryGetValue(key, out texture) || texture == null)
            {
                texture = new Texture2D(1, 1);
                texture.name = key;
                _textures[key] = texture;
            }
            return texture;
        }
    }
}
