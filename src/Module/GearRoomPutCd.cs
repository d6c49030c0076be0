/*
 * Counts down on the put button until the player may disband the room as leader or exit it as a
 * member. Init picks the cooldown and start time by role, shows the time left and registers a
 * per-second tick. SecondsInvoke updates the label until the cooldown has passed, then hides it
 * and unregisters. Disable and destroy also unregister the tick.
 */
using Qingame.Utils;
using System;
using UnityEngine;
using Dalnoro.App.Gear;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GearRoomPutCd : IGameHotFixItemInterface
    {
        private UILabel _uiLabel;

        private DateTime _startTime;
        private uint _cd;
        public override void Awake()
        {
            _uiLabel = transform.Find("CdLabel").GetComponent<UILabel>();
        }

        public void Init()
        {
            // Removing the tick first means repeated Init calls never register SecondsInvoke
            // twice.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            // The label starts hidden and stays hidden when there is no room, the player is not in
            // it, or the cooldown has already passed.
            _uiLabel.gameObject.SetActive(false);
            if (GearManager.roomInfo != null)
            {
                var myInfo = GearManager.GetRoomUserInfo(UserManager.roleId);
                if (myInfo != null)
                {
                    if (myInfo.isLeader)
                    {
                        _cd = HotProjectDefined.gearDissolveRoomCD;
                        _startTime = GearManager.roomTime;
                    }
                    else
                    {
                        _cd = HotProjectDefined.gearExitRoomCD;
                        _startTime = GearManager.joinTime;
                    }
                    // Seconds elapsed on the server clock since the room was created, for the
                    // leader, or joined, for a member. Example: with a cooldown of 300 and a start
                    // 120 seconds ago, the label shows 180 and ticks down.
                    long nowTime = (long)(TimeManager.GetServerLocalDateTime() - _startTime).TotalSeconds;
                    if (nowTime < _cd)
                    {
                        _uiLabel.gameObject.SetActive(true);
                        _uiLabel.text = TimeUtil.Format((uint)(_cd - nowTime), false, false);
                        Tick.AddSecondsInvoke(SecondsInvoke);
                    }
                }
            }
        }

        private void SecondsInvoke()
        {
            // Same elapsed-time check as Init. Once elapsed reaches the cooldown, the label hides
            // and ticking stops.
            long nowTime = (long)(TimeManager.GetServerLocalDateTime() - _startTime).TotalSeconds;
            if (nowTime < _cd)
            {
                _uiLabel.text = TimeUtil.Format((uint)(_cd - nowTime), false, false);
            }
            else
            {
                _uiLabel.gameObject.SetActive(false);
                Tick.RemoveSecondsInvoke(SecondsInvoke);
            }
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        /// <summary>
        /// OnEnable does not restart the tick, so counting resumes only at the next Init, which
        /// GearMainRoomGroup calls from RefreshUI.
        /// </summary>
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
    }
}
