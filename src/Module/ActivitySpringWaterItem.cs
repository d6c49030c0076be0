/*
 * Shows one milestone node on the water progress track: a completed mark, a claim button or a
 * not-complete sprite, the milestone's step value, and the first award as an icon. Init stores the
 * PilePrizeInfo and refreshes the node. The node refreshes again when the server pushes a change
 * for its activity id or when the "PayPanel" module hides. SetPos places the node vertically in
 * proportion to its stepMax, using a scale supplied by the parent panel. The icon is taken from
 * the pool on the first refresh and returned in OnDisable.
 */
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.App.Quest;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
namespace Dalnoro.Module
{
    public class ActivitySpringWaterItem : IGameHotFixItemInterface
    {
        private UILabel _stepLabel;
        private CommonIcon _icon;
        private GameObject _unCompleteSprite;
        private GameObject _completeSprite;
        private GameObject _getButton;

        /// <summary>
        /// Set by Init; every refresh, click and push handler reads info.Definition.
        /// </summary>
        public PilePrizeInfo info;

        public override void Awake()
        {
            _stepLabel = transform.Find("StepLabel").GetComponent<UILabel>();
            _unCompleteSprite = transform.Find("UnCompleteSprite").gameObject;
            _completeSprite = transform.Find("CompleteSprite").gameObject;
            _getButton = transform.Find("GetButton").gameObject;
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            UIEventListener.Get(_getButton).onClick -= OnGetButtonClick;
            UIManager.OnModuleHide -= UIManager_OnModuleHide;
            if (_icon != null)
            {
                // The pooled icon is returned on disable and the field is cleared, so RefreshList
                // fetches a fresh one next time.
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }
        }

        public override void OnEnable()
        {
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            UIEventListener.Get(_getButton).onClick += OnGetButtonClick;
            UIManager.OnModuleHide += UIManager_OnModuleHide;
        }

        private void UIManager_OnModuleHide(string name, bool arg2)
        {
            if (name == "PayPanel")
            {
                RefreshUI();
            }
        }
        private void OnGetButtonClick(GameObject go)
        {
            // An already claimed award shows a tip instead of sending another request.
            if (ActivityManager.IsGetAwardOver(info.Definition))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"));
                return;
            }
            ActivityManager.ReqGetActivityAward(info.Definition.id, info.Definition.subId);
        }

        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            if (id == info.Definition.id)
            {
                RefreshUI();
            }
        }

        public void Init(PilePrizeInfo info)
        {
            this.info = info;
            RefreshUI();
        }

        public void RefreshUI()
        {
            RefreshStep();
            RefreshList();
        }

        private void RefreshStep()
        {
            // The three states are: claimed shows the complete sprite only; unclaimed and complete
            // shows the claim button; otherwise the not-complete sprite is shown.
            bool isComplete = IsComplete(info, info.Definition);

            if (ActivityManager.IsGetAwardOver(info.Definition))
            {
                _completeSprite.SetActive(true);
                _unCompleteSprite.SetActive(false);
                _getButton.SetActive(false);
            }
            else
            {
                _completeSprite.SetActive(false);
                if (isComplete)
                {
                    _unCompleteSprite.SetActive(false);
                    _getButton.SetActive(true);
                }
                else
                {
                    _unCompleteSprite.SetActive(true);
                    _getButton.SetActive(false);
                }
            }

            long min = 0;
            long max = 0;
            // min and max are filled by reference, and only max is displayed.
            ActivityManager.activityPilePrizeHandler.GetActivityStep(info, ref min, ref max);
            if (_stepLabel != null)
            {
                _stepLabel.text = max.ToString();
            }
        }

        public void SetPos(float inv)
        {
            if (info != null)
            {
                // For example, a stepMax of 500 with an inv of 0.6 places the node at y = 300;
                // without info, the position is left unchanged.
                transform.localPosition = new Vector3(0, info.Definition.stepMax * inv, 0);
            }
        }

        /// <summary>
        /// activityDef is not read; the result is info.IsStepComplete.
        /// </summary>
        public static bool IsComplete(PilePrizeInfo info, ActivityPilePrizeDefinition activityDef)
        {
            return info.IsStepComplete;
        }

        private void RefreshList()
        {
            // Only the first award entry is shown; with no entries, the icon is left as it is.
            if (info.Definition.getList != null && info.Definition.getList.list.Count > 0)
            {
                AwardInfoDefinition item = info.Definition.getList.list[0];
                if (_icon == null)
                {
                    // The pooled icon is attached to the "Icon" child only when none is held.
                    _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, _icon);
                }
                UIUtil.UpdateIcon(_icon, item.id, item.type, item.count, false, true, 95, _icon.gameObject, TipsTriggerType.LongPress);
            }
        }

        public override void Start()
        {
        }
    }
}
