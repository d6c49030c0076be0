/*
 * Replaces RefreshUI, OnEnable and OnDisable of TeamArenaMainPlayer. OnEnable subscribes
 * OnArenaFinish to the team-arena handler and keeps the player in the static _player, OnDisable
 * clears both, and each arena finish then reruns RefreshUI on the stored player so the cost label
 * and the title and honor badges are drawn again.
 */
using System;
using UnityEngine;
using wxb;
using Dalnoro.App.Util;
using Dalnoro.App.Duplicate;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.User;

namespace Dalnoro.Hotfix
{
    /// <inheritdoc />
    /// <summary>
    ///     热补面板
    /// </summary>
    [ReplaceType(typeof(TeamArenaMainPlayer))]
    [AutoInitAndRelease]
    // ReSharper disable once UnusedMember.Global
    class HotTeamArenaMainPlayer
    {
        /// <summary>
        /// Only one player is held; a later OnEnable replaces it, and OnDisable sets it to null
        /// whichever player is being disabled.
        /// </summary>
        private static TeamArenaMainPlayer _player;
        private static wxb.Hotfix __Hotfix_RefreshUI;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        public static void RefreshUI(TeamArenaMainPlayer player)
        {
            __Hotfix_RefreshUI.Invoke(player);
            // The cost label is only changed for a team with a nonzero id; the title and honor
            // badges below are drawn in every case from HotfixUserManager's ids.
            if (player._teamInfo != null && player._teamInfo.id != 0)
            {
                UILabel _costText = player.GetPrivateField("_costText") as UILabel;

                // Example: a team whose lastTime is still DateTime.MinValue with two members shows
                // teamDefault; the same team with three members, a null playerList or a set
                // lastTime shows fightPhy.
                if (player._teamInfo.lastTime == DateTime.MinValue && player._teamInfo.playerList != null && player._teamInfo.playerList.Count < 3)
                    _costText.text = ProjectDefined.GetInstance().teamDefault.ToString();
                else
                    _costText.text = DuplicateManager.teamArenaHandler.fightPhy.ToString();
            }
            UIUtil.AddTitle(player.transform.Find("Container/TitleShowExtend"), HotfixUserManager.titleId, false, 2, 1);
            HotfixUIUtil.AddHonor(player.transform.Find("Container/HonorShowExtend"), HotfixUserManager.honorId, false, 2, 1);
        }

        [ReplaceFunction]
        public static void OnEnable(TeamArenaMainPlayer player)
        {
            __Hotfix_OnEnable.Invoke(player);
            DuplicateManager.teamArenaHandler.OnArenaFinish += OnArenaFinish;
            _player = player;
        }

        [ReplaceFunction]
        public static void OnDisable(TeamArenaMainPlayer player)
        {
            _player = null;
            DuplicateManager.teamArenaHandler.OnArenaFinish -= OnArenaFinish;
            __Hotfix_OnDisable.Invoke(player);
        }

        /// <summary>
        /// The bool argument is not used.
        /// </summary>
        private static void OnArenaFinish(bool obj)
        {
            if (_player != null)
            {
                _player.RefreshUI();
            }
        }
    }
}
