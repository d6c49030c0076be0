// Stand-in for the client's ToolActivityButtons: the main screen's activity buttons; its patched methods have plain bodies.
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
        }

        public void Init()
        {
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
        }

        public void RefreshActivity(Dalnoro.Module.ToolActivityButtonsInfo info)
        {
        }

        // A red dot of the given notice type on target (the NotifyRoundTip widget unless another is named).
        private void ShowRedNotify(GameObject target, int type, string typeName = null, int? posX = null, int? posY = null)
        {
            NotifyInfo info = new NotifyInfo();
            info.attachObject = target;
            info.type = type;
            info.offsetX = posX ?? 0;
            info.offsetY = posY ?? 0;
            UIManager.ShowWidget(typeName ?? "NotifyRoundTip", target.name + type, info);
        }
    }
}
