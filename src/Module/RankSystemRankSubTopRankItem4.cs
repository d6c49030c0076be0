/*
 * Shows one team ranking entry: a name line, a labelled score and the member head list. Init
 * parses the RankInfo into a NewTeamArenaTeamInfo and then calls RefreshUI, which fills the labels
 * and then RefreshMembers. A null RankInfo instead hides the head list and shows a placeholder
 * text. For TeamStage the ranked user is a single member, whose nickname is combined with the
 * entry name and who is moved to the front of the head list.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Dalnoro.App.Rank;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Arena;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    internal class RankSystemRankSubTopRankItem4 : IGameHotFixItemInterface
    {
        private Transform root;
        private UILabel guildName;
        private UILabel scoreNum;
        private RankInfo rankInfo;
        private NewTeamArenaMemberHeadIconList memberHeadIconList;
        /// <summary>
        /// Parsed team data; RefreshUI and RefreshMembers read it, so they rely on Init having
        /// received a non-null info.
        /// </summary>
        private NewTeamArenaTeamInfo teamInfo;
        private uint serverid;

        public override void Awake()
        {
            root = transform.Find("Root");
            guildName = root.Find("GuildName").GetComponent<UILabel>();
            scoreNum = root.Find("ScoreNum").GetComponent<UILabel>();
            // The head list is created at runtime as a hotfix item named after its type, and its
            // panel is cast to the concrete list type.
            memberHeadIconList = (root.Find("TeamHeadList").AddComponent<HotfixItem>().InitWithHotfixName(typeof(NewTeamArenaMemberHeadIconList).Name).panel) as NewTeamArenaMemberHeadIconList;
        }

        /// <summary>
        /// The null branch does not call RefreshUI, so root keeps whatever active state it had
        /// before.
        /// </summary>
        public void Init(RankInfo info, uint server = 0)
        {
            serverid = server;
            rankInfo = info;
            if (info != null)
            {
                memberHeadIconList.gameObject.SetActive(true);

                // 解析这个队伍的信息
                teamInfo = NewTeamArenaTeamInfo.ParseRankInfo(info);
                RefreshUI();
            }
            else
            {
                memberHeadIconList.gameObject.SetActive(false);
                guildName.text = LangDefined.GetText("暂无玩家上榜");
                scoreNum.text = string.Empty;
            }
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

        public void RefreshUI()
        {
            if (null == rankInfo)
            {
                root.gameObject.SetActive(false);
                return;
            }
            root.gameObject.SetActive(true);

            if ((uint)rankInfo.type == (uint)FriendTeamRankType.TeamStage)
            {
                FriendTeamMemberInfo memberInfo = teamInfo.members.Find(p => p.userId == rankInfo.userId);
                // When the ranked user is not among the members, the name label keeps its previous
                // text while the score still updates.
                if(memberInfo != null)
                    guildName.text = string.Format("{0}({1})", memberInfo.Nickname, rankInfo.name);
                scoreNum.text = LangDefined.GetText("关卡:") + teamInfo.score.ToString();
            }
            else
            {
                guildName.text = teamInfo.name;
                scoreNum.text = LangDefined.GetText("积分:") + teamInfo.score.ToString();
            }

            RefreshMembers();
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Sorts teamInfo.members in place, so the parsed team data keeps the new order.
        /// </summary>
        private void RefreshMembers()
        {
            List<FriendTeamMemberInfo> memberList = teamInfo.members;
            memberList.Sort(NewTeamArenaTeamInfo.DefaultSort);

            memberHeadIconList.rankType = rankInfo.type;
            // For TeamStage the ranked user is moved to index 0 after sorting, so it appears first
            // in the head list.
            if ((uint)rankInfo.type == (uint)FriendTeamRankType.TeamStage)
            {
                FriendTeamMemberInfo memberInfo = memberList.Find(p => p.userId == rankInfo.userId);
                if (memberInfo != null)
                {
                    memberList.Remove(memberInfo);
                    memberList.Insert(0, memberInfo);
                }
            }

            memberHeadIconList.Init(memberList, teamInfo.name);
        }
    }
}
