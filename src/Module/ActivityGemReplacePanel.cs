/*
 * Hosts the gem-replacement activity. Awake wraps each child named Group0, Group1 and so on as an
 * ActivityGemReplaceGroup that shares the panel's TextureMount. Init clears the handler's
 * selections, fills the entries from the activity definition's child list and starts a
 * once-per-second time label. ActivityListInfoToReset swaps in fresh activity info and fills the
 * entries again. Only Init adds the second timer, and OnDisable and OnDestory remove it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;
using Tick = Qingame.Utils.Tick;

namespace Dalnoro.Module
{
    public class ActivityGemReplacePanel : IGameHotFixActivityPanelInterface
    {
        private List<ActivityGemReplaceGroup> _groupList = new List<ActivityGemReplaceGroup>();

        private UILabel _timeLabel;
        private GameObject _helpButton;

        public override void ActivityListInfoToReset()
        {
            // The info is fetched again by id and written into the host panel's private
            // _activityInfo field before the entries are filled again. If no info is found, the
            // entries are refilled from the current info.
            if (activityInfo != null)
            {
                ActivityInfo info = ActivityManager.GetActivityInfo(activityInfo.id);
                if (info != null)
                {
                    panel.SetPrivateField("_activityInfo", info);
                }
            }

            RefreshUI();
        }

        public override void Awake()
        {
            Transform parent = transform.Find("Group");
            TextureMount mount = transform.GetComponent<TextureMount>();
            // Children are found by the names Group0 to GroupN-1, where N is the child count, so
            // they must be named in that sequence.
            for (int i = 0; i < parent.childCount; i++)
            {
                HotfixItem hotfixItem = parent.Find("Group" + i).AddComponent<HotfixItem>();
                hotfixItem.InitWithHotfixName(typeof(ActivityGemReplaceGroup).Name);
                ActivityGemReplaceGroup group = hotfixItem.panel as ActivityGemReplaceGroup;
                group.mount = mount;
                _groupList.Add(group);
            }

            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _helpButton = transform.Find("HelpButton").gameObject;
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            ActivityGemReplaceHandler handler = HotfixActivityManager.activityGemReplaceHandler;
            // Selections are cleared before the entries are filled, because each entry reads them
            // from the handler.
            handler.ClearSelect();
            RefreshUI();
            RefreshTime();
            // The timer added here is removed in OnDisable and OnDestory.
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        private void SecondsInvoke()
        {
            RefreshTime();
        }

        private void RefreshTime()
        {
            if (activityInfo != null)
            {
                string statusText = string.Empty;
                ActivityManager.GetActivityTimeDes(out statusText, activityInfo, true);
                _timeLabel.text = statusText;
            }
        }

        private void RefreshUI()
        {
            // Entry i takes child definition i. Definitions beyond the number of entries are
            // skipped, and entries beyond the definitions are hidden.
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityGemReplaceDefinition def =
                    activityInfo.definition.childList[i] as ActivityGemReplaceDefinition;
                if (i < _groupList.Count)
                {
                    _groupList[i].gameObject.SetActive(true);
                    _groupList[i].Init(activityInfo, def);
                }
            }

            for (int i = activityInfo.definition.childList.Count; i < _groupList.Count; i++)
            {
                _groupList[i].gameObject.SetActive(false);
            }
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);

            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
        }

        private void OnHelpClick(GameObject go)
        {
            // Opens the description panel with the text definition keyed ActivityGemReplace.
            UIManager.ShowModule("DesPanel",
                TextDefined.GetInstance().GetDefinition("ActivityGemReplace"));
        }

        public override void Start()
        {
        }
    }
}
