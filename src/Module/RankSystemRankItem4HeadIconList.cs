/*
 * Fills a fixed set of child head-icon slots from a list of team member infos and hides the slots
 * left without a member. Awake wraps each child of "Items" as a RankSystemRankItem4HeadIcon and
 * keeps the slots in child order. Init stores the rank type and flags, updates the "Leader" panel
 * order, then RefreshMembers hands member i to slot i.
 */
using hot;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.FriendTeam;
using System;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class RankSystemRankItem4HeadIconList : IGameHotFixItemInterface
    {
        /// <summary>
        /// Slots in the child order of "Items"; their count caps how many members can be shown.
        /// </summary>
        private List<RankSystemRankItem4HeadIcon> members = new List<RankSystemRankItem4HeadIcon>();
        private List<FriendTeamMemberInfo> memberInfos;
        UIPanel leader;
        private bool clickEnable;
        private bool lastHideFormation;

        private uint rankType;
        public override void Awake()
        {
            var _ob = transform.Find("Items");
            for (int loop = 0; loop < _ob.childCount; loop++)
            {
                var item = _ob.GetChild(loop)
                                    .AddComponent<HotfixItem>()
                                    .InitWithHotfixName(typeof(RankSystemRankItem4HeadIcon).Name);
                // panel holds the instance created by InitWithHotfixName, cast to the slot type.
                members.Add(item.panel as RankSystemRankItem4HeadIcon);

            }

            leader = transform.Find("Leader").GetOrAddHComponent<UIPanel>();
        }

        public void Init(List<FriendTeamMemberInfo> info, uint rankType, bool lastHideFormation = false, bool clickEnable = true)
        {
            this.rankType = rankType;
            this.lastHideFormation = lastHideFormation;
            UIUtil.UpdatePanelOrder(leader, 1);
            this.clickEnable = clickEnable;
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

        private void RefreshMembers(List<FriendTeamMemberInfo> infos)
        {
            // loop is shared by both passes: the first fills slots, and the second starts where
            // the first stopped and hides the rest.
            int loop = 0;
            if (infos != null)
            {
                for (; loop < infos.Count; loop++)
                {
                    RankSystemRankItem4HeadIcon target = null;
                    if (loop < members.Count)
                    {
                        target = members[loop];
                        target.gameObject.SetActive(true);
                        // Formation is shown for every member except the last one when
                        // lastHideFormation is set; e.g. with 3 members and the flag true, slots 0
                        // and 1 get true and slot 2 gets false.
                        bool showFormation = loop != infos.Count-1 || !lastHideFormation;
                        target.Init(rankType, infos[loop].userId, infos[loop].HeadImgId, infos[loop].HeadBorder, showFormation, clickEnable);
                    }
                    else
                    {
                        // With more members than slots the extra members are dropped; loop then
                        // equals members.Count, so the hiding pass below does nothing.
                        break;
                    }
                }
            }

            // With null or shorter input the remaining slots are cleared and hidden; e.g. 2 infos
            // and 5 slots leave slots 2 to 4 cleared and hidden.
            for (; loop < members.Count; loop++)
            {
                members[loop].Clear();
                members[loop].gameObject.SetActive(false);
            }
        }
    }
}
