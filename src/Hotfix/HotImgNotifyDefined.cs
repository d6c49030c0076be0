/*
 * Makes ImgNotifyDefined's Initialize and InitializeToolBar do nothing, so the bytes passed to
 * either are ignored.
 */
using Dalnoro.App.Notify;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.User;

using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{	
	[ReplaceType(typeof(ImgNotifyDefined))]
    [AutoInitAndRelease]
    class HotImgNotifyDefined
    {
        [ReplaceFunction]
        static void Initialize(ImgNotifyDefined def, byte[] bytes)
        {
            
        }

        [ReplaceFunction]
        static void InitializeToolBar(ImgNotifyDefined def, byte[] bytes)
        {
           
        }
    }
}
