/*
 * Shows the player's own row on a ranking view: rank, team name, score and member icons. Init
 * reads the rank and score from the arena handler. A rank of 0 is shown as a text label instead of
 * a number. The member icons are then refreshed from the handler's own-team list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Module;
using Dalnoro.App.Arena;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
	public class NewTeamArenaMyRankItem : Hotfix.IGameHotFixItemInterface
    {
        private RankGroup rankGroup;
        private NewTeamArenaMemberHeadIconList memberHeadIconList;
        private UILabel teamLabel;
        private UILabel scoreLabel;

        public override void Awake()
        {
            Transform transfrom = gameObject.transform;
            teamLabel = transfrom.Find("TeamNameLabel").GetComponent<UILabel>();
            scoreLabel = transfrom.Find("ScoreLabel").GetComponent<UILabel>();

            rankGroup = transfrom.Find("RankGroup").AddComponent<RankGroup>();
            // The icon list is a hotfix item wrapped around the TeamHeadList child, as in the
            // other arena views.
            memberHeadIconList = transfrom.Find("TeamHeadList").AddComponent<HotfixItem>().InitWithHotfixName(typeof(NewTeamArenaMemberHeadIconList).Name).panel as NewTeamArenaMemberHeadIconList;
        }

        public void Init()
        {
            uint rank = HotfixArenaManager.newTeamArenaHandler.GetRank();
            int score = HotfixArenaManager.newTeamArenaHandler.GetScore();
            // The rank is unsigned, so 0 is the only value that takes the text branch.
            if (rank > 0)
            {
                rankGroup.Init(rank);
            }
            else
            {
                rankGroup.InitStr(LangDefined.GetText("未上榜"));
            }

            teamLabel.text = App.FriendTeam.FriendTeamManager.GetName();
            scoreLabel.text = score.ToString();
            RefreshMembers();
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        void RefreshMembers()
        {
            List<App.FriendTeam.FriendTeamMemberInfo> infos = HotfixArenaManager.newTeamArenaHandler.GetMembers(NewTeamArenaSortType.Default);//自己的阵容
            // The handler's own member list is sorted in place, which also changes its order for
            // any other reader. The icon list is given the default options: no formation hiding
            // and clicks enabled.
            infos.Sort(NewTeamArenaTeamInfo.DefaultSort);
            memberHeadIconList.Init(infos, App.FriendTeam.FriendTeamManager.GetName());
        }
    }
}
