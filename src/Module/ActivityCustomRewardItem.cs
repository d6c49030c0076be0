/*
 * Shows one reward slot of a custom gift. The icon shows the award currently chosen for one group
 * (customIndex) of a shop definition, and is hidden when nothing is chosen. Clicks on the icon or
 * the empty placeholder are passed on through OnClickCustomRewardItem with the stored definition
 * and group. An OnSelectCustomItemTemp notification for the same id, subId and group redraws the
 * slot. Awake must run before Init, because Init and the handlers use the child objects that Awake
 * finds.
 */
using System;

using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    /// <summary>
    /// 5选x奖励item
    /// </summary> 
    public class ActivityCustomRewardItem : IGameHotFixItemInterface
    {
        private CommonIcon _rewardIcon;
        private GameObject _selectBg;
        private GameObject _changeSprite;
        private GameObject _emptyIcon;
        private GameObject clickArea;
        /// <summary>
        /// Raised with the stored definition and group index when the slot is clicked; the owning
        /// panel subscribes so it can switch its option list to this group.
        /// </summary>
        public Action<BaseChildActivityDefinition,int> OnClickCustomRewardItem;
        

        private BaseChildActivityDefinition _shopDef;
        private bool _isCustomItem = false;
        /// <summary>
        /// Group position inside the definition's custom types, used both to look up the chosen
        /// award and to match selection notifications.
        /// </summary>
        private int _customIndex;
        public override void Awake()
        {
            _changeSprite = this.transform.Find("selectSp").gameObject;
            _emptyIcon = transform.Find("empty").gameObject;
            clickArea = this.transform.Find("icon").gameObject;
        }

        public void InitCustomRewardItem(BaseChildActivityDefinition shopDef, int customIndex)
        {
            Init();
            _shopDef = shopDef;
            _isCustomItem = true;
            _customIndex = customIndex;

            // Index of the chosen award in this group's award list, or -1 when nothing is chosen
            // yet.
            var index = ActivitySelectGiftManager.GetCustomItemSelet(shopDef.id, shopDef.subId, customIndex, true);
            if (index == -1)
            {
                _rewardIcon.gameObject.SetActive(false);
                return;
            }
            _rewardIcon.gameObject.SetActive(true);
            // Clears the tips and long-press handler left from a previous award before the icon is
            // rebuilt, so an earlier clothes preview does not stay attached to a different award.
            TipsManager.UnRegister(_rewardIcon.gameObject);
            UIEventListener.Get(clickArea).onLongPress = null;
            var awardList = ActivitySelectGiftManager.GetCustomAwardList(shopDef, customIndex);
            // Example: a chosen index of 2 with five awards shows awardList[2]; an index at or
            // past the list length goes to the else branch.
            if (awardList.Count > index)
            {
                var availableAward = awardList[index];
                UIUtil.UpdateIconShow(_rewardIcon, availableAward.id, availableAward.type, availableAward.count, false, clickArea, TipsTriggerType.Press, 2);
                // Only type 15 awards whose id resolves to a ClothesDefined entry get a long press
                // that opens SkinBookDetailsPanel with that definition.
                if (availableAward.type == 15)
                {
                    var clothesDef = ClothesDefined.GetInstance().GetDefinition(availableAward.id);
                    if (clothesDef != null)
                    {
                        UIEventListener.Get(clickArea).onLongPress=(GameObject go, bool isPress)=> {
                            if (isPress)
                            {
                                UIManager.ShowModule(HotfixUIModuleName.SkinBookDetailsPanel, clothesDef);
                            }
                        };
                    }
                }
                _rewardIcon.SetGetNum(availableAward.count);
            }
            else
            {
                // When the stored index is past the end of the list, an error is logged and the
                // first award is shown instead.
                Debug.LogError("数组越界");
                index = 0;
                var availableAward = awardList[index];
                UIUtil.UpdateIconShow(_rewardIcon, availableAward.id, availableAward.type, availableAward.count, false, clickArea, TipsTriggerType.Press, 2);
                _rewardIcon.SetGetNum(availableAward.count);
            }
            

            
        }

        /// <summary>
        /// Creates the icon lazily once; the click handler is kept to a single registration here
        /// and in OnEnable, and OnDisable removes it.
        /// </summary>
        public void Init()
        {
            if (_rewardIcon == null)
            {
                _rewardIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("icon").gameObject);
                _rewardIcon.SetSize(100, 100, false);
                UIEventListener.Get(clickArea).onClick -= OnClickSelect;
                UIEventListener.Get(clickArea).onClick += OnClickSelect;
            }
        }

        /// <summary>
        /// Only slots set up through InitCustomRewardItem pass clicks on, and nothing is raised
        /// when no one has subscribed.
        /// </summary>
        private void OnClickSelect(GameObject go)
        {
            if (_isCustomItem)
            {
                if (OnClickCustomRewardItem != null)
                {
                    OnClickCustomRewardItem(this._shopDef, _customIndex);
                }
                return;
            }
        }

        public override void Start()
        {

        }
        public override void OnEnable()
        {
            ActivitySelectGiftManager.OnSelectCustomItemTemp += OnCustomSelectItem;
            // The placeholder shown for an empty slot sends its clicks to the same handler as the
            // icon.
            UIEventListener.Get(_emptyIcon).onClick += OnClickSelect;
            // Removing before adding keeps a single icon click registration when Init has already
            // subscribed.
            UIEventListener.Get(clickArea).onClick -= OnClickSelect;
            UIEventListener.Get(clickArea).onClick += OnClickSelect;
        }
        public override void OnDisable()
        {
            // Drops the tips, long press, click handlers and notification subscription, so a
            // disabled slot neither reacts nor redraws.
            TipsManager.UnRegister(clickArea);
            UIEventListener.Get(clickArea).onLongPress = null;
            UIEventListener.Get(clickArea).onClick -= OnClickSelect;
            UIEventListener.Get(_emptyIcon).onClick -= OnClickSelect;
            ActivitySelectGiftManager.OnSelectCustomItemTemp -= OnCustomSelectItem;
        }
        /// <summary>
        /// Redraws only when the notification names this slot's activity id, subId and group; other
        /// groups and activities are ignored.
        /// </summary>
        private void OnCustomSelectItem(uint activityId, uint activitySubId, int customIndex)
        {
            if (_isCustomItem)
            {
                if (_shopDef.id == activityId && _shopDef.subId == activitySubId &&
                    _customIndex == customIndex)
                {
                    InitCustomRewardItem(_shopDef, _customIndex);
                }
                return;
            }
        }

        public override void OnDestory()
        {

        }
    }
}
