/*
 * Drives an activity panel that lists purchasable packs, shows a unit model and a title image, and
 * keeps a time label current. Awake finds the child objects and creates the list component with
 * the row prefab, so it must run before Init. Init then fills the time label, registers a
 * per-second callback that rewrites it, and builds the list, model and title. The refresh methods
 * read the inherited activityInfo rather than Init's argument. OnDisable removes the per-second
 * callback, so the label stops updating while the panel is hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;
using Dalnoro.Enums;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
namespace Dalnoro.Module
{
	public class ActivityLuxuryGoodyBagPanel : IGameHotFixActivityPanelInterface
	{
        /// <summary>
        /// Shows the unit model whose id comes from the activity's hot data.
        /// </summary>
        private UIModelLoader modelLoader;
        private UIPreviewLoader titleLoader;
        private UILabel _timeLabel;
        private GameObject prefab;
        private HotfixList itemList;
        private UIGrid grid;
        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            modelLoader = UIModelLoader.Get(transform.Find("UnitModel").gameObject);
            titleLoader = transform.Find("TitleTexture").AddComponent<UIPreviewLoader>();
            // Row prefab taken from the PrefabMount by key; every list row is cloned from it.
            prefab = transform.GetComponent<Mount.PrefabMount>().GetGameObject("ActivityLuxuryGoodyBagRewardItem");
            itemList = transform.AddComponent<HotfixList>();
            this.itemList.itemObject = prefab;
            // The grid is optional; the null-conditional leaves it null when the path is absent,
            // and RefreshList then skips repositioning.
            grid = this.transform.Find("ScrollView/Grid")?.GetComponent<UIGrid>();
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init( Dalnoro.App.Activity.ActivityInfo info)
        {
            // Runs once at once so the label has text before the first tick arrives.
            SecondsInvoke();
            // Removing before adding keeps a repeated Init from registering the same callback a
            // second time.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
            RefreshList();
            RefreshModel();
            RefreshTitle();
        }

        void SecondsInvoke()
        {
            string timeDes = string.Empty;
            // Writes the formatted remaining or active time for activityInfo into timeDes.
            ActivityManager.GetActivityTimeDes(out timeDes, activityInfo, true);
            _timeLabel.text = timeDes;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnEnable()
        {
        }
        public override void Start()
        {
        }

        void RefreshList()
        {
            if (activityInfo != null)
            {
                var list = new List<ActivityLuxuryGoodyBagRewardItemInfo>();
                // Each child definition becomes one row. The `as` cast yields a null definion for
                // a child that is not an ActivityShopDefinition.
                for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                {
                    ActivityLuxuryGoodyBagRewardItemInfo info = new ActivityLuxuryGoodyBagRewardItemInfo();
                    info.definion = activityInfo.definition.childList[i] as ActivityShopDefinition;
                    info.activityInfo = activityInfo;
                    list.Add(info);
                }
                // Hands the row data to the list, which binds each entry to a pooled row item.
                this.itemList.InitListWithCache(list);
                // Re-lays out the rows after their count may have changed.
                this.grid?.Reposition();
            }
        }

        void RefreshModel()
        {
            string unitImgId = String.Empty;
            // The model id comes from the "unitImgId" hot-data entry as text. For example, "1203"
            // converts to 1203 and loads that unit. "0" or an empty value loads nothing, and
            // non-numeric text makes Convert.ToUInt32 throw.
            if (activityInfo != null && activityInfo.definition.passHotData.TryGetValue("unitImgId", out unitImgId))
            {
                if (!String.IsNullOrEmpty(unitImgId))
                {
                    uint unitId = System.Convert.ToUInt32(unitImgId);
                    if (unitId != 0)
                    {
                        modelLoader.Init("Unit", unitId, 1);
                    }
                }
            }

        }

        void RefreshTitle()
        {
            // A titleImgId of 0 means no title image, and the title loader is left untouched.
            if (activityInfo != null && activityInfo.definition.titleImgId != 0)
            {
                titleLoader.Init("Preview/Activity", activityInfo.definition.titleImgId);
            }

        }

    }
}
