/*
 * Shows one fortress's health and its defender slots, plus a detail area with the hero formation
 * of a selected defender. Init stores the fortress, requests its members and hides the details.
 * RefreshUI runs when OnRequestMember arrives for this fortress, and on sign-in, sign-out,
 * fortress changes and user changes. It fills each slot item from the fortress's userlist.
 * Clicking a slot opens the details for that user, and a later OnMirrorRes reply reloads the
 * formation when the user's mirror data arrives. The close button dispatches a null fortress
 * through DispatchShowFortFormation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Util;

namespace Dalnoro.Module
{
    public class GuildWarNewFormationPanel : IGameHotFixPanelInterface
    {
        private UILabel _bloodLabel;
        private UIProgressBar _bloodBar;
        private UILabel _dataLabel;
        private UILabel _nameLabel;
        /// <summary>
        /// Built once in Awake, with one entry per child of DefenceContainer in child order.
        /// </summary>
        private List<GuildWarNewDefenceUserItem> _items = new List<GuildWarNewDefenceUserItem>();
        private GameObject _detailsContainer;
        private GameObject _clickContainer;
        private GuildWarHeroFormationItem _item;
        private GuildWarNewFortInfo _info;

        public GuildWarNewFortInfo Info
        {
            get
            {
                return _info;
            }
        }

        private GuildWarNewUserInfo _selectUserInfo;
        private GameObject _closeBtn;

        public override void Awake()
        {
            _bloodLabel = transform.Find("BloodLabel").GetComponent<UILabel>();
            _bloodBar= transform.Find("BloodBar").GetComponent<UIProgressBar>();
            _dataLabel = transform.Find("DateLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            var defenceContainer = transform.Find("DefenceContainer");
            // Each child must be named GuildWarNewDefenceUserItem followed by its index from 0 to
            // childCount-1. A missing name makes Find return null and the chain throw.
            for (int i = 0; i < defenceContainer.childCount; i++)
            {
                _items.Add(defenceContainer.Find("GuildWarNewDefenceUserItem" + i).gameObject.AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildWarNewDefenceUserItem).Name).panel as GuildWarNewDefenceUserItem);
            }
            _closeBtn = transform.Find("CloseBtn").gameObject;
            _detailsContainer = transform.Find("DetailsContainer").gameObject;
            _clickContainer = _detailsContainer.transform.Find("ClickContainer").gameObject;
            _item = _detailsContainer.transform.Find("GuildWarHeroFormationItem").gameObject.AddComponent<GuildWarHeroFormationItem>();
            // The formation item's _iconSize is set to 6400 through SetPrivateField before it is
            // first used.
            _item.SetPrivateField("_iconSize", 6400);
            _detailsContainer.SetActive(false);
        }

        
        /// <summary>
        /// obj must be a GuildWarNewFortInfo. The slots are drawn later, in OnRequestMember, and
        /// the details are hidden so an earlier selection does not stay visible.
        /// </summary>
        public override void Init(object obj=null, bool isResume = false)
        {

            _info = obj as GuildWarNewFortInfo;

            GuildWarNewManager.RequestMember(_info.isMy, _info.pos,true);
            _detailsContainer.SetActive(false);
        }


        private void RefreshUI()
        {
            _dataLabel.text = GuildWarNewManager.GetPosName(_info.pos);
            _nameLabel.text = _info.defintion.name;
            _bloodLabel.text = _info.blood + "/" + _info.bloodMax;
            _bloodBar.value = (float)_info.blood / (float)_info.bloodMax;


           

            // Each slot is filled from userlist at the same index. Slots past the users but below
            // guildWarDefenceNum stay visible as empty slots, and the rest are hidden. For
            // example, with 5 children, 3 allowed defenders and 1 user, slot 0 is filled, slots
            // 1-2 are empty and slots 3-4 are off.
            for (int i = 0; i < _items.Count; i++)
            {
                GuildWarNewDefenceUserItem item = _items[i];
                
                if (i < _info.userlist.Count)
                {
                    item.gameObject.SetActive(true);
                    item.Init(_info.userlist[i],_info);
                }
                else if(i < HotProjectDefined.guildWarDefenceNum)
                {
                    item.gameObject.SetActive(true);
                    item.Init(null,_info);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }

        }


        

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Removes exactly the handlers added in OnEnable, so repeated enabling does not stack
            // duplicate subscriptions.
            for (int i = 0; i < _items.Count; i++)
            {
                UIEventListener.Get(_items[i].gameObject).onClick -= OnItemClick;
            }
            GuildWarNewManager.OnRequestMember -= OnRequestMember;
            GuildWarNewManager.OnMirrorRes -= OnMirrorResBack;
            GuildWarNewManager.OnChangeFort -= OnChangeFort;
            GuildWarNewManager.OnFortMyUserChanged -= OnFortMyUserChanged;
            UIEventListener.Get(_clickContainer).onClick -= OnDetailClick;
            UIEventListener.Get(_closeBtn).onClick -= OnClickCloseBtn;
            GuildWarNewManager.OnCancelSignIn -= OnCancelSignIn;
            GuildWarNewManager.OnSignIn -= OnSignIn;
        }

        public override void OnEnable()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                UIEventListener.Get(_items[i].gameObject).onClick += OnItemClick;
            }
            GuildWarNewManager.OnRequestMember += OnRequestMember;
            GuildWarNewManager.OnMirrorRes += OnMirrorResBack;
            GuildWarNewManager.OnChangeFort += OnChangeFort;
            GuildWarNewManager.OnFortMyUserChanged += OnFortMyUserChanged;
            GuildWarNewManager.OnCancelSignIn += OnCancelSignIn;
            GuildWarNewManager.OnSignIn += OnSignIn;
            UIEventListener.Get(_closeBtn).onClick += OnClickCloseBtn;
            UIEventListener.Get(_clickContainer).onClick += OnDetailClick;
        }

        private void OnSignIn(int obj)
        {
            RefreshUI();
        }

        /// <summary>
        /// Cancelling sign-in, changing the fortress or changing users redraws the slots and closes
        /// the details, because the selected user may no longer be in the list.
        /// </summary>
        private void OnCancelSignIn(int obj)
        {
            RefreshUI();
            _detailsContainer.SetActive(false);
        }

        /// <summary>
        /// A click on the detail area closes it.
        /// </summary>
        private void OnDetailClick(GameObject go)
        {
            _detailsContainer.SetActive(false);
        }

        private void OnFortMyUserChanged(int obj)
        {
            RefreshUI();
            _detailsContainer.SetActive(false);
        }

        private void OnChangeFort(int arg1, int arg2)
        {
            RefreshUI();
            _detailsContainer.SetActive(false);
        }

        /// <summary>
        /// Runs only after a slot was selected, and only for the same side and for position 0 or
        /// this fortress's position. The formation is reloaded when the selected user's mirror data
        /// is present.
        /// </summary>
        private void OnMirrorResBack(bool isMy ,int pos)
        {
            if(_selectUserInfo!=null && isMy == _selectUserInfo.isOurGuild)
            {
                if ((pos == 0 || pos == _info.pos) && _selectUserInfo.mirrorInfo != null)
                {
                    _item.CallpublicMethod("Init", _selectUserInfo.mirrorInfo.mirrorInfo);
                }
            }
        }

        private void OnRequestMember(bool isMy ,int pos)
        {
            if (isMy == _info.isMy)
            {
                if (pos == _info.pos || pos == 0)
                {
                    RefreshUI();
                }
            }
        }

        public override void Start()
        {
        }


        /// <summary>
        /// The clicked object is a slot; its HotfixItem's panel gives the slot item and the user it
        /// shows.
        /// </summary>
        private void OnItemClick(GameObject go)
        {
            GuildWarNewDefenceUserItem item = go.GetComponent<HotfixItem>().panel as GuildWarNewDefenceUserItem;
            ShowUserInfoPanel(item);
        }

        /// <summary>
        /// An empty slot, or a click that resolves to no item, hides the details. A filled slot
        /// shows them and remembers the user. If mirror data is not loaded yet, the formation is
        /// filled later by OnMirrorResBack.
        /// </summary>
        private void ShowUserInfoPanel(GuildWarNewDefenceUserItem item )
        {
            if (item != null && item.info != null )
            {
                _detailsContainer.SetActive(true);
                if(item.info.mirrorInfo!=null)
                {
                    _item.CallpublicMethod("Init", item.info.mirrorInfo.mirrorInfo);

                }
                _selectUserInfo = item.info;
            }
            else
            {
                _detailsContainer.SetActive(false);
            }
        }

        private void OnClickCloseBtn(GameObject go)
        {
            // Passing null tells the manager's listeners that no fortress formation should be
            // shown.
            GuildWarNewManager.DispatchShowFortFormation(null);
        }
    }
}
