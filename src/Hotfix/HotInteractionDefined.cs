using Dalnoro.Defined;
using Dalnoro.App.Notify;
using Dalnoro.Enums;
using Dalnoro.App.Lang;
using Dalnoro.App.User;
using Dalnoro.Logic;
using Dalnoro.Exception;

using UnityEngine;
using wxb;
using Dalnoro.Helper;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Replaces InteractionDefined loading with a body that does nothing, so the bytes are never
    /// parsed.
    /// </summary>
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
