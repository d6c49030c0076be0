/*
 * Adds a memory-based cache limit to asset loading. After the original InitializeLoader runs, it
 * reads the device's system memory and maps it to one of six tiers. It then reinitializes the
 * private static _iconLoader with that tier's limit when the loader is a TextureLoader.
 */
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.App.Loader.AssetManager))]
    class HotAssetManager
    {
        private static wxb.Hotfix __Hotfix_InitializeLoader;

        [ReplaceFunction]
        static void InitializeLoader()
        {
            __Hotfix_InitializeLoader.Invoke(null);

            // Any exception from the reflection lookup or InitAssetBundle is swallowed, so
            // InitializeLoader still returns normally after the original has run.
            try
            {

                int physicalMemory = SystemInfo.systemMemorySize;
                int mMemoryLimit = 0;
                // GetAutoCache returns only 1 to 6, so some case always sets the limit. For
                // example, a 3500 MB device gets tier 4 and a limit of 250.
                switch (GetAutoCache(physicalMemory))
                {
                    case 1:
                        mMemoryLimit = 25;
                        break;
                    case 2:
                        mMemoryLimit = 150;
                        break;
                    case 3:
                        mMemoryLimit = 200;
                        break;
                    case 4:
                        mMemoryLimit = 250;
                        break;
                    case 5:
                        mMemoryLimit = 330;
                        break;
                    case 6:
                        mMemoryLimit = 400;
                        break;
                }

                var assetLoader = ClassPrivateTool.GetStaticNoPublicField(typeof(Dalnoro.App.Loader.AssetManager), "_iconLoader");
                if (assetLoader is Dalnoro.App.Loader.TextureLoader)
                {
                    Dalnoro.App.Loader.TextureLoader iconLoader = assetLoader as Dalnoro.App.Loader.TextureLoader;
                    if (iconLoader != null)
                    {

                        iconLoader.InitAssetBundle(mMemoryLimit, 3, true, false);

                    }

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps SystemInfo.systemMemorySize, in megabytes, to a tier using strict greater-than
        /// thresholds. Exactly 5000 gives tier 5, and 1500 or less, including 0, gives tier 1.
        /// </summary>
        static byte GetAutoCache(int sms)
        {
            if (sms > 5000)
                return 6;

            if (sms > 4000)
                return 5;

            if (sms > 3000)
                return 4;

            if (sms > 2500)
                return 3;

            if (sms > 1500)
                return 2;

            return 1;
        }
    }
}
