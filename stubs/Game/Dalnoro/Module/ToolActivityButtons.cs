// Stand-in for the client's ToolActivityButtons: the main screen's activity buttons; its patched methods have plain bodies.
// Awake pairs each activity type button under "ActivityButton" with its info; Init refreshes each pair; a pair's
// refresh shows the first activity of its button's type (and sub-type) that is showing, else hides the button; a click
// opens its activity's panel.
// Left empty: RefreshGrid (laying out the buttons); OnEnable, OnDisable (the client's own listeners; src's patches read
// only prefab parts after them).
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Version;
using Dalnoro.Enums;
using Dalnoro.Mount;
using UnityEngine;
using wxb;

namespace Dalnoro.Module
{
    public class ToolActivityButtons : MonoBehaviour
    {
        private Dictionary<string, ToolActivityButtonsInfo> _dict;

        public void Awake()
        {
            _dict = new Dictionary<string, ToolActivityButtonsInfo>();
            Transform strip = transform.Find("ActivityButton");
            for (int i = 0; i < strip.childCount; i++)
            {
                ActivityTypeButton button = strip.GetChild(i).GetComponent<ActivityTypeButton>();
                if (button != null)
                {
                    _dict[button.name] = new ToolActivityButtonsInfo(button);
                }
            }
        }

        public void Init()
        {
            foreach (ToolActivityButtonsInfo info in new List<ToolActivityButtonsInfo>(_dict.Values))
            {
                RefreshActivity(info);
            }
        }

        public void RefreshGrid()
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }

        public void ClickButton(Dalnoro.Module.ToolActivityButtonsInfo info)
        {
            if (info.activityInfo != null && !string.IsNullOrEmpty(info.activityInfo.definition.panelName))
            {
                UIManager.ShowModule(info.activityInfo.definition.panelName, info.activityInfo);
            }
        }

        public void RefreshActivity(Dalnoro.Module.ToolActivityButtonsInfo info)
        {
            List<ActivityInfo> list = string.IsNullOrEmpty(info.button.subType)
                ? ActivityManager.GetActivityListByType(info.button.type, true)
                : ActivityManager.GetActivityListByTypeAndSubType(info.button.type, info.button.subType, true);
            ActivityInfo shown = list.Find(p => ActivityManager.IsShowActivity(p) == TransientState.start);
            if (shown != null)
            {
                info.Init(shown);
            }
            else
            {
                info.button.gameObject.SetActive(false);
            }
        }

        // A red dot of the given notice type on target (the NotifyRoundTip widget unless another is named).
        private void ShowRedNotify(GameObject target, int type, string typeName = null, int? posX = null, int? posY = null)
        {
            NotifyInfo.Show(typeName ?? "NotifyRoundTip", target.name + type, target, type, posX ?? 0, posY ?? 0);
        }
    }
}
