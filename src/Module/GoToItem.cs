/*
 * Shows one task row in the "go to" list for a pile-prize activity: its description, optional
 * progress, remaining claim count, and a button that closes the list and jumps to another screen.
 * Init stores the prize info and draws it once. Server activity pushes and target updates for the
 * same definition id redraw it while the row is enabled.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GoToItem : IGameHotFixItemInterface
    {
        private UILabel _desLabel;
        private GameObject _btnGoTo;
        private uint _jumpId;
        private PilePrizeInfo _questInfo;
        private UILabel _limitLabel;
        private ActivityPilePrizeDefinition _def;

        public override void Awake()
        {
            _desLabel = this.transform.Find("ItemNameLabel").GetComponent<UILabel>();
            _btnGoTo = transform.Find("GoToButton").gameObject;
            _limitLabel = this.transform.Find("LimitLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// A zero tran value hides the go-to button and also leaves _jumpId at zero, which
        /// OnClickGoTo treats as no destination.
        /// </summary>
        public void Init(PilePrizeInfo info)
        {
            _desLabel.text = info.Definition.des;
            _def = info.Definition;
            _btnGoTo.SetActive(info.Definition.tran != 0);
            _jumpId = info.Definition.tran;
            _questInfo = info;
            RefreshStep();
        }

        /// <summary>
        /// The description is rebuilt from _def.des on every refresh, so the "(cur/end)" suffix is
        /// never appended twice. Progress is shown only when the owning activity's clearType2 is 0.
        /// </summary>
        private void RefreshStep()
        {
            if (_questInfo == null)
            {
                return;
            }
            long cur = 0;
            long end = 0;
            ActivityManager.activityPilePrizeHandler.GetActivityStep(_questInfo, ref cur, ref end);
            if (ActivityManager.GetActivityInfo(_questInfo.Definition.id).definition.clearType2 == 0)
            {
                _desLabel.text = _def.des + string.Format("({0}/{1})", cur.ToString(), end.ToString());
            }
            bool isShow = false;
            // The private _limit field of BaseChildActivityDefinition is read by reflection only
            // to decide whether to show the limit label; the count itself comes from
            // GetLimit()[0]. For example, with a limit of 5 and getTimes 7, 5 - 7 = -2 is clamped
            // to 0.
            int limitTime = System.Convert.ToInt32(ClassPrivateTool.GetPrivateField(_questInfo.Definition, "_limit", typeof(BaseChildActivityDefinition)));
            int[] limit = _questInfo.Definition.GetLimit();
            isShow = limitTime != 0;
            int max = limit[0];
            int gotTimes = _questInfo.getTimes;
            if (isShow)
            {
                int curNum = max - gotTimes;
                if(curNum<0)
                {
                    curNum = 0;
                }
                _limitLabel.gameObject.SetActive(true);
                _limitLabel.text = string.Format(LangDefined.GetText("限兑换次数:[c][00ff00]{0}[-][/c]"), curNum.ToString());
            }
            else
            {
                _limitLabel.gameObject.SetActive(false);
            }
        }
        public override void OnDisable()
        {
            UIEventListener.Get(_btnGoTo).onClick -= OnClickGoTo;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargeUpdate;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_btnGoTo).onClick += OnClickGoTo;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargeUpdate;
        }

        public override void OnDestory()
        {
        }

        private void OnClickGoTo(GameObject btn)
        {
            if (_jumpId > 0)
            {
                // Closes the go-to list before navigating, so the target screen is not left under
                // it.
                UIManager.HideModule("GoToPanel", true);
                PanelGoToUtil.GoTo(_jumpId);
            }
        }

        public override void Start()
        {
        }

        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            if(id==_def.id)
            {
                RefreshStep();
            }
        }

        private void OnTargeUpdate(PilePrizeInfo pilePrizeInfo)
        {
            if(pilePrizeInfo.Definition.id==_def.id)
            {
                RefreshStep();
            }
        }
    }
}
