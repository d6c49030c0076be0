/*
 * Shows a five-slot style formation list in one of three modes: editing the player's own defence
 * order, preparing an attack, or viewing an opponent. Init reads the mode, and for an attack or
 * enemy view it also reads the opponent team, from the open argument. It then sets which buttons
 * show and fills the slot items. The slot items raise up and down events with an index, the
 * handler moves the member, and the list is rebuilt. In defence mode a snapshot of the order is
 * taken on open, and on disable a leader whose order changed sends it to the server. In attack
 * mode the fight button opens the fight settings, whose callback starts the fight against the
 * stored opponent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.FriendTeam;
using Dalnoro.Mount;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class NewTeamArenaFormationPanel : Hotfix.IGameHotFixPanelInterface
    {
        /// <summary>
        /// The mode values are passed in by other panels, either as a bare int or as the first
        /// element of an object array.
        /// </summary>
        public const int SelfDefend = 1;
        public const int SelfAttack = 2;
        public const int Enemy = 3;

        int Type;

        NewTeamArenaTeamInfo EnemyTeamInfo; //自己防守阵容的时候，传空

        /// <summary>
        /// The handler is captured once, when the panel object is built, and is not looked up
        /// again.
        /// </summary>
        NewTeamArenaHandler handler = HotfixArenaManager.newTeamArenaHandler;

        ToggleButton sortBtn;
        GameObject fightBtn;

        UIScrollView sv;

        /// <summary>
        /// Each slot item is created in Awake from the grid's children, so the number of slots is
        /// fixed by the prefab.
        /// </summary>
        List<NewTeamArenaFormationItem> list = new List<NewTeamArenaFormationItem>();

        /// <summary>
        /// Holds a copy of the defence order taken on open; it is filled only in defence mode and
        /// stays null otherwise.
        /// </summary>
        List<NewTeamArenaOrderInfo> DefPosDic;

        public override void Awake()
        {
            sortBtn = transform.Find("SortBtn").GetComponent<ToggleButton>();
            fightBtn = transform.Find("FightBtn").gameObject;
            sv = transform.Find("SV").GetComponent<UIScrollView>();
            Transform grid = transform.Find("SV/Grid");

            for (int i = 0; i < grid.childCount; i++)
            {
                // Each grid child gets a hotfix item wrapper, and its slot panel is kept in child
                // order.
                list.Add(grid.GetChild(i).AddComponent<HotfixItem>().InitWithHotfixName(typeof(NewTeamArenaFormationItem).Name).panel as NewTeamArenaFormationItem);
            }
            maskClickClose = false;
		}

        public override void Init(object obj = null, bool isResume = false)
        {
            // Resetting all mode state first stops values from an earlier opening leaking into
            // this one.
            DefPosDic = null;

            Type = 0;
            EnemyTeamInfo = null;
            // A bare int carries only the mode (used for own defence); an array of exactly two
            // elements carries the mode and the opponent team. Any other argument leaves Type at
            // 0, which shows no buttons and fills no slots.
            if (obj is int)
            {
                int type = (int)obj;
                Type = type;
            }
            else
            {
                object[] objs = obj as object[];
                if (objs != null && objs.Length == 2)
                {
                    Type = (int)objs[0];
                    EnemyTeamInfo = objs[1] as NewTeamArenaTeamInfo;
                }
            }

            if (Type == SelfDefend)
            {
                // A new list is used so the snapshot keeps the order as it was on open, even if
                // the handler's list changes as members are moved.
                DefPosDic = new List<NewTeamArenaOrderInfo>();
                DefPosDic.AddRange(handler.GetDefPos());
            }
            RefreshInfo();
            RefreshSV();
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnEnable()
        {
            HotfixEventUtil.AddEventListener("NewTeamArenaUpPos", NewTeamArenaUpPos);
            HotfixEventUtil.AddEventListener("NewTeamArenaDownPos", NewTeamArenaDownPos);
            UIEventListener.Get(fightBtn).onClick += OnClickFightBtn;
        }


        public override void OnDisable()
        {
            HotfixEventUtil.RemoveEventListener("NewTeamArenaUpPos", NewTeamArenaUpPos);
            HotfixEventUtil.RemoveEventListener("NewTeamArenaDownPos", NewTeamArenaDownPos);
            UIEventListener.Get(fightBtn).onClick -= OnClickFightBtn;

            // The order is sent only on disable, and only in defence mode, only by the team
            // leader, and only if any slot's user changed since open.
            if (Type == SelfDefend && FriendTeamManager.IsLeader(UserManager.roleId) && IsChange())
            {
                handler.ReqDefPos();
            }
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        void RefreshInfo()
        {
            // The sort button is hidden in every mode; the fight button is shown only when
            // preparing an attack.
            switch (Type)
            {
                case SelfDefend:
                    {
                        bool isLeader = FriendTeamManager.IsLeader(UserManager.roleId);
                        sortBtn.gameObject.SetActive(false);
                        fightBtn.gameObject.SetActive(false);
                        break;
                    }
                case SelfAttack:
                    sortBtn.gameObject.SetActive(false);
                    fightBtn.gameObject.SetActive(true);
                    break;
                case Enemy:
                    sortBtn.gameObject.SetActive(false);
                    fightBtn.gameObject.SetActive(false);
                    break;
                default:
                    sortBtn.gameObject.SetActive(false);
                    fightBtn.gameObject.SetActive(false);
                    break;
            }
        }

        void RefreshSV()
        {
            switch (Type)
            {
                case SelfDefend:
                    {
                        List<FriendTeamMemberInfo> infos = handler.GetMembers(NewTeamArenaSortType.Def);
                        if (infos != null)
                        {
                            // Only the first min(slots, members) items are re-initialised; slots
                            // beyond the member count keep whatever they showed before.
                            for (int i = 0; i < list.Count; i++)
                            {
                                if (i < infos.Count)
                                {
                                    list[i].Init(infos[i], i, Type);
                                }
                            }
                        }
                        break;
                    }
                case SelfAttack:
                    {
                        // Attack mode uses the handler's attack order, while defence mode above
                        // uses its defence order.
                        List<FriendTeamMemberInfo> infos = handler.GetMembers(NewTeamArenaSortType.Atk);
                        if (infos != null)
                        {
                            for (int i = 0; i < list.Count; i++)
                            {
                                if (i < infos.Count)
                                {
                                    list[i].Init(infos[i], i, Type);
                                }
                            }
                        }
                        break;
                    }
                case Enemy:
                    {
                        List<FriendTeamMemberInfo> summarys = EnemyTeamInfo.members;
                        if (summarys != null)
                        {
                            // The opponent's member list is sorted by position in place before it
                            // is laid into the slots.
                            summarys.Sort(NewTeamArenaTeamInfo.SortByPos);
                            for (int i = 0; i < list.Count; i++)
                            {
                                if (i < summarys.Count)
                                {
                                    list[i].Init(summarys[i], i, Type);
                                }
                            }
                        }
                        break;
                    }
            }
        }

        void NewTeamArenaUpPos(object obj)
        {
            int index = (int)obj;
            // The second argument tells the handler whether to move within the defence order or
            // the attack order. The list is redrawn only when the handler reports that a move
            // happened, for example not when moving the first slot forward.
            if (handler.MoveForwardPos(index, Type == SelfDefend))
            {
                RefreshSV();
            }
        }

        void NewTeamArenaDownPos(object obj)
        {
            int index = (int)obj;
            if (handler.MoveBackPos(index, Type == SelfDefend))
            {
                RefreshSV();
            }
        }

        void OnClickFightBtn(GameObject go)
        {
            // The settings panel gets a callback instead of starting the fight itself, so the
            // opponent held by this panel is used when the player confirms.
            FightParam fightParam = new FightParam();
            fightParam.fightWayType = FightWayType.NewTeamArena;
            fightParam.goLabelDes = LangDefined.GetText("战斗");
            fightParam.showEnemy = false;
            fightParam.goCallBack = OnGoCallBack;
            fightParam.isSaveMode = false;
            fightParam.sceneDef = handler.SceneDef;

            App.UI.UIManager.ShowModule("FightSettingPanel2", fightParam);
        }

        void OnGoCallBack(FightParam fightParam)
        {
            // Both panels are hidden before the fight request goes out.
            App.UI.UIManager.HideModule("FightSettingPanel2", true);
            App.UI.UIManager.HideModule(HotfixUIModuleName.NewTeamArenaFormationPanel, true);

            // The opponent is stored on the handler before ReqFight, so it is already set when the
            // fight request is sent.
            handler.fightTeamInfo = EnemyTeamInfo;
            handler.ReqFight(EnemyTeamInfo, fightParam.isSkipFight);
        }

        //判断阵容是否有改变
        bool IsChange()
        {
            // Compares user ids slot by slot against the snapshot: an order of A,B,C on open and
            // B,A,C now differs at index 0 and returns true. The snapshot is indexed by the
            // current list's length, so both lists are expected to be the same size. With no
            // snapshot the result is false.
            List<NewTeamArenaOrderInfo> newOrderInfos = HotfixArenaManager.newTeamArenaHandler.GetDefPos();
            if (DefPosDic != null)
            {
                for (int i = 0; i < newOrderInfos.Count; i++)
                {
                    if (newOrderInfos[i].userId != DefPosDic[i].userId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
