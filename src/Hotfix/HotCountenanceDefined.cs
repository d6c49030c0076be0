/*
 * Replaces CountenanceDefined.InitializeReplace with an empty body, so its bytes are ignored.
 */
using wxb;
using Dalnoro.Defined;
using Dalnoro.Util;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(CountenanceDefined))]
    [AutoInitAndRelease]
    class HotCountenanceDefined
    {
        [ReplaceFunction]
        static void InitializeReplace(CountenanceDefined def, byte[] bytes)
        {
        }
    }
}
