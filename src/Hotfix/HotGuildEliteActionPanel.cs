/*
 * Replaces GuildEliteActionPanel's OnEnable, OnDisable and OnSelectChanging so the ranking button
 * and tab 1 work only on weekdays that have an elite action definition. OnEnable stores the panel
 * in the static Panel field and attaches OnClickRankBtn to EnlinePanel/RankingBtn. OnDisable
 * detaches the handler and clears the field.
 */
#region

using System;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Fight;
using Dalnoro.App.Guild;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

#endregion

namespace Dalnoro.Hotfix
{
[AutoInitAndRelease]
    [ReplaceType(typeof(GuildEliteActionPanel))]
    internal class HotGuildEliteActionPanel
    {
        /// <summary>
        /// OnClickRankBtn reads this, so the button handler relies on OnEnable having run and
        /// OnDisable not yet having cleared it.
        /// </summary>
        private static GuildEliteActionPanel Panel;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;


        [ReplaceFunction]
        protected static void OnEnable(GuildEliteActionPanel panel)
        {
            Panel = panel;
            __Hotfix_OnEnable.Invoke(panel);
            var rank = panel.transform.Find("EnlinePanel/RankingBtn");
            if (rank != null)
            {
                UIEventListener.Get(rank.gameObject).onClick += OnClickRankBtn;
            }
        }


        [ReplaceFunction]
        protected static void OnDisable(GuildEliteActionPanel panel)
        {
            __Hotfix_OnDisable.Invoke(panel);
            var rank = panel.transform.Find("EnlinePanel/RankingBtn");
            if (rank != null)
            {
                UIEventListener.Get(rank.gameObject).onClick -= OnClickRankBtn;
            }

            Panel = null;
        }

        /// <summary>
        /// With no definition for today's weekday, it shows a one-second tip. Otherwise it
        /// activates and initializes the panel's private _svGroup.
        /// </summary>
        public static void OnClickRankBtn(GameObject gameObject)
        {
            var now = TimeManager.GetServerLocalDateTime();
            var data = GuildEliteActionDefined.GetInstance().GetDef(now.DayOfWeek);
            if (data == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未在行动期"), 1f);
                return;
            }

            var svGroup = Panel.GetPrivateField("_svGroup") as GuildSvTargetGroup;
            svGroup.gameObject.SetActive(true);
            svGroup.Init();
        }

        /// <summary>
        /// Returning false blocks switching to tab 1 on days with no definition; every other index
        /// is always allowed.
        /// </summary>
        [ReplaceFunction]
        private static bool OnSelectChanging(GuildEliteActionPanel panel, int index)
        {
            if (index == 1)
            {
                var now = TimeManager.GetServerLocalDateTime();
                var data = GuildEliteActionDefined.GetInstance().GetDef(now.DayOfWeek);

                if (data == null)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("未在行动期"), 1f);
                    return false;
                }
            }

            return true;
        }
    }
}
