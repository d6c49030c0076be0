using Qingame;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using UnityEditor;
using Dalnoro.Attribute;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Util;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;
using Qingame.Utils;
using Dalnoro.App.Fight;
using Dalnoro.App.Role;
using Dalnoro.App.Property;
using Dalnoro.App.Guardian;
using Dalnoro.App.Property.Enums;
using Qingame.Json;
using Dalnoro.App.Tactics;
using Dalnoro.TipsSystem;
using Dalnoro.Util.Diamond;
using Dalnoro.App.Scenario;
using Qingame.Logs;
using HighlightingSystem;
using Dalnoro.Item;
using Dalnoro.Util.Base;
using Dalnoro.App.Prerequisite;
using Dalnoro.Input;
using Qingame.QAnim;
using Qingame.QAnim.Statuses;
using Dalnoro.App.Message;
using Dalnoro.App.User;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Dalnoro.Sproto.Protocol;
using Qingame.QAnim.Events;
using Dalnoro.Util.Fight;
using Qingame.QAnim.Actions;
using System.Reflection;
using Dalnoro.App.Mail.Enums;
using Dalnoro.App.Mail;
using Dalnoro.App.Monster;
using Dalnoro.App.Battle;
using Dalnoro.App.Effect;
using Dalnoro.App.Business;
using Dalnoro.App.Formation;
using Dalnoro.App.Tutorial;
using Dalnoro.App.Quest;
using Qingame_2018.x.Qingame.Sproto;
using LuaInterface;
using Dalnoro.App.Rank;
using Dalnoro.App.Friend;
using Dalnoro.App.Monster.Mapped;
using Dalnoro.App.Activity;
using Qingame.Utils.Assets;
using Dalnoro.App.Procedure;
using Qingame.Sproto;
using Dalnoro.TipsSystem.ChatEmoji;
using Dalnoro.Util.Plot;
using Dalnoro.Util.UIContainerView;
using Dalnoro.App.Cache.Derivative;
using Dalnoro.Util.Other;
using Dalnoro.App.ScreenEffect;
using DG.Tweening;
using UnityEngine.Rendering.PostProcessing;
using Qingame.Sproto.Protocol;
using Dalnoro.App.Collect;
using Dalnoro.App.Transfer;
using Dalnoro.Util.AntiCheat;
using Hotfix_LT.Script.TinyStatusMachine;
using Dalnoro.Module;
using Dalnoro.App.Gift;
using Dalnoro.App.HomeSage;
using Dalnoro.App.Pet.Toucher;
using Dalnoro.App.ApolloAPI;
using Qingame.Json.GulDan;
using Dalnoro.App.Town;
using Hotfix_LT.Script.HeadNotifyAct;
using AssetsLoad;
using Dalnoro.App.Chat;

namespace Dalnoro.Module
{
    /// <summary>
    /// Lists the rank rewards (prize type 6) for the current difficulty, one looping row per prize
    /// definition.
    /// </summary>
    public class OtherWorldRankAwardPanel : IGameHotFixPanelInterface
    {

        HotfixCurrencyLoopScrollView _sv;
        GameObject perfabItem;
        public override void Awake()
        {
            perfabItem = transform.GetComponent<PrefabMount>().GetGameObject("OtherWorldRankAwardItem");
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            var gridObj = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // The cell size is taken from the Grid in the prefab, so the loop view spaces rows the
            // same way the designed layout does.
            _sv.ConfigScrollView(perfabItem, ArrangeDirection.VERTICAL, gridObj.cellWidth, gridObj.cellHeight);
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            List<OtherWorldPrizeSubDefinition> pDefList = OtherWorldDefined.GetInstance().GetPrizeByTypeAndDifficulty(6, OtherWorldManager.difficultyId);
            List<HotfixCurrencyLoopBaseInfo> list = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < pDefList.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                // The key "def" must match the key that OtherWorldRankAwardItem.Init looks up.
                info.hotfixExtendedDict["def"] = pDefList[i];
                list.Add(info);
            }
            _sv.Init(list);
        }

        public override void OnClose(GameObject button = null)
        {
        }



        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }


    }
}
