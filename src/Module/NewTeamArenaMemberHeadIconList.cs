/*
 * Fills a fixed set of head icon slots from a list of team members. Awake wraps each child of
 * Items as an icon item. Init stores the display options and draws the members. The draw fills
 * slots in list order, sets each icon's size and click behaviour, and clears and hides any slots
 * left over.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Module;
using Dalnoro.App.FriendTeam;
using Dalnoro.Enums;
using Dalnoro.App.Arena;
using Dalnoro.Mount;
using Dalnoro.App.Loader;
using hot;

namespace Dalnoro.Module
{
    class NewTeamArenaMemberHeadIconList : Hotfix.IGameHotFixItemInterface
    {
        public RankType rankType;

        /// <summary>
        /// The slot count is fixed by the prefab's Items children; it does not grow with the member
        /// count.
        /// </summary>
        List<NewTeamArenaMemberHeadIcon> members = new List<NewTeamArenaMemberHeadIcon>();

        List<FriendTeamMemberInfo> memberInfos;

        UIPanel leader;
        bool clickEnable;

        bool lastHideFormation;
        string teamName;

        public override void Awake()
        {
            Transform items = transform.Find("Items");
            for (int i = 0; i < items.childCount; i++)
            {
                HotfixItem item = items.GetChild(i).AddComponent<HotfixItem>().InitWithHotfixName(typeof(NewTeamArenaMemberHeadIcon).Name);
                members.Add(item.panel as NewTeamArenaMemberHeadIcon);
            }


            // The leader panel's draw order is raised by one on every Init, and the leader object
            // is then hidden.
            leader = transform.Find("Leader").GetOrAddHComponent<UIPanel>();
        }

        public void Init(List<FriendTeamMemberInfo> info, string teamName, bool lastHideFormation = false, bool clickEnable = true)
        {
            this.lastHideFormation = lastHideFormation;
            this.teamName = teamName;

            App.UI.UIUtil.UpdatePanelOrder(leader, 1);

            if (rankType == RankType.NewTeamArena)
            {
                leader.gameObject.SetActive(false);
            }
            else
            {
                leader.gameObject.SetActive(false);
            }
            this.clickEnable = clickEnable;

            // The caller's list is kept as given, so its order is the order the slots show.
            memberInfos = info;
            RefreshMembers(memberInfos);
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

        void RefreshMembers(List<FriendTeamMemberInfo> infos)
        {
            int i = 0;
            if (infos != null)
            {
                for (; i < infos.Count; i++)
                {
                    NewTeamArenaMemberHeadIcon member = null;
                    // Members beyond the slot count are dropped: with 5 slots and 7 members, only
                    // the first 5 are shown.
                    if (i < members.Count)
                    {
                        member = members[i];
                    }
                    else
                    {
                        break;
                    }

                    // The icon's rankType is copied before its Init, so the icon's click choice
                    // follows this list's setting.
                    member.rankType = rankType;

                    member.gameObject.SetActive(true);

                    // Formation is hidden only for a member at position 3, and only when the
                    // caller asked for it.
                    bool hideFormation = lastHideFormation && infos[i].pos_t == 3;

                    member.Init(infos[i].userId, infos[i].HeadImgId, infos[i].HeadBorder, teamName, !hideFormation, clickEnable);
                    // Init sets size 70 first, and this then overrides it. In NewTeamArena mode
                    // every slot except the first shrinks to 60; in other modes every slot stays
                    // at 70.
                    if (rankType == RankType.NewTeamArena && i != 0)
                    {
                        member.SetSize(60);
                    }
                    else
                    {
                        member.SetSize(70);
                    }
                }
            }

            // Continues from the last filled slot: with 5 slots and 3 members, slots 3 and 4 are
            // cleared and hidden.
            for (; i < members.Count; i++)
            {
                members[i].Clear();
                members[i].gameObject.SetActive(false);
            }
        }
    }
}
