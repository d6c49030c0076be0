/*
 * Shows one row of the team arena ranking in a recycled scroll list. Awake binds the name and
 * score labels, attaches a rank display and a hotfix-hosted member head list. Init fills them each
 * time the list hands this item a new entry. The entry must be a HotfixCurrencyLoopBaseInfo whose
 * extended dictionary holds a RankInfo under the key "Info", and that RankInfo is parsed into team
 * info before any widget is set.
 */
using Hotfix.src.ScriptAssets.Defined;
using Qingame.Sproto;
using System;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class NewTeamArenaRankItem : IGameHotFixLoopItemInterface
    {
        private RankInfo info;
        private Dalnoro.App.Arena.NewTeamArenaTeamInfo teamInfo;

        private Dalnoro.Mount.RankGroup rankGroup;
        private NewTeamArenaMemberHeadIconList memberHeadIconList;

        private UILabel teamLabel;
        private UILabel scoreLabel;

        public override void Awake()
        {
            var transform = gameObject.transform;
            teamLabel = transform.Find("TeamNameLabel").GetComponent<UILabel>();
            scoreLabel = transform.Find("ScoreLabel").GetComponent<UILabel>();

            rankGroup = transform.Find("RankGroup").AddComponent<Dalnoro.Mount.RankGroup>();
            memberHeadIconList = transform.Find("TeamHeadList").AddComponent<HotfixItem>().InitWithHotfixName(nameof(NewTeamArenaMemberHeadIconList)).panel as NewTeamArenaMemberHeadIconList;
        }

        public override void Init(object obj = null)
        {
            var info = obj as HotfixCurrencyLoopBaseInfo;
            this.info = info.hotfixExtendedDict["Info"] as RankInfo;

            // The rank, name, score and members shown all come from this one parsed object,
            // rebuilt on every Init.
            teamInfo = NewTeamArenaTeamInfo.ParseRankInfo(this.info);

            rankGroup.Init(teamInfo.rank);
            teamLabel.text = teamInfo.name;
            scoreLabel.text = teamInfo.score.ToString();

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

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        public override void RefreshUI()
        {

        }

        private void RefreshMembers()
        {
            var members = this.teamInfo.members;
            // Sorts the parsed member list in place with DefaultSort, so the head icons follow
            // that order rather than the order in the rank data.
            members.Sort(NewTeamArenaTeamInfo.DefaultSort);

            memberHeadIconList.Init(members, teamInfo.name);
        }
    }
}
