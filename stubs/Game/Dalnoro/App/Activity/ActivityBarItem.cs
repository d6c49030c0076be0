// Stand-in for the client's UI component ActivityBarItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityBarItem : MonoBehaviour
    {
        public object def;
        public byte type;
        public uint id;
        public bool hideAddButton;
        private Action<ActivityBarItem> _callBack;

        // Shows one title resource (type, id); its add button calls callBack with this item.
        public void Init(byte type, uint id, Action<ActivityBarItem> callBack = null, object def = null, bool hideAddButton = false)
        {
            this.type = type;
            this.id = id;
            _callBack = callBack;
            this.def = def;
            this.hideAddButton = hideAddButton;
        }

        public void OnAddClick()
        {
            _callBack?.Invoke(this);
        }
    }
}
