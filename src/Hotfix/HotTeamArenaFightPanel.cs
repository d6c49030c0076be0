using DameLingClient;
using QL_Map_Data;
using UnityEngine;
using LitJson;
using wxb;
using Dalnoro.Code;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Mount;
using Force.DeepCloner;
using Dalnoro.App.Equip;
using Dalnoro.App.Equip.Table;
using Dalnoro.App.Resource;
using Dalnoro.App.Skill;
using Dalnoro.Defined.Enums;
using Dalnoro.Enums;
using Dalnoro.App.Duplicate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Res;
using Dalnoro.App.Util;
using Dalnoro.App.Image;
using Dalnoro.App.Task;
using Dalnoro.App.Role;
using Dalnoro.App.Spectrum;
using Dalnoro.App.Spectrum.Table;
using Dalnoro.Task.TaskRecord;
using Dalnoro.Task.TaskType;
using Dalnoro.App.Notice;
using Dalnoro.App.Credit;
using Dalnoro.App.Pet;
using Dalnoro.App.Pet.Table;
using Dalnoro.App.Dynamics;

namespace Dalnoro.Hotfix
{
    /// <inheritdoc />
    /// <summary>
    ///     热补面板
    /// </summary>
    [ReplaceType(typeof(TeamArenaFightPanel))]
    [AutoInitAndRelease]
    // ReSharper disable once UnusedMember.Global
    class HotTeamArenaFightPanel
    {
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        public static void Init(TeamArenaFightPanel panel, object obj, bool isResume)
        {
            // The original Init runs first so the panel's own setup is done before the title row
            // under TitleShowExtend is added.
            __Hotfix_Init.Invoke(panel, obj, isResume);

            HotfixUIUtil.SetFightSettingTitle(panel.transform.Find("TitleShowExtend"), 22, 2);
        }
    }
}
