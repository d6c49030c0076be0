/*
 * Shows an activity with one claimable award. Init fills the name and description from the first
 * child definition, starts a per-second timer when the optional time label exists, and sets the
 * claim button's label and gray state from activityPeripheryHandler data. OnEnable and OnDisable
 * add and remove the award event and the click handler. The award event repeats the button logic
 * for this activity only. A click checks, in order, that data exists, that the award is not yet
 * claimed and that it can be claimed, before requesting it.
 */
namespace Dalnoro.Module
{
    using Qingame.Utils;
    using UnityEngine;
    using Dalnoro.App.Activity;
    using Dalnoro.App.UI;
    using Dalnoro.Defined;
    using Dalnoro.Hotfix;

    public class ActivityHeroModelPanel : IGameHotFixActivityPanelInterface
    {
        private UILabel _nameLabel;

        private UIWidget _getButton;

        private UILabel _getLabel;

        private UILabel _desLabel;

        private UILabel _timeLabel;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _nameLabel = base.transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = base.transform.Find("DesLabel").GetComponent<UILabel>();
            // TimeLabel is optional. The null-conditional leaves the field null when the child is
            // missing, and both Init and SecondsInvoke check for that before using it.
            _timeLabel = base.transform.Find("TimeLabel")?.GetComponent<UILabel>();
            _getButton = base.transform.Find("GetButton").GetComponent<UIWidget>();
            _getLabel = _getButton.transform.Find("GetLabel").GetComponent<UILabel>();
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            if (_timeLabel != null)
            {
                // Fills the label at once and then once every second. OnDisable and OnDestory both
                // unregister the callback.
                SecondsInvoke();
                Tick.AddSecondsInvoke(SecondsInvoke);
            }

            // Reads only the first child definition, and fills the text only when it is an
            // ActivityHeroModelDefintion.
            if (base.activityInfo.definition.childList.Count > 0)
            {
                ActivityHeroModelDefintion activityHeroModelDefintion = base.activityInfo.definition
                    .childList[0] as ActivityHeroModelDefintion;
                if (activityHeroModelDefintion != null)
                {
                    _desLabel.text = activityHeroModelDefintion.des;
                    _nameLabel.text = activityHeroModelDefintion.name;
                }
            }

            ActivityHeroModelData activityHeroModelData =
                HotfixActivityManager.activityPeripheryHandler.GetActivityByInfo(base.activityInfo);
            // Without data, the button is grayed and its label is left unchanged. With data, the
            // label shows the claimed state and the gray state follows CanGetAward.
            if (activityHeroModelData == null)
            {
                _getButton.SetGray(true);
            }
            else
            {
                _getLabel.text = activityHeroModelData.hasGet ? LangDefined.GetText("已领取") : LangDefined.GetText("领取");
                if (HotfixActivityManager.activityPeripheryHandler.CanGetAward(activityHeroModelData))
                {
                    _getButton.SetGray(false);
                }
                else
                {
                    _getButton.SetGray(true);
                }
            }
        }

        private void SecondsInvoke()
        {
            if (_timeLabel != null)
            {
                string time;
                ActivityManager.GetActivityTimeDes(out time, base.activityInfo,false);
                _timeLabel.text = time;
            }
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            ActivityManager.OnGetActivityAwardEvent -= OnGetAward;
            UIEventListener.Get(_getButton.gameObject).onClick -= OnGetClick;
        }

        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetAward;
            UIEventListener.Get(_getButton.gameObject).onClick += OnGetClick;
        }

        /// <summary>
        /// Repeats Init's button logic when an award result arrives for this panel's activity id.
        /// Results for other ids are ignored.
        /// </summary>
        private void OnGetAward(uint id, uint arg2, string arg3)
        {
            if (base.activityInfo != null && base.activityInfo.id == id)
            {
                ActivityHeroModelData data =
                    HotfixActivityManager.activityPeripheryHandler.GetActivityByInfo(base.activityInfo);
                if (data == null)
                {
                    _getButton.SetGray(true);
                }
                else
                {
                    _getLabel.text = data.hasGet ? LangDefined.GetText("已领取") : LangDefined.GetText("领取");
                    if (HotfixActivityManager.activityPeripheryHandler.CanGetAward(data))
                    {
                        _getButton.SetGray(false);
                    }
                    else
                    {
                        _getButton.SetGray(true);
                    }
                }
            }
        }

        private void OnGetClick(GameObject go)
        {
            // Checks run in order: no data, already claimed, then not eligible. Only when all
            // three pass is the award requested with the first child's subId.
            ActivityHeroModelData data = HotfixActivityManager.activityPeripheryHandler.GetActivityByInfo(base.activityInfo);
            if (data == null)
            {
                UIManager.ShowFloatTips("未达到活动要求");
            }
            else if (data.hasGet)
            {
                UIManager.ShowFloatTips("奖励已领取");
            }
            else if (!HotfixActivityManager.activityPeripheryHandler.CanGetAward(data))
            {
                UIManager.ShowFloatTips("未达到活动要求");
            }
            else
            {
                ActivityManager.ReqGetActivityAward(base.activityInfo.id, base.activityInfo.definition.childList[0].subId);
            }
        }

        public override void Start()
        {
        }
    }
}
