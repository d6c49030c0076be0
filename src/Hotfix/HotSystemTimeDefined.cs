/*
 * Makes SystemTimeDefined's Initialize ignore its xml string.
 */
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{	
	[ReplaceType(typeof(SystemTimeDefined))]
    [AutoInitAndRelease]
    class HotSystemTimeDefined
    {
        [ReplaceFunction]
        static void Initialize(SystemTimeDefined def, string xml)
        {
        }
    }
}
