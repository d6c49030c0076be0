// Stand-in for the client's MailPanel: the mail panel; its patched methods have plain bodies.
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Mail;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using UnityEngine;
using wxb;

namespace Dalnoro.Module
{
    public class MailPanel : BasePanel
    {
        private TabBar _tabBar;
        private MailInfoPanel _mailInfoPanel;
        private UILabel _tipLabel;
        private GameObject _mailItem;
        private MailItemSV _mailSystemSv;
        private MailItemSV _mailPlayerSv;
        private UILabel _mailUnReadLabel;
        private Transform _systemBunGroup;
        private GameObject _deletePlayerAllBtn;
        private UILabel _titleLabel;
        private GameObject _deleteAllButton;
        private GameObject _getAllButton;
        private GameObject _loadingPanel;
        private bool isLoadingNext;
        private bool isWaitStartAni;

        public float maskAlpha = 0.8f;

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnNewNofity(byte arg1, int arg2, bool arg3)
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void Awake()
        {
        }

        public void InitNotify()
        {
        }

        public void UpdateMailCount()
        {
        }

        public byte GetCurrentType()
        {
            return default(byte);
        }

        public bool isContainMailId(MailInfo mailInfo)
        {
            return default(bool);
        }

        public void OnMailRemoved(MailInfo info)
        {
        }

        public void OnTabSelect(int index)
        {
        }

        public void SortList()
        {
        }

        public bool SelectFristItem()
        {
            return default(bool);
        }

        public void AddMailList(List<MailInfo> list, byte type)
        {
        }

        public void UpdatePerTime()
        {
        }

        public void UpdateLeftView(byte type)
        {
        }

        public void MailManager_OnMailAttachmentGet(MailInfo obj)
        {
        }

        public void MailManager_OnRemoveAllReadAndGetedMail(byte type)
        {
        }

        public void OnGetAllButtonClick(GameObject go)
        {
        }

        public void AddMailInfo(MailInfo info)
        {
        }

        public void StopLoadingNext(List<MailInfo> list)
        {
        }
    }
}
