/*
 * Shows the create-room button with a cooldown measured from GearManager.roomTime against server
 * time. Init and the per-second callback compare the elapsed seconds with gearCreateRoomCD. While
 * the cooldown runs, they grey the button and show the remaining time. The tick removes itself
 * when the cooldown ends, and OnDisable and OnDestory also remove it. A click rechecks the
 * cooldown before requesting the room and closing GearRoomPanel.
 */
using UnityEngine;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Gear;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Module
{
    /// <summary>
    /// 创建房间的界面
    /// </summary>
    public class GearRoomCreate : IGameHotFixItemInterface
    {
        private UISprite _confirmBtn;
        private UILabel _cdLabel;

        public override void Awake()
        {
            _confirmBtn = transform.Find("ConfirmBtn").GetComponent<UISprite>();
            _cdLabel = transform.Find("CdLabel").GetComponent<UILabel>();
        }

        public void Init()
        {
            // Removed first so that calling Init again does not register the tick twice.
            Tick.RemoveSecondsInvoke(SecondsInvoke);

            var time = (long)(TimeManager.GetServerLocalDateTime() - GearManager.roomTime).TotalSeconds;
            // The comparison is strict, so at exactly the cooldown the button is still grey; for
            // example, a 60-second cooldown with 45 seconds elapsed shows 15 seconds left.
            if (time > HotProjectDefined.gearCreateRoomCD)
            {
                _cdLabel.gameObject.SetActive(false);
                _confirmBtn.SetGray(false);
            }
            else
            {
                _cdLabel.gameObject.SetActive(true);
                _confirmBtn.SetGray(true);
                _cdLabel.text = TimeUtil.Format((uint)(HotProjectDefined.gearCreateRoomCD - time));

                Tick.AddSecondsInvoke(SecondsInvoke);
            }
        }

        /// <summary>
        /// Runs every second while the cooldown lasts, repeating Init's check so the label counts
        /// down and the button unlocks on time.
        /// </summary>
        private void SecondsInvoke()
        {
            var time = (long)(TimeManager.GetServerLocalDateTime() - GearManager.roomTime).TotalSeconds;
            if (time > HotProjectDefined.gearCreateRoomCD)
            {
                _cdLabel.gameObject.SetActive(false);
                _confirmBtn.SetGray(false);
                Tick.RemoveSecondsInvoke(SecondsInvoke);
            }
            else
            {
                _cdLabel.text = TimeUtil.Format((uint)(HotProjectDefined.gearCreateRoomCD - time));
            }
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);

            UIEventListener.Get(_confirmBtn.gameObject).onClick -= OnConfirmClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_confirmBtn.gameObject).onClick += OnConfirmClick;
        }

        private void OnConfirmClick(GameObject go)
        {
            // The click handler stays attached while the button is grey, so the cooldown is
            // checked again here.
            var time = (long)(TimeManager.GetServerLocalDateTime() - GearManager.roomTime).TotalSeconds;
            if (time > HotProjectDefined.gearCreateRoomCD)
            {
                GearManager.ReqCreateRoom();
                UIManager.HideModule(HotfixUIModuleName.GearRoomPanel, true);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("冷却中,无法创建"));
            }
        }

        public override void Start()
        {
        }
    }
}
