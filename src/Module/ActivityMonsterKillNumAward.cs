/*
 * Lists kill-count milestones for a monster activity. The panel resolves an ActivityInfo, fetches
 * the definitions of the award show type, and sorts them so milestones not yet reached come first.
 * Each definition is wrapped in a Temp under the "Info" key and passed to the scroll view. Each
 * list item reads its Temp and shows progress capped at the target, the description, and one icon
 * per award. Icons are grayed once the target is reached, and each item reuses the icons it
 * already holds.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App.Utils;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using System.Collections.Generic;
using System;

namespace Dalnoro.Module
{
    public class ActivityMonsterKillNumAwardItem : IGameHotFixLoopItemInterface
    {
        ActivityMonsterDefinition def;

        /// <summary>
        /// Icons are kept across refreshes; extra ones are hidden, not removed.
        /// </summary>
        ListCache<CommonIcon> iconList = new ListCache<CommonIcon>();

        UILabel desLabel;
        UILabel stepLabel;

        UIGrid grid;

        UIScrollView _sv;

        public override void Awake()
        {
            desLabel = gameObject.transform.Find("DesLabel").GetComponent<UILabel>();
            stepLabel = gameObject.transform.Find("StepLabel").GetComponent<UILabel>();
            _sv = gameObject.transform.Find("ScrollView").GetComponent<UIScrollView>();
            grid = gameObject.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj)
        {
            // Init expects a HotfixCurrencyLoopBaseInfo whose "Info" entry is the panel's Temp;
            // with any other argument a cast yields null and the member access throws.
            var temp = (obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict["Info"] as ActivityMonsterKillNumAwardPanel.Temp;
            this.def = temp.def;
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            iconList.OnDisable();
        }

        public override void OnEnable()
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
            int kills = HotfixActivityManager.activityMonsterHandler.GetKillNum(def.id);
            // The shown count is capped at the target, e.g. 12 kills against killNum 10 shows
            // 10/10, with the first number wrapped in a color tag.
            this.stepLabel.text = string.Format("[afff00]{0}[-]/{1}", kills > def.killNum ? def.killNum : kills, def.killNum);
            this.desLabel.text = def.des;
            // i is declared outside the loop so the second loop starts where the first stopped,
            // e.g. 3 awards with 5 cached icons hides icons 3 and 4.
            int i = 0;
            for (; i < def.awardList.Count; i++)
            {
                CommonIcon icon;
                if (i < this.iconList.Count)
                {
                    this.iconList[i].gameObject.SetActive(true);
                    icon = this.iconList[i];
                }
                else
                {
                    // New icons are created only when the award list is longer than the cache, and
                    // each is added to the cache for later refreshes.
                    icon = GameObjectPoolManager.iconCache.AddComponent(grid.gameObject);
                    this.iconList.Add(icon);
                }
                UIUtil.UpdateIcon(icon, def.awardList[i].id, def.awardList[i].type, def.awardList[i].count, true, true, 0, icon.gameObject, Enums.TipsTriggerType.Longpress, 2);
                // Icons turn gray once kills reach the target, matching the cap on the label.
                if (def.killNum <= kills)
                {
                    icon.SetGray(true);
                }
                else
                {
                    icon.SetGray(false);
                }
            }
            for (; i < this.iconList.Count; i++)
            {
                this.iconList[i].gameObject.SetActive(false);
            }
            // The grid is repositioned and the view reset after the set of active icons changes.
            this.grid.Reposition();
            this._sv.ResetPosition();
        }

        public override void Start()
        {
        }
    }

    public class ActivityMonsterKillNumAwardPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Persists across Init calls, so an Init with an unrecognized argument refreshes with the
        /// previous activity.
        /// </summary>
        ActivityInfo activityInfo;
        HotfixCurrencyLoopScrollView sv;
        UIGrid grid;


        public override void Awake()
        {
            sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            grid = sv.transform.Find("Grid").GetComponent<UIGrid>();

            GameObject itemGo = this.transform.GetComponent<PrefabMount>().GetGameObject("ActivityMonsterKillNumAwardItem");
            HotfixCurrencyLoopBaseItem itemHotfix = itemGo.AddComponent<HotfixCurrencyLoopBaseItem>();
            itemHotfix.hotfixName = typeof(ActivityMonsterKillNumAwardItem).Name;
            itemHotfix.InitAwake();

            sv.ConfigScrollView(itemGo, ArrangeDirection.Vertical, 200f, 145f, 0f, 1);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // A uint is treated as an activity id and looked up, and an ActivityInfo is used
            // directly; while activityInfo stays null, no refresh happens.
            if (obj is uint)
            {
                activityInfo = ActivityManager.GetActivityInfo((uint)obj);
            }
            else if (obj is ActivityInfo)
            {
                activityInfo = obj as ActivityInfo;
            }
            if (activityInfo != null)
            {
                RefreshUI();
            }
        }

        public override void OnClose(GameObject button = null)
        {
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

        void RefreshUI()
        {
            List<ActivityMonsterDefinition> list = HotfixActivityManager.activityMonsterHandler.GetDefListByType(activityInfo, (int)Message.ActivityMonsterShowType.SHOW_MONSTER_AWARD);
            int kills = HotfixActivityManager.activityMonsterHandler.GetKillNum(activityInfo.id);

            var candidates = Convert(list);
            // Unreached milestones sort before reached ones, and each group is ascending by
            // killNum, e.g. with 5 kills the thresholds 3, 8, 4, 10 become 8, 10, 3, 4.
            candidates.Sort((a, b) =>
            {
                if (a.def.killNum <= kills && b.def.killNum <= kills)
                    return a.def.killNum - b.def.killNum;
                else if (a.def.killNum <= kills && b.def.killNum > kills)
                    return 1;
                else if (a.def.killNum > kills && b.def.killNum <= kills)
                    return -1;
                else
                    return a.def.killNum - b.def.killNum;
            });

            List<HotfixCurrencyLoopBaseInfo> dataSource = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < candidates.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["Info"] = candidates[i];
                dataSource.Add(info);
            }
            sv.Init(dataSource);
        }

        /// <summary>
        /// Wraps each definition in a Temp one to one, in order; an empty input gives an empty
        /// list.
        /// </summary>
        List<Temp> Convert(List<ActivityMonsterDefinition> list)
        {
            List<Temp> temp = new List<Temp>();
            for (int i = 0; i < list.Count; i++)
            {
                temp.Add(new Temp()
                {
                    def = list[i]
                });
            }
            return temp;
        }

        /// <summary>
        /// The item casts its "Info" entry to this type, so both sides must keep using it.
        /// </summary>
        public class Temp
        {
            public ActivityMonsterDefinition def;
        }
    }
}
