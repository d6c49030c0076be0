// Stand-in for the client's GuildSetGroup: a UI part; its parts are filled on Awake; drawing does nothing.
// While shown it hears the guild's texts changed (GuildManager.operateHandler.OnAlterGuild), is drawn anew (ResetUI), and
// its notice-edit, guild-war notice, motto, recruit and fight-limit buttons reach OnNoticeClick, OnGuildNoticClick,
// OnDesClick, OnRecruitClick and OnFightClick (_noticeBtn, _guildNoticBtn, _desBtn, _recruitBtn, _fightBtn: the stand-in's
// own names, after the handlers: src names none).
// Left empty: OnFightClick, OnChatInfoAdd, OnNoticeClick, OnDesClick, OnGuildNoticClick, OnRecruitClick, OnQuitClick,
// OnMailClick, OnSelectIndexChanged (src's patches replace them whole); ResetUI, OnGuildAttrChangeBack, OnGuildNoticeChanged
// (drawing).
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
        private GameObject _noticeBtn;
        private GameObject _guildNoticBtn;
        private GameObject _desBtn;
        private GameObject _recruitBtn;
        private GameObject _fightBtn;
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

        // While shown, the group hears chat messages, the guild's settings answered and its texts changed, and its buttons.
        public void OnDisable()
        {
            ChatManager.OnChatInfoAdd -= OnChatInfoAdd;
            GuildManager.OnGuildAttrChangeBack -= OnGuildAttrChangeBack;
            UIEventListener.Get(_quitBtn).onClick -= OnQuitClick;
            UIEventListener.Get(_mailBtn).onClick -= OnMailClick;
            UIEventListener.Get(_noticeBtn).onClick -= OnNoticeClick;
            UIEventListener.Get(_guildNoticBtn).onClick -= OnGuildNoticClick;
            UIEventListener.Get(_desBtn).onClick -= OnDesClick;
            UIEventListener.Get(_recruitBtn).onClick -= OnRecruitClick;
            UIEventListener.Get(_fightBtn).onClick -= OnFightClick;
            GuildManager.operateHandler.OnAlterGuild -= OnGuildNoticeChanged;
        }

        public void OnEnable()
        {
            ChatManager.OnChatInfoAdd += OnChatInfoAdd;
            GuildManager.OnGuildAttrChangeBack += OnGuildAttrChangeBack;
            UIEventListener.Get(_quitBtn).onClick += OnQuitClick;
            UIEventListener.Get(_mailBtn).onClick += OnMailClick;
            UIEventListener.Get(_noticeBtn).onClick += OnNoticeClick;
            UIEventListener.Get(_guildNoticBtn).onClick += OnGuildNoticClick;
            UIEventListener.Get(_desBtn).onClick += OnDesClick;
            UIEventListener.Get(_recruitBtn).onClick += OnRecruitClick;
            UIEventListener.Get(_fightBtn).onClick += OnFightClick;
            GuildManager.operateHandler.OnAlterGuild += OnGuildNoticeChanged;
            ResetUI();
        }

        public void OnGuildNoticeChanged(string name, GuildNameType type)
        {
        }
    }
}
