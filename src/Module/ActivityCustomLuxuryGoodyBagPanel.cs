/*
 * Activity panel that lists luxury goody bags. Awake sets up a HotfixList whose item object is the
 * bag item prefab. Init builds one ActivityLuxuryGoodyBagRewardItemInfo per child definition of
 * the activity, then loads the unit model and the title image. A per-second tick updates the
 * remaining-time label from Init until OnDisable removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Qingame;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.User;
using Dalnoro.Channel;

namespace Dalnoro.Module
{
    ///<summary>
    /// 高级精品派发礼包
    ///</summary>
    public class ActivityCustomLuxuryGoodyBagPanel : IGameHotFixActivityPanelInterface
    {
        UIModelLoader modelLoader;
        private UIPreviewLoader titleLoader;
        private UILabel _timeLabel;
        private GameObject prefab;
        private HotfixList itemList;

         public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            modelLoader = UIModelLoader.Get(transform.Find("UnitModel").gameObject);
            titleLoader = transform.Find("TitleTexture").AddComponent<UIPreviewLoader>();

            prefab = transform.GetComponent<PrefabMount>().GetGameObject("ActivityCustomLuxuryGoodyBagItem");
            itemList = transform.AddComponent<HotfixList>();
            itemList.itemObject = prefab;
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        /// <summary>
        /// The label is filled at once, instead of waiting a second for the first tick. Removing
        /// the tick before adding it keeps a single subscription if Init runs again.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            SecondsInvoke();
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
            RefreshList();
            RefreshModel();
            RefreshTitle();
        }

        void SecondsInvoke()
        {
            string timeDes = string.Empty;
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

        /// <summary>
        /// Each child definition is cast to ActivityShopDefinition; a child of another type gives
        /// its info a null definion.
        /// </summary>
        private void RefreshList()
        {
            if (activityInfo != null)
            {
                List<ActivityLuxuryGoodyBagRewardItemInfo> itemInfos = new List<ActivityLuxuryGoodyBagRewardItemInfo>();
                for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                {
                    ActivityLuxuryGoodyBagRewardItemInfo itemInfo = new ActivityLuxuryGoodyBagRewardItemInfo();
                    itemInfo.definion = activityInfo.definition.childList[i] as ActivityShopDefinition;
                    itemInfo.activityInfo = activityInfo;
                    itemInfos.Add(itemInfo);
                }
                // A single bag is centered in the scroll view; two or more are laid out from the
                // top.
                if(itemInfos.Count == 1)
                {
                    itemList.scrollPanel.contentPivot = UIWidget.Pivot.Center;
                }
                else
                {
                    itemList.scrollPanel.contentPivot = UIWidget.Pivot.Top;
                }
                itemList.InitListWithCache(itemInfos);
            }
        }

        /// <summary>
        /// The unit image id comes from the definition's passHotData under unitImgId. A missing
        /// key, an empty string or id 0 leaves the model unloaded, and a non-numeric string makes
        /// Convert.ToUInt32 throw.
        /// </summary>
        private void RefreshModel()
        {
            string imgIdStr = string.Empty;
            if (activityInfo != null
                && activityInfo.definition.passHotData.TryGetValue("unitImgId", out imgIdStr))
            {
                if (!string.IsNullOrEmpty(imgIdStr))
                {
                    uint imgId = Convert.ToUInt32(imgIdStr);
                    if (imgId != 0)
                    {
                        modelLoader.Init("Unit", imgId, 1, true);
                    }
                }
            }
        }

        private void RefreshTitle()
        {
            // A title image id of 0 skips loading, as does a null activityInfo.
            if (activityInfo != null && activityInfo.definition.titleImgId != 0)
            {
                titleLoader.Init("Preview/Activity", activityInfo.definition.titleImgId);
            }
        }
    }
}
