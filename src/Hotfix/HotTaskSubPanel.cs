using wxb;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    /// <inheritdoc />
    /// <summary>
    ///     热补面板
    /// </summary>
    [ReplaceType(typeof(TaskSubPanel))]
    [AutoInitAndRelease]
    // ReSharper disable once UnusedMember.Global
    class HotTaskSubPanel
    {
    }
}
