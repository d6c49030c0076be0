// Stand-in for the client's EnterLoginPanel: the channel login screen; its parts are filled on Awake. BasePanel's Init (the form
// UIManager calls) hands the module's argument, the channel login types, to the panel's own Init, which shows a button per type,
// a child of _loginGrid named after its type (the stand-in's own names, as src names none); a button's click chooses its type
// (ParseUserSelect), which signs in through the channel (ChannelManager.Login).
// Left empty: OnEnable, OnDisable (Unity messages: src's patches wire the panel's own clicks; the type buttons are wired by Init).
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using UnityEngine;

namespace Dalnoro.Module
{
    public class EnterLoginPanel : BasePanel
    {
        private UIToggle _userToggle;
        private Transform _loginGrid;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            Init(obj);
        }

        public void Init(object obj = null)
        {
            foreach (Transform button in _loginGrid)
            {
                button.gameObject.SetActive(false);
            }
            foreach (string type in (List<string>)obj)
            {
                GameObject button = _loginGrid.Find(type).gameObject;
                button.SetActive(true);
                UIEventListener.Get(button).onClick = OnLoginTypeClick;
            }
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        private void OnLoginTypeClick(GameObject go)
        {
            ParseUserSelect(go.name);
        }

        public void ParseUserSelect(string type)
        {
            ChannelManager.Login(type);
        }
    }
}
