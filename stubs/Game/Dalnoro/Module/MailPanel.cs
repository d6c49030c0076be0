// Stand-in for the client's MailPanel: the mail panel; its parts are filled on Awake and its patched methods have plain bodies.
// The get-all button takes the shown type's attachments (OnGetAllButtonClick); attachments taken reach
// MailManager_OnMailAttachmentGet; the delete-all button removes the shown type's read mails (its answer reaches
// MailManager_OnRemoveAllReadAndGetedMail). Mails MailManager adds or removes reach AddMailInfo and OnMailRemoved.
// Left empty: OnMailItemClick (drawing: the mail clicked shown in the info part); OnNewNofity, Init, InitNotify, UpdateMailCount, GetCurrentType, OnTabSelect,
// SelectFristItem, UpdateLeftView, MailManager_OnMailAttachmentGet, OnGetAllButtonClick, StopLoadingNext (src's patch replaces them
// whole); UpdatePerTime (the client's per-frame paging check while the list is dragged; nothing here calls it each frame).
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

        // Stops listening to the tabs and the mail manager.
        public void OnDisable()
        {
            _tabBar.OnSelectChanged -= OnTabSelect;
            MailManager.OnMailListFromServer -= OnMailListFromServer;
            MailManager.OnNewMail -= OnNewNofity;
            MailManager.OnMailAttachmentGet -= MailManager_OnMailAttachmentGet;
            MailManager.OnMailAdded -= AddMailInfo;
            MailManager.OnMailRemoved -= OnMailRemoved;
            MailManager.OnRemoveAllReadAndGetedMail -= MailManager_OnRemoveAllReadAndGetedMail;
        }

        // A tab selected shows its mail list; the server's mail lists, new mail and attachments taken reach the panel.
        public void OnEnable()
        {
            _tabBar.OnSelectChanged += OnTabSelect;
            MailManager.OnMailListFromServer += OnMailListFromServer;
            MailManager.OnNewMail += OnNewNofity;
            MailManager.OnMailAttachmentGet += MailManager_OnMailAttachmentGet;
            MailManager.OnMailAdded += AddMailInfo;
            MailManager.OnMailRemoved += OnMailRemoved;
            MailManager.OnRemoveAllReadAndGetedMail += MailManager_OnRemoveAllReadAndGetedMail;
        }

        public void OnNewNofity(byte arg1, int arg2, bool arg3)
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        // The prefab's parts; its tab bar has four tabs (System, Guild, Private, GM), none picked yet; the get-all and
        // delete-all buttons.
        public void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_getAllButton).onClick += OnGetAllButtonClick;
            UIEventListener.Get(_deleteAllButton).onClick += go => MailManager.RemoveAllReadAndGetedMail(GetCurrentType());
            for (int i = 0; i < 4; i++)
            {
                _tabBar.transform.Find("item" + i);
            }
            _tabBar.Initialize("item", -1);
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

        // The server's mail list of a type goes into the panel's list; the next page asked for ends the loading.
        private void OnMailListFromServer(List<MailInfo> list, bool isFirst, byte type)
        {
            if (isLoadingNext)
            {
                StopLoadingNext(list);
                return;
            }
            AddMailList(list, type);
        }

        // Mail with attachments not yet taken goes first, then the newer (higher id) first; as src's own copy of the rule
        // (HotMailPanel.HotfixOnMailSort) orders them.
        private int OnMailSort(MailItemInfo x, MailItemInfo y)
        {
            if (x == null)
            {
                return y == null ? 0 : 1;
            }
            if (y == null)
            {
                return -1;
            }
            if (x.mailInfo.isGot != y.mailInfo.isGot)
            {
                return x.mailInfo.isGot ? 1 : -1;
            }
            return y.mailInfo.id.CompareTo(x.mailInfo.id);
        }

        // A red dot of the given notice type on target.
        private void ShowRedNotify(GameObject target, int type, string typeName, int posX, int posY)
        {
            NotifyInfo.Show(typeName, target.name + type, target, type, posX, posY);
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

        // Whether the mail's type list (System or Private) already holds the mail.
        public bool isContainMailId(MailInfo mailInfo)
        {
            List<MailItemInfo> list = ListOf(mailInfo.type).datasList;
            return list != null && list.FindIndex(x => x.DataId() == mailInfo.id) >= 0;
        }

        // The mail leaves its type's list; the list asks for the next page when five or fewer rows are left.
        public void OnMailRemoved(MailInfo info)
        {
            MailItemSV sv = ListOf(info.type);
            if (sv.datasList != null)
            {
                sv.RemoveInfo(sv.datasList.Find(x => x.DataId() == info.id));
            }
            if (MailManager.canLoadNextPage || (sv.datasList != null && sv.datasList.Count > 0))
            {
                ChangeToInfoView(info.type);
            }
            else
            {
                ChangeToStartView(info.type);
            }
            if (!isLoadingNext && MailManager.canLoadNextPage && (sv.datasList == null || sv.datasList.Count <= 5))
            {
                StartLoadingNext(info.type);
            }
            UpdateMailCount();
        }

        public void OnTabSelect(int index)
        {
        }

        // The shown type's list in the client's order.
        public void SortList()
        {
            List<MailItemInfo> list = ListOf(GetCurrentType()).datasList;
            if (list != null)
            {
                list.Sort(OnMailSort);
            }
        }

        public bool SelectFristItem()
        {
            return default(bool);
        }

        // The type's mails not listed yet join its list, which is sorted and shown.
        public void AddMailList(List<MailInfo> list, byte type)
        {
            MailItemSV sv = ListOf(type);
            if (sv.datasList == null)
            {
                sv.datasList = new List<MailItemInfo>();
            }
            foreach (MailInfo info in list)
            {
                if (info.type == type && !isContainMailId(info))
                {
                    sv.datasList.Add(new MailItemInfo(info));
                }
            }
            sv.datasList.Sort(OnMailSort);
            ChangeToInfoView(type);
            sv.Init(sv.datasList, isWaitStartAni ? 0 : -1, false);
            isWaitStartAni = false;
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

        // The type's list is sorted again and the counts updated.
        public void MailManager_OnRemoveAllReadAndGetedMail(byte type)
        {
            MailItemSV sv = ListOf(type);
            if (sv.datasList != null)
            {
                sv.datasList.Sort(OnMailSort);
                sv.Init(sv.datasList, -1, false);
            }
            UpdateMailCount();
        }

        public void OnGetAllButtonClick(GameObject go)
        {
        }

        // A new mail goes into its type's list, unless it is there already.
        public void AddMailInfo(MailInfo info)
        {
            if (isContainMailId(info))
            {
                return;
            }
            MailItemSV sv = ListOf(info.type);
            if (sv.datasList == null)
            {
                sv.datasList = new List<MailItemInfo>();
            }
            sv.datasList.Insert(0, new MailItemInfo(info));
            sv.datasList.Sort(OnMailSort);
            ChangeToInfoView(info.type);
            sv.Init(sv.datasList, -1, false);
        }

        public void StopLoadingNext(List<MailInfo> list)
        {
        }
    }
}
