/*
 * Lists the online-time reward tiers of the current activity and counts down to the next tier.
 * RefreshAll rebuilds the list from the activity's child definitions and resets _lastCantGetDef to
 * the definition the handler reports. RefreshTime runs every second through Tick and shows the
 * remaining seconds. When the countdown reaches zero, it rebuilds the list and moves past tiers
 * that can already be claimed. Every subscribed activity event triggers a full RefreshAll.
 */
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    class OnlineRewardCollectionPanel : IGameHotFixPanelInterface
    {
        HotfixList sv;
        private List<object> defList = new List<object>();

        private ActivityOnlineTimeDefinition _def;
        /// <summary>
        /// The tier the countdown targets; it becomes null when no tier is left, which stops the
        /// per-second tick.
        /// </summary>
        private ActivityOnlineTimeDefinition _lastCantGetDef;
        private ActivityInfo _info;
        private UILabel _timeLabel;

        public override void Awake()
        {
            sv = transform.AddComponent<HotfixList>();
            UnityEngine.GameObject prefab = transform.GetComponent<PrefabMount>().GetGameObject(typeof(OnlineRewardItem).Name);
            sv.itemObject = prefab;
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj=null, bool isResume=false)
        {            
            RefreshAll();
            RefreshTime();
        }
        /// <summary>
        /// 刷新显示
        /// </summary>
        public void RefreshAll()
        {
            defList.Clear();
            _info = null;
            // _info is filled through the out parameter. Without it the list is not
            // re-initialized.
            _def = ActivityManager.activityOnlineTimeHandler.GetOnlineDef(out _info);
            _lastCantGetDef = _def;
            if (_info != null)
            {
                foreach (var item in _info.definition.childList)
                {
                    defList.Add(item);
                }
                sv.InitListWithCache(defList);
            }
            // Removing before adding keeps one Tick registration, since OnEnable also adds one and
            // RefreshAll runs on every activity event.
            Tick.RemoveSecondsInvoke(RefreshTime);
            Tick.AddSecondsInvoke(RefreshTime);

        }
        public override void OnClose(UnityEngine.GameObject button = null)
        {
            
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnActivityStateChange -= OnActivityStateChange;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        public override void OnEnable()
        {
            Tick.AddSecondsInvoke(RefreshTime);
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnActivityStateChange += OnActivityStateChange;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }


        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }
        
        public void RefreshTime()
        {
            int count = 100;//防止死循环
            if (_lastCantGetDef != null)
            {
                // Remaining seconds are the tier's onlineTime minus today's online length; a tier
                // of 600 with 450 already online shows 150, formatted.
                long length = _lastCantGetDef.onlineTime - ActivityManager.activityOnlineTimeHandler.GetDayOnlineLength(_info);

                if (length <= 0)
                {
                    length = 0;
                    RefreshAll();
                    _timeLabel.text = TimeUtil.Format((uint)length);
                    // Each step uses the current tier's subId as the index of the next tier in
                    // childList. When subId is not below the list count, no tier remains and the
                    // target becomes null. After 100 steps the method returns with the target
                    // wherever the walk stopped.
                    while (_lastCantGetDef != null && ActivityManager.activityOnlineTimeHandler.IsCanGet(_info, _lastCantGetDef))
                    {
                        count--;
                        if (_info.definition.childList.Count > _lastCantGetDef.subId)
                        {
                            this._lastCantGetDef = _info.definition.childList[(int)_lastCantGetDef.subId] as ActivityOnlineTimeDefinition;
                        }
                        else
                        {
                            this._lastCantGetDef = null;
                        }
                        if (count <= 0)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    _timeLabel.text = TimeUtil.Format((uint)length);
                }
            }
            else
            {
                // Without a target, the tick is unregistered and 0 is shown; the next RefreshAll
                // or OnEnable registers it again.
                long length = 0;
                Tick.RemoveSecondsInvoke(RefreshTime);
                _timeLabel.text = TimeUtil.Format((uint)length);
            }
        }
        public void OnServicePushActivityChange(uint arg1, bool arg2)
        {
            RefreshAll();
        }
        private void OnGetActivityListInfo()
        {
            RefreshAll();
        }

        private void OnActivityStateChange()
        {
            RefreshAll();
        }
        
        private void OnGetActivityAwardEvent(uint arg1, uint arg2, string arg3)
        {
            RefreshAll();
        }
    }
}
