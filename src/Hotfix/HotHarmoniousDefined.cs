/*
 * Replaces HarmoniousDefined.Initialize with an empty body, so its bytes are ignored.
 */
using wxb;
using Dalnoro.Defined;
using Dalnoro.Util;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(HarmoniousDefined))]
    [AutoInitAndRelease]
    internal class HotHarmoniousDefined
    {
        [ReplaceFunction]
        static void Initialize(HarmoniousDefined def, byte[] bytes)
        {
           
        }
    }
}
