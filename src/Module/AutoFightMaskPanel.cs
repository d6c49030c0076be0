/*
 * Shows a blocking overlay while automatic challenges run, with the completed count and a stop
 * button. Init takes the count as a boxed int, or reads it from the shared auto handler. It also
 * reopens the stop confirmation if the handler says one was pending. Stop sets that flag and asks
 * for confirmation; confirming clears the flag, stops the auto run and hides this panel, while
 * cancelling only clears the flag.
 */
using System;
using Qingame;
using Qingame.Utils;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class AutoFightMaskPanel : IGameHotFixPanelInterface
    {
        private UILabel _desLabel;
        private GameObject _stopBtn;
        private GameObject _maskGo;

        private void GenAwake()
        {
            _desLabel = transform.Find("Bg/_desLabel").GetComponent<UILabel>();
            _stopBtn = transform.Find("Bg/_stopBtn").gameObject;
            _maskGo = transform.Find("_maskGo").gameObject;
        }

        public override void Awake()
        {
            GenAwake();
            maskClickClose = false;
        }

        private int clickCount;

        public override void Init(object obj = null, bool isResume = false)
        {
            clickCount = 0;

            // An int argument overrides the handler's count; any other value, including null,
            // falls back to autoHandler.count.
            if (obj is int)
            {
                int number = Convert.ToInt32(obj);
                _desLabel.text = string.Format(LangDefined.GetText("正在自动挑战({0})"), number);
            }
            else
            {
                int completeRankNumber = HotfixHeroPathDreamManager.autoHandler.count;
                _desLabel.text = string.Format(LangDefined.GetText("正在自动挑战({0})"), completeRankNumber);
            }

            // isOpenAlertPanel lets a pending stop question survive the overlay being reopened;
            // the confirm and cancel handlers reset it.
            if (HotfixHeroPathDreamManager.autoHandler.isOpenAlertPanel)
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("是否停止自动战斗"), OnClickConfirm, OnClickCancel, null, null, null, null, null);                
            }
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_stopBtn).onClick -= OnClickStop;
        }

        /// <summary>
        /// The stop-button handler is added on enable and removed in OnDisable, keeping one handler
        /// per enable.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_stopBtn).onClick += OnClickStop;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {

        }

        public void OnClickStop(GameObject btn)
        {
            HotfixHeroPathDreamManager.autoHandler.isOpenAlertPanel = true;
            UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("是否停止自动战斗"), OnClickConfirm, OnClickCancel, null, null, null, null, null);
        }

        /// <summary>
        /// The flag is cleared before stopping, so the next Init does not bring the alert back.
        /// </summary>
        public void OnClickConfirm(object obj)
        {
            HotfixHeroPathDreamManager.autoHandler.isOpenAlertPanel = false;
            HotfixHeroPathDreamManager.autoHandler.Stop();
            UIManager.HideModule(HotfixUIModuleName.AutoFightMaskPanel, true);
        }

        public void OnClickCancel(object obj)
        {
            HotfixHeroPathDreamManager.autoHandler.isOpenAlertPanel = false;
        }
    }
}
