/*
 * Registers a JumpUtil replacement with automatic init and release, but declares no members.
 */
using Dalnoro.App.Utils;
using Dalnoro.App.Duplicate;
using Dalnoro.App.User;
using Dalnoro.App.TimeDate;
using Dalnoro.Utils;
using wxb;
using Dalnoro.App.UI;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.App.Utils.JumpUtil))]
    class HotJumpUtil
    {
    }
}
