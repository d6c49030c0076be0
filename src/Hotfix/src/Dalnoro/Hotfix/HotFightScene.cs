using Qingame.Utils;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.AI;
using Dalnoro.App.Asset;
using Dalnoro.App.Asset.OffLine;
using Dalnoro.App.NETWORK;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Module.Fight;
using Dalnoro.Network;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.App.Loader;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.Network.Handler;
using Dalnoro.Enums;
using Dalnoro.App.ConstValue;
using static Dalnoro.App.Scene.FightScene;
using Dalnoro.BattleShow.Command;
using Dalnoro.App.Unit;
using Dalnoro.App.Mall;
using Dalnoro.Module.Player;
using Dalnoro.App.Player;
using Dalnoro.HttpCommon;
using Dalnoro.Tdgame;
using SpCommunicationGame;
using Dalnoro.Announcement;
using Dalnoro.Defined.PB;
using Qingame.IO;
using Dalnoro.Switch;
using Dalnoro.Module.Explore;
using Dalnoro.Channel;
using Dalnoro.Define;
using Dalnoro.App.Battle;
using Dalnoro.Log;
using WxbLuaInterface;
using Dalnoro.App.Battle.Team;
using Dalnoro.Entity;
using Dalnoro.Events;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Battle.BattleRecord;
using Dalnoro.Services;
using Module.SoundPlayer;
using Dalnoro.Module.Share;
using DG.Tweening;
using Dalnoro.App.Mail;
using Dalnoro.App.Memory;
using Dalnoro.App.AccountPlatform;
using Dalnoro.App.Audio;
using Dalnoro.BattleShow.Res;
using Dalnoro.App.Pet;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightScene))]
    class HotFightScene
    {
        private static wxb.Hotfix __Hotfix_ShowSettlementUI_HeroPath;

        /// <summary>
        /// Shows the adventure result panel only when a boss result is stored. Otherwise the player
        /// goes straight back to the main scene.
        /// </summary>
        [ReplaceFunction]
        private static void SettlementHandler_GuildDuplicateHunt(FightScene scene)
        {
            if (HotfixGuildManager.duplicateBossHandler.resultInfo != null)
            {
                UIManager.ShowModule(nameof(AdventureResultPanel), HotfixGuildManager.duplicateBossHandler.resultInfo);
            }
            else
            {
                SceneManager.GotoMain();
            }
        }

        /// <summary>
        /// Wins get a fresh result that carries only exDrops as its drops and is shown as a hero
        /// path result. Losses go to the original method.
        /// </summary>
        [ReplaceFunction]
        private static void ShowSettlementUI_HeroPath(FightScene scene, object obj)
        {
            var battleResultInfo = obj as BattleResultInfo;
            // A null obj, or one that is not a BattleResultInfo, throws here because the cast
            // result is used without a check.
            if (battleResultInfo.isWin)
            {
                BattleResultInfo resultInfo = new BattleResultInfo();
                resultInfo.isWin = battleResultInfo.isWin;
                resultInfo.drops.AddRange(battleResultInfo.exDrops);
                resultInfo.sceneType = DuplicateType.kHeroPathMode;
                UIManager.ShowModule(nameof(AdventureResultPanel), resultInfo);
            }
            else
            {
                __Hotfix_ShowSettlementUI_HeroPath.Invoke(scene, obj);
            }
        }
    }
}
