// Stand-in for the client's HotfixListItem: the component of a HotfixList cell, hosting its hot-fix list item class.
using System;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class HotfixListItem : MonoBehaviour
    {
        public string hotfixName;
        public IGameHotFixListItemInterface _item;

        internal void Bind(string name)
        {
            hotfixName = name;
            Type type = HotfixItem.FindHotfixType(name);
            if (type == null || !typeof(IGameHotFixListItemInterface).IsAssignableFrom(type))
            {
                Debug.LogError("HotfixListItem: no hot-fix list item class named " + name);
                return;
            }
            _item = (IGameHotFixListItemInterface)Activator.CreateInstance(type);
            HotfixItem.Attach(this, _item);
        }

        internal void SetData(object data, int index)
        {
            if (_item == null)
            {
                return;
            }
            _item.info = data;
            _item.dataIndex = index;
            _item.Init(data);
            _item.RefreshUI();
        }

        private void OnEnable()
        {
            if (_item != null)
            {
                _item.OnEnable();
            }
        }

        private void Start()
        {
            if (_item != null)
            {
                _item.Start();
            }
        }

        private void OnDisable()
        {
            if (_item != null)
            {
                _item.OnDisable();
            }
        }

        private void OnDestroy()
        {
            if (_item != null)
            {
                _item.OnDestory();
            }
        }
    }
}
