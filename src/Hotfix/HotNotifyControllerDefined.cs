/*
 * Makes NotifyControllerDefined's Initialize an empty method, so the bytes it receives are
 * ignored.
 */
using Dalnoro.App.Notify;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.User;

using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(NotifyControllerDefined))]
    [AutoInitAndRelease]
    class HotNotifyControllerDefined
    {
        [ReplaceFunction]
        static void Initialize(NotifyControllerDefined def, byte[] bytes)
        {
        }
    }
}
