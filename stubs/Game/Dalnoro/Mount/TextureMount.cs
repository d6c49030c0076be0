// Stand-in for the client's TextureMount: the textures a view keeps by name; a texture that is not here is a blank one.
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Mount
{
    public class TextureMount : MonoBehaviour
    {
        private readonly Dictionary<string, Texture2D> _textures = new Dictionary<string, Texture2D>();

        public Texture2D GetTexture(string key)
        {
            Texture2D texture;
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
