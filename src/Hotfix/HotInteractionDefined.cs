/*
 * Makes InteractionDefined's Initialize do nothing, so the bytes it receives are ignored.
 */
using Dalnoro.Defined;
using Dalnoro.App.Notify;
using Dalnoro.Enums;
using Dalnoro.App.User;

using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(InteractionDefined))]
    [AutoInitAndRelease]
    class HotInteractionDefined
    {
        [ReplaceFunction]
        static void Initialize(InteractionDefined def, byte[] bytes)
        {
        }
    }
}
