using DameLingClient;
using wxb;
using Dalnoro.App.Calendar;
using Dalnoro.App.Repast;
using Dalnoro.App.Repast.Table;
using Dalnoro.App.Resource;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Code;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.Res;
using Dalnoro.Task.TaskInfo;
using Dalnoro.Task.TaskPage;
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
