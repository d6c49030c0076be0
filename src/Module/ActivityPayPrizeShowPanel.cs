/*
 * Shows a pay-prize activity as a background with a button that opens ActivityPayPrizeStandPanel,
 * a countdown label and named markers for reached tiers. The background arrives through
 * CompleteBg, which may come before or after Init. Init puts the button at its default spot unless
 * a dynamic background without bgImgId is used. CompleteBg then lines the button up with a Button
 * node inside the background, if there is one. Payment events rerun RefreshShowName, which works
 * only while the background is held in _go.
 */
using Qingame.Utils;
using Dalnoro.App.UI;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Activity;

namespace Dalnoro.Module
{
    /// <summary>
    /// 充值奖励活动面板展示
    /// </summary>
    public class ActivityPayPrizeShowPanel : IGameHotFixActivityPanelInterface
    {
        private UILabel _timeLabel;
        /// <summary>
        /// Button position from the prefab, restored whenever no Button node in the background
        /// decides the place.
        /// </summary>
        private Vector3 _buttonPos;
        private GameObject _button;
        private GameObject _buttonSprite;
        /// <summary>
        /// Background object from CompleteBg; it is cleared in OnDisable, so markers are not
        /// updated again until a new background arrives.
        /// </summary>
        private GameObject _go;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _button = transform.Find("Button").gameObject;
            _buttonSprite = transform.Find("Button/ButtonSprite").gameObject;
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();

            _buttonSprite.SetActive(false);
            _buttonPos = _button.transform.localPosition;
        }

        public override void CompleteBg(GameObject go)
        {
            _go = go;
            if (_go != null)
            {
                _go.transform.localScale = Vector3.one;
                Transform btnTran = _go.transform.Find("Button");
                if (btnTran != null)
                {
                    if (activityInfo.definition.bgImgId == 0)
                    {
                        _buttonSprite.SetActive(false);
                    }
                    // Converts the background button's origin to world space and then into this
                    // panel's local space, so both buttons overlap even under different parents.
                    _button.transform.localPosition = transform.InverseTransformPoint(btnTran.TransformPoint(Vector3.zero));
                }
                else
                {
                    _buttonSprite.SetActive(true);
                    _button.transform.localPosition = _buttonPos;
                }
                RefreshShowName();
            }
        }

        private void RefreshShowName()
        {
            if (_go != null)
            {
                Transform group = _go.transform.Find("Group");
                if (group != null)
                {
                    // All markers are hidden first, then each reached tier turns on its own child;
                    // with targets 100 and 300 and step 300, both named children show.
                    NGUITools.SetActiveChildren(group.gameObject, false);
                    for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                    {
                        if (activityInfo.definition.childList[i] is ActivityPayPrizeDefinition def)
                        {
                            if (activityInfo.step >= def.payNum)
                            {
                                string showName;
                                // Tiers without a showName entry, or whose name has no child under
                                // Group, show nothing.
                                if (def.passHotData.TryGetValue("showName", out showName) && !string.IsNullOrEmpty(showName))
                                {
                                    Transform show = group.Find(showName);
                                    if (show != null)
                                    {
                                        show.gameObject.SetActive(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            // A static background, or one with a bgImgId, always uses the default button.
            // Otherwise the sprite is hidden only when the background has not arrived yet, and
            // CompleteBg decides the rest.
            if (activityInfo.definition.dynamicBg == 0 || activityInfo.definition.bgImgId != 0)
            {
                _buttonSprite.SetActive(true);
                _button.transform.localPosition = _buttonPos;
            }
            else
            {
                if (_go == null)
                {
                    _buttonSprite.SetActive(false);
                }
            }
            RefreshTime();
            // Init adds the per-second callback; OnDisable and OnDestory remove it.
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        private void SecondsInvoke()
        {
            RefreshTime();
        }

        private void RefreshTime()
        {
            string _timeLabelShow = string.Empty;
            ActivityManager.GetActivityTimeDes(out _timeLabelShow, activityInfo, false);

            _timeLabel.text = _timeLabelShow;
        }

        public override void OnDestory()
        {
            UIEventListener.Get(_button).onClick -= OnButtonClick;
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            _go = null;
            UIEventListener.Get(_button).onClick -= OnButtonClick;
            ActivityManager.OnPayAmountEvent -= OnPayAmountEvent;
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_button).onClick += OnButtonClick;
            ActivityManager.OnPayAmountEvent += OnPayAmountEvent;
        }

        private void OnPayAmountEvent(int obj)
        {
            RefreshShowName();
        }

        private void OnButtonClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ActivityPayPrizeStandPanel, activityInfo);
        }

        public override void Start()
        {
        }
    }
}
