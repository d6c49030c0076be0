/*
 * Shows one team entry in a team ranking list: rank badge, team label, score and the members' head
 * icons, with a marker when the local player is involved. Init reads the RankInfo from the loop
 * item's dictionary, parses it into a NewTeamArenaTeamInfo and fills the labels. RefreshMembers
 * then orders the members and passes them to the head icon list. Type 38 is drawn per player: the
 * label pairs that player's nickname with the rank name, and that player is moved to the front.
 */
using hot;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Login;
using Dalnoro.App.Rank;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class RankSystemRankSubItem4 : IGameHotFixLoopItemInterface
    {
        private RankInfo info;
        private NewTeamArenaTeamInfo teamInfo;

        private RankGroup rankGroup;
        private NewTeamArenaMemberHeadIconList memberHeadIconList;
        private UILabel teamLabel;
        private UILabel scoreLabel;
        private UILabel _scoreNameLabel;
        private GameObject self;

        public override void Awake()
        {
            var root = gameObject.transform;
            this.teamLabel = root.Find("TeamNameLabel").GetComponent<UILabel>();
            this.scoreLabel = root.Find("ScoreLabel").GetComponent<UILabel>();
            if (scoreLabel.transform.Find("Label") != null)
            {
                _scoreNameLabel = scoreLabel.transform.Find("Label").GetComponent<UILabel>();
            }
            this.rankGroup = root.Find("RankGroup").AddComponent<RankGroup>();
            // The head list is built as a hotfix item on "TeamHeadList", and panel holds the
            // instance it created.
            this.memberHeadIconList = root.Find("TeamHeadList").AddComponent<HotfixItem>()
                                    .InitWithHotfixName(typeof(NewTeamArenaMemberHeadIconList).Name).panel as NewTeamArenaMemberHeadIconList;
            this.self = root.Find("Self").gameObject;
        }

        public override void Init(object obj = null)
        {
            // obj must be a HotfixCurrencyLoopBaseInfo with a "RankInfo" key; a null RankInfo
            // value skips all drawing.
            var _ob = obj as HotfixCurrencyLoopBaseInfo;
            info = _ob.hotfixExtendedDict["RankInfo"] as RankInfo;

            if (info != null)
            {
                this.teamInfo = NewTeamArenaTeamInfo.ParseRankInfo(info);

                rankGroup.Init(this.teamInfo.rank);
                if (info.type == 38)
                {
                    // The label is set only when the ranked user is found among the parsed
                    // members.
                    var member = teamInfo.members.Find(p => p.userId == info.userId);
                    if(member != null)
                    {
                        teamLabel.text = string.Format("{0}({1})", member.Nickname, info.name);
                    }

                    if (_scoreNameLabel != null)
                    {
                        _scoreNameLabel.text = LangDefined.GetText("关卡:");
                    }
                    
                }
                else
                {
                    teamLabel.text = teamInfo.name;

                    if (_scoreNameLabel != null)
                    {
                        _scoreNameLabel.text = LangDefined.GetText("积分:");
                    }
                }

                this.scoreLabel.text = teamInfo.score.ToString();

                RefreshMembers();

            }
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

        void RefreshMembers()
        {
            List<FriendTeamMemberInfo> members = teamInfo.members;
            // Sorting in place reorders teamInfo.members itself. For type 38 the ranked player is
            // then moved to index 0, e.g. sorted [A, B, C] with the ranked user C becomes [C, A,
            // B].
            members.Sort(NewTeamArenaTeamInfo.DefaultSort);

            memberHeadIconList.rankType = info.type;

            // For type 38 the marker shows when the ranked player is the local player; for other
            // types it shows when the local player is any member of the team.
            if (info.type == 38)
            {
                var selfMember = members.Find(p => p.userId == info.userId);

                if(selfMember != null)
                {
                    members.Remove(selfMember);
                    members.Insert(0, selfMember);
                }

                self.SetActive(info.userId == UserManager.roleId);
            }
            else
            {
                bool isSelfTeam = false;
                if(members != null)
                {
                    for (int loop = 0; loop < members.Count; loop++)
                    {
                        if (members[loop].userId == UserManager.roleId)
                        {
                            isSelfTeam = true;
                            break;
                        }
                    }
                }
                
                self.SetActive(isSelfTeam);
            }


            memberHeadIconList.Init(members, teamInfo.name, false, true);
        }
    }
}
