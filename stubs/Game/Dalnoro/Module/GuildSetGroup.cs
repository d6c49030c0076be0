// Stand-in for the client's GuildSetGroup: a UI part; its parts are filled on Awake; drawing does nothing.
// Left empty: OnFightClick, OnChatInfoAdd, OnNoticeClick, OnDesClick, OnGuildNoticClick, OnRecruitClick, OnQuitClick, OnMailClick, OnSelectIndexChanged (src's patches replace them whole); ResetUI, OnGuildAttrChangeBack, OnGuildNoticeChanged (drawing).
using Dalnoro.App.Guild;
using Dalnoro.App.Chat;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildSetGroup : MonoBehaviour
    {
        private UIInput _desInput;
        private UIInput _noticeInput;
        private UIInput _fightInput;
        private IconLoad _icon;
        private GameObject _mailBtn;
        private GameObject _quitBtn;
        private GameObject _automaticObj;
        private TabBar _tabContainer;
        // In save mode the fight button sends the limit typed in; the first tab selection sends no setting.
        private bool _canFightSave;
        private bool _isFirst = true;

        public void Awake()
        {
            ViewParts.Fill(this);
            _tabContainer.OnSelectChanged += OnSelectIndexChanged;
            _tabContainer.Initialize();
        }

        public void ResetUI()
        {
        }

        public void OnFightClick(GameObject go)
        {
        }

        public void OnChatInfoAdd(ChatInfo info)
        {
        }

        public void OnNoticeClick(GameObject go)
        {
        }

        public void OnDesClick(GameObject go)
        {
        }

        public void OnGuildNoticClick(GameObject go)
        {
        }

        public void OnRecruitClick(GameObject go)
        {
        }

        public void OnQuitClick(GameObject go)
        {
        }

        public void OnMailClick(GameObject go)
        {
        }

        public void OnGuildAttrChangeBack()
        {
        }

        public void OnSelectIndexChanged(int index)
        {
        }

        // While shown, the group hears chat messages and the guild's settings answered, and its quit and mail buttons.
        public void OnDisable()
        {
            ChatManager.OnChatInfoAdd -= OnChatInfoAdd;
            GuildManager.OnGuildAttrChangeBack -= OnGuildAttrChangeBack;
            UIEventListener.Get(_quitBtn).onClick -= OnQuitClick;
            UIEventListener.Get(_mailBtn).onClick -= OnMailClick;
        }

        public void OnEnable()
        {
            ChatManager.OnChatInfoAdd += OnChatInfoAdd;
            GuildManager.OnGuildAttrChangeBack += OnGuildAttrChangeBack;
            UIEventListener.Get(_quitBtn).onClick += OnQuitClick;
            UIEventListener.Get(_mailBtn).onClick += OnMailClick;
        }

        public void OnGuildNoticeChanged(string name, GuildNameType type)
        {
        }
    }
}
