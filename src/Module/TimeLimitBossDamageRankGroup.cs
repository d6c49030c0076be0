/*
 * Shows the damage ranking for a time-limited boss activity: rows in a scroll view, a separate row
 * for the local player and an empty label. Init stores the ActivityInfo and draws from
 * ActivityManager's cached rank list. It requests a fresh list when none is cached or the cache is
 * older than 300 seconds. OnGetRankInfo, subscribed while the group is enabled, redraws when a
 * rank reply arrives. Rows are created on demand under the grid and kept in Itemlist for reuse.
 */
using Qingame.Sproto;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Rank;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;


namespace Dalnoro.Module
{
    public class TimeLimitBossDamageRankGroup : IGameHotFixItemInterface
    {
        GameObject emptyLabel;
        UIScrollView sv;
        UIGrid grid;
        /// <summary>
        /// Must be assigned before the first refresh that needs more rows than Itemlist holds,
        /// since new rows are instantiated from it.
        /// </summary>
        public GameObject itemPrefab;
        List<TimeLimitBossDamageRankItem2> Itemlist = new List<TimeLimitBossDamageRankItem2>();
        TimeLimitBossDamageRankItem2 selfItem;

        public override void Awake()
        {
            emptyLabel = transform.Find("SubLabel").gameObject;
            sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            var i = transform.Find("SelfItem").AddComponent<HotfixItem>();
            i.InitWithHotfixName(typeof(TimeLimitBossDamageRankItem2).Name);
            selfItem = i.panel as TimeLimitBossDamageRankItem2;
        }

        public void Init(ActivityInfo activityInfo)
        {
            info = activityInfo;
            RefreshRankList();
        }
        ActivityInfo info;

        TimeLimitBossDamageRankItem2 GetItem(int idx)
        {
            // An index that already has a row returns that row. Otherwise a new child is
            // instantiated under the grid. If its HotfixItem has no panel of the row type yet, it
            // is initialised by the type's name.
            if (Itemlist.Count > idx)
            {
                return Itemlist[idx];
            }

            TimeLimitBossDamageRankItem2 item;
            var i = NGUITools.AddChild(this.grid.gameObject, itemPrefab).AddComponent<HotfixItem>();
            item = i.panel as TimeLimitBossDamageRankItem2;
            if (item == null)
            {
                i.InitWithHotfixName(typeof(TimeLimitBossDamageRankItem2).Name);
                item = i.panel as TimeLimitBossDamageRankItem2;
            }
            Itemlist.Add(item);
            return item;
        }

        float lastReqTime = float.MinValue;
        void RefreshRankList()
        {
            var _list = ActivityManager.GetRank(info.id, 0);
            // With a cache 301 seconds old a request goes out, but the stale list is still drawn
            // now. It is replaced when the reply triggers OnGetRankInfo.
            if (_list == null || (TimeManager.GetServerLocalDateTime() - _list.CacheTime).TotalSeconds > 300)
            {
                lastReqTime = UnityEngine.Time.time;
                // 获取排行榜信息
                HotfixActivityManager.ReqRankInfo(info.id, 1);
            }

            // The self row always shows the local user's identity and title. Rank and score come
            // from the cached list, or are 0 and 0 when nothing is cached.
            RankInfo self = new RankInfo();
            if (_list != null)
            {
                self.rank = _list.rank;
                self.score = _list.score;
            }
            else
            {
                self.rank = 0;
                self.score = 0;
            }
            self.userId = UserManager.roleId;
            self.name = UserManager.nickname;
            self.headPath = UserManager.headPath;
            self.headImgId = UserManager.HeadImgId;
            self.headBorder = UserManager.HeadBorderId;
            self.passHotData["TitleId"] = HotfixUserManager.titleId.ToString();
            selfItem.Init(self);
            
            if (_list != null && _list.list.Count > 0)
            {
                int count = 0;
                for (int i = 0; i < _list.list.Count; i++)
                {
                    GetItem(i).Init(_list.list[i]);
                    count++;
                }
                // Rows beyond the current list length are hidden rather than destroyed, so they
                // can be reused later.
                for (int i = count; i < Itemlist.Count; i++)
                {
                    Itemlist[i].gameObject.SetActive(false);
                }
                emptyLabel.SetActive(false);
            }
            else
            {
                for (int i = 0; i < Itemlist.Count; i++)
                {
                    Itemlist[i].gameObject.SetActive(false);
                }
                emptyLabel.SetActive(true);
            }

            // Scroll position and grid layout are reset after every redraw, so a refresh caused by
            // a reply also returns the list to its start.
            this.sv.ResetPosition();
            this.grid.Reposition();
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnDisable()
        {
            HotfixActivityManager.OnGetRankInfo -= OnGetRankInfo;
        }

        public override void OnEnable()
        {
            HotfixActivityManager.OnGetRankInfo += OnGetRankInfo;
        }

        /// <summary>
        /// Neither argument is checked, so a reply for any activity redraws this group with its
        /// stored info.
        /// </summary>
        void OnGetRankInfo(uint activityId, uint? gid1)
        {
            RefreshRankList();
        }

    }
}
