/*
 * Replaces ChatCountenanceItem.Init so that each call moves the item 2 units down on its local Y
 * axis, then runs the replaced Init with size doubled, turning 24 into 48.
 */
using Dalnoro;
using Dalnoro.App.UI;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using Dalnoro.App;
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ChatCountenanceItem))]
    class HotChatCountenanceItem
    {
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        static void Init(ChatCountenanceItem item,uint id, int size)
        {
            item.transform.SetLocalPositionY(item.transform.localPosition.y - 2f);
            __Hotfix_Init.Invoke(item, id, size * 2);
        }
    }
}
