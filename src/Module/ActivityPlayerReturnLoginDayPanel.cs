/*
 * Hosts a fixed set of login-day entries that already exist as children of Items. Awake attaches
 * an entry component to each child. RefresList builds one ActivityLoginDayInfo per child
 * definition of the activity and hands them out by position. Children beyond the number of
 * definitions are hidden, and definitions beyond the number of children are not shown. The count
 * label comes from the activity's award dictionary on Init and on each award event, and from the
 * refetched info's step on ActivityListInfoToReset.
 */
using Dalnoro.Mount;
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class ActivityPlayerReturnLoginDayPanel : IGameHotFixActivityPanelInterface
    {
        UILabel _desLabel;
        UILabel _loginDayCountLabel;
        PrefabMount _prefabMount;
        Transform _itemsTr;
        List<ActivityLoginDayInfo> _infoList = new List<ActivityLoginDayInfo>();
        List<ActivityPlayerReturnLoginDayItem> items;

        public override void Awake()
        {
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _loginDayCountLabel = transform.Find("GetedTimes/TimesLabel").GetComponent<UILabel>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            _itemsTr = transform.Find("Items").transform;

            items = new List<ActivityPlayerReturnLoginDayItem>();
            // Each existing child gets one entry component, so the number of children caps how
            // many definitions can appear.
            for (var i = 0; i < _itemsTr.childCount; i++)
            {
                ActivityPlayerReturnLoginDayItem item = _itemsTr.GetChild(i).AddHotfixItemComponent<ActivityPlayerReturnLoginDayItem>();
                items.Add(item);
            }
        }

        public override void Init(ActivityInfo info)
        {
            // Only the description comes from the parameter. The list and the count read the
            // inherited activityInfo.
            _desLabel.text = info.definition.des;
            RefresList();
            _loginDayCountLabel.text = string.Format(LangDefined.GetText("{0}次"), activityInfo.getAwardDict.Count.ToString());
        }

        void RefresList()
        {
            _infoList.Clear();
            int index = -1;
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityLoginDayInfo info = new ActivityLoginDayInfo();
                info.activityInfo = activityInfo;
                info.activityDef = (activityInfo.definition.childList[i] as ActivityLoginDayDefinition);
                if (index == -1 && !ActivityManager.IsGetAwardOver(activityInfo, info.activityDef))
                    index = i;
                _infoList.Add(info);
            }

            // Entries are matched to definitions by position. Each shown entry is initialised,
            // which redraws it immediately.
            for (int i = 0; i < items.Count; i++)
            {
                if (_infoList.Count > i)
                {
                    items[i].gameObject.SetActive(true);
                    items[i].Init(_infoList[i]);
                }
                else
                {
                    items[i].gameObject.SetActive(false);
                }
            }
        }

        public override void ActivityListInfoToReset()
        {
            if (activityInfo != null)
            {
                // The activity is refetched by id. If the manager returns null, the panel keeps
                // its current display.
                ActivityInfo info = ActivityManager.GetActivityInfo(activityInfo.id);
                if (info != null)
                {
                    _loginDayCountLabel.text = string.Format(LangDefined.GetText("{0}次"), info.step);
                    RefresList();
                }
            }
        }

        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        public override void OnDisable()
        {
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            // Only the count label is updated here. Each entry redraws itself from the same event.
            if (activityInfo != null)
            {
                _loginDayCountLabel.text = string.Format(LangDefined.GetText("{0}次"), activityInfo.getAwardDict.Count.ToString());
            }
        }
        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
