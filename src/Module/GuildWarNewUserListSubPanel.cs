/*
 * Sub-panel listing every member signed up for the guild war, with a count against the guild's
 * member total. Start and the manager's OnRequestMember event (own side only), OnSignIn and
 * OnCancelSignIn events all call RefreshList. RefreshList points _list at
 * GuildWarNewManager.signInUsers, resets the scroll and has the wrap content helper render one
 * GuildWarNewUserListItem per entry. The events are bound in OnEnable and released in OnDisable.
 */
using Qingame.Utils;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewUserListSubPanel : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        UIWrapContent _wapContent;

        UIWrapContentHelper _helper;

        List<GuildWarNewUserInfo> _list;

        List<int> tempIndex = new List<int>();

        UILabel _numLabel;

        public override void Awake()
        {
            _wapContent = this.transform.Find("ScrollView/Grid").GetComponent<UIWrapContent>();
            _wapContent.cullContent = false;
            _helper = UIWrapContentHelper.Create(_wapContent);
            _helper.OnRenderEvent = OnRenderWrapContent;
            _numLabel = this.transform.Find("NumLabel").GetComponent<UILabel>();
        }

        void OnRenderWrapContent(GameObject gameObj, int index, int code)
        {
            // Rows rendered before the first RefreshList only have their index recorded, without
            // duplicates.
            if (_list == null)
            {
                if (tempIndex.IndexOf(index) == -1)
                {
                    tempIndex.Add(index);
                }
                return;
            }
            // Indices at or past the member count hide their row, which covers both a row pool
            // larger than the list and a list that has since shrunk.
            if (index >= _list.Count)
            {
                gameObj.SetActive(false);
                Debugger.Log("超出索引：Index:" + index.ToString() + " " + _list.Count.ToString());
                return;
            }

            var itemTran = gameObj.transform;
            if (itemTran == null)
            {
                return;
            }

            // The hotfix view is created on a row's first render and reused when the row is
            // recycled.
            var hotItem = itemTran.GetComponent<HotfixItem>();
            if (hotItem == null)
            {
                hotItem = itemTran.AddComponent<HotfixItem>();
                hotItem.InitWithHotfixName(typeof(GuildWarNewUserListItem).Name);
            }
            var innerView = hotItem.panel as GuildWarNewUserListItem;


            var uinfo = _list[index];

            innerView.Init(uinfo);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            GuildWarNewManager.OnRequestMember -= OnRequestMember;
            GuildWarNewManager.OnSignIn -= OnSignIn;
            GuildWarNewManager.OnCancelSignIn -= OnCancelSignIn;
        }

        public override void OnEnable()
        {
            GuildWarNewManager.OnRequestMember += OnRequestMember;
            GuildWarNewManager.OnSignIn += OnSignIn;
            GuildWarNewManager.OnCancelSignIn += OnCancelSignIn;
        }

        void OnCancelSignIn(int pos)
        {
            RefreshList();
        }

        void OnSignIn(int pos)
        {
            RefreshList();
        }

        void RefreshList()
        {
            _list = GuildWarNewManager.signInUsers;
            _helper.ResetScroll();
            // The row count is the list size at this call; the helper is not told about later
            // changes until the next refresh.
            _helper.Refresh(GuildWarNewManager.signInUsers.Count, false);

            // The count label changes only when guild info is loaded. For example, 12 sign-ups in
            // a 30-member guild fill the localized format with 12 and 30.
            if (GuildManager.currentGuildInfo != null)
            {
                int curNum = GuildManager.currentGuildInfo.currentNum;
                _numLabel.text = string.Format(LangDefined.GetText("报名成员({0}/{1})"), GuildWarNewManager.signInUsers.Count, curNum);
            }
        }

        void OnRequestMember(bool isMy, int pos)
        {
            // Member responses for the other side leave this list alone.
            if (isMy)
            {
                RefreshList();
            }
        }

        public override void Start()
        {
            // Start fills the list once; after that, only the three manager events refresh it.
            RefreshList();
        }

        public void Init(int status)
        {

        }
    }
}
