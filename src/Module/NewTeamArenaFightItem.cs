/*
 * Shows one opponent team in the arena fight list, with its name, rank, score, summed fight power
 * and member icons. The main panel creates or reuses this item and calls Init with a team info.
 * Init stores the team and fills the labels and icons from it. Click handlers are attached only
 * while the item is enabled. Both buttons open the formation panel for this team, in the
 * enemy-view mode or the self-attack mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Arena;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    /// <summary>
    /// One row per opponent; it holds a team info that is replaced on each Init, so one instance
    /// can show different teams over time.
    /// </summary>
    class NewTeamArenaFightItem : Hotfix.IGameHotFixItemInterface
    {
        UILabel teamNameLabel;
        UILabel rankLabel;
        UILabel scoreLabel;
        UILabel fightPowerLabel;
        NewTeamArenaMemberHeadIconList memberIconList;
        GameObject formationBtn;
        GameObject fightBtn;

        NewTeamArenaTeamInfo teamInfo;

        public override void Awake()
        {
            teamNameLabel = transform.Find("TeamNameLabel").GetComponent<UILabel>();
            scoreLabel = transform.Find("Score/Label").GetComponent<UILabel>();
            rankLabel = transform.Find("Rank/Label").GetComponent<UILabel>();
            fightPowerLabel = transform.Find("PowerLabel").GetComponent<UILabel>();
            // The head icon list is a hotfix item wrapped around the child object, and the panel
            // it creates is kept so RefreshMembers can call its Init.
            memberIconList = transform.Find("TeamHeadList").AddComponent<HotfixItem>().InitWithHotfixName(typeof(NewTeamArenaMemberHeadIconList).Name).panel as
                NewTeamArenaMemberHeadIconList;
            formationBtn = transform.Find("FormationBtn").gameObject;
            fightBtn = transform.Find("FightBtn").gameObject;
        }

        public void Init(NewTeamArenaTeamInfo info)
        {
            // The team must be stored before the refreshes, because both of them read from it.
            teamInfo = info;
            RefreshInfo();

            RefreshMembers();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(fightBtn).onClick -= OnClickFightBtn;
            UIEventListener.Get(formationBtn).onClick -= OnClickFormationBtn;
        }

        public override void OnEnable()
        {
            // Adding on enable and removing on disable keeps exactly one handler per button across
            // repeated show and hide cycles.
            UIEventListener.Get(fightBtn).onClick += OnClickFightBtn;
            UIEventListener.Get(formationBtn).onClick += OnClickFormationBtn;
        }

        public override void Start()
        {
        }

        void RefreshInfo()
        {
            teamNameLabel.text = teamInfo.name;
            rankLabel.text = teamInfo.rank.ToString();
            scoreLabel.text = teamInfo.score.ToString();

            // The team's fight power is the sum of each member's power: members with 1200, 900 and
            // 800 give 2900.
            int totalPower = 0;
            for (int i = 0; i < teamInfo.members.Count; i++)
            {
                totalPower += teamInfo.members[i].fightPower_t;
            }
            fightPowerLabel.text = totalPower.ToString();
        }

        void RefreshMembers()
        {
            List<FriendTeamMemberInfo> arenaMemberInfos = teamInfo.members;
            // List.Sort reorders the team info's own member list in place, so later readers of
            // teamInfo.members see this order too.
            arenaMemberInfos.Sort(NewTeamArenaTeamInfo.DefaultSort);
            // Passing true makes the icon list mark members at position 3 as not showing their
            // formation.
            memberIconList.Init(arenaMemberInfos, teamInfo.name, true);
        }

        void OnClickFormationBtn(GameObject go)
        {
            // Opens the formation panel read-only for this opponent, with the enemy mode and the
            // team as a two-element array.
            App.UI.UIManager.ShowModule(HotfixUIModuleName.NewTeamArenaFormationPanel, new object[] { NewTeamArenaFormationPanel.Enemy, teamInfo });
        }

        void OnClickFightBtn(GameObject go)
        {
            // When no attempts are left, only a floating tip is shown and the attack formation
            // panel is not opened.
            if (HotfixArenaManager.newTeamArenaHandler.LeftFightTimes <= 0)
            {
                App.UI.UIManager.ShowFloatTips(LangDefined.GetText("剩余挑战次数不足"));
                return;
            }
            App.UI.UIManager.ShowModule(HotfixUIModuleName.NewTeamArenaFormationPanel, new object[] { NewTeamArenaFormationPanel.SelfAttack, teamInfo });
        }
    }
}
