// Stand-in for the client's TextureLoader: the icon loader, whose cache the hot-fix sizes by device memory.
using System;
using UnityEngine;

namespace Dalnoro.App.Loader
{
    public class TextureLoader : AssetLoader<Texture2D>
    {
        private int _memoryLimit;

        internal TextureLoader(Func<string, Texture2D> make) : base(make)
        {
        }

        public void InitAssetBundle(int memoryLimit, int unloadDelay, bool useCache, bool async)
        {
            _memoryLimit = memoryLimit;
        }
    }
}
