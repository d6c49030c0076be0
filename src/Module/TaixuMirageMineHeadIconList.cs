/*
 * Fills a fixed set of head-icon slots, one per child of this transform, from a list of member
 * infos. Awake wraps each child in a HotfixItem bound to TaixuMirageMineHeadIcon. Init passes the
 * infos to RefreshMembers, which fills the slots in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Dalnoro.App;
using Dalnoro.App.Chat;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.App.TaixuMirage;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module {
    class TaixuMirageMineHeadIconList : IGameHotFixItemInterface
    {
        List<TaixuMirageMineHeadIcon> members = new List<TaixuMirageMineHeadIcon>();

        private List<TaixuMirageMineHeadImgInfo> memberInfos;

        private UIPanel leader;
        public override void Awake()
        {
            for(int i=0;i< transform.childCount; i++)
            {
                // The number of slots is fixed here by the child count at Awake.
                var icon = transform.GetChild(i).AddComponent<HotfixItem>().InitWithHotfixName(typeof(TaixuMirageMineHeadIcon).Name);
                members.Add(icon.panel as TaixuMirageMineHeadIcon);
            }
        }

        public void Init(List<TaixuMirageMineHeadImgInfo> info)
        {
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


        private void RefreshMembers(List<TaixuMirageMineHeadImgInfo> infos)
        {
            // Both loops share i, so clearing resumes where filling stopped. For example, 5 slots
            // and 3 infos fill slots 0 to 2 and clear 3 and 4. With 7 infos, the 5 slots are
            // filled and the last 2 infos are dropped. A null list clears all 5 slots.
            int i = 0;

            if (infos != null)
            {
                for (; i < infos.Count; i++)
                {
                    TaixuMirageMineHeadIcon item = null;
                    if (i >= members.Count) break;
                    item = members[i];
                    item.Init(infos[i].userId, infos[i].headImgId, infos[i].headBorder);
                }
            }

            for (; i < members.Count; i++)
            {
                members[i].Clear();
            }

        }

    }
}
