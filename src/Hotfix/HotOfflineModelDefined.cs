/*
 * Makes OfflineModelDefined's Init do nothing; its bytes are ignored.
 */
using Dalnoro.Defined;
using UnityEngine;
using wxb;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{	
	[ReplaceType(typeof(OfflineModelDefined))]
    [AutoInitAndRelease]
    class HotOfflineModelDefined
    {
        [ReplaceFunction]
        static void Init(OfflineModelDefined def, byte[] bytes)
        {
        }
    }
}
