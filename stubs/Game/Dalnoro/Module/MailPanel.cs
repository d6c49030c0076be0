// Stand-in for the client's MailPanel: the mail panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnMailItemClick (click handler).
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Mail;
using Dalnoro.App.Notify;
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
            ViewParts.Fill(this);
        }

        // The list view of a mail type: the System list, else the Private one.
        private MailItemSV ListOf(byte type)
        {
            return type == MailType.System ? _mailSystemSv : _mailPlayerSv;
        }

        // The type's mail list is shown.
        private void ChangeToInfoView(byte type)
        {
            ListOf(type).gameObject.SetActive(true);
        }

        // The type has no mail: its list is hidden.
        private void ChangeToStartView(byte type)
        {
            ListOf(type).gameObject.SetActive(false);
        }

        private void OnMailItemClick(GameObject go, bool flag)
        {
        }

        // The server's mail list of a type goes into the panel's list.
        private void OnMailListFromServer(List<MailInfo> list, bool isFirst, byte type)
        {
            AddMailList(list, type);
        }

        // The client's rule is not shown here: no mail goes before another, so the list keeps its order.
        private int OnMailSort(MailItemInfo x, MailItemInfo y)
        {
            return 0;
        }

        // A red dot of the given notice type on target.
        private void ShowRedNotify(GameObject target, int type, string typeName, int posX, int posY)
        {
            NotifyInfo info = new NotifyInfo();
            info.attachObject = target;
            info.type = type;
            info.offsetX = posX;
            info.offsetY = posY;
            UIManager.ShowWidget(typeName, target.name + type, info);
        }

        // Asks the server for the next page of the type's mail after the last one held.
        private void StartLoadingNext(byte type)
        {
            isLoadingNext = true;
            _loadingPanel.SetActive(true);
            MailManager.RequestMailList(MailManager.GetLastMailId(type), 10, false, type);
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
