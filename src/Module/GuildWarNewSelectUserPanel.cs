/*
 * Picker panel listing the signed-in guild members who can be moved to a given fort. Init expects
 * an object array whose first element is the target fort and whose second is an optional source
 * member, stores both and rebuilds the list. The wrap content helper then renders each member
 * through GuildWarNewSelectUserItem, passing the same fort and source member to every row.
 */
using Qingame.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewSelectUserPanel : Dalnoro.Hotfix.IGameHotFixPanelInterface
    {
        UIWrapContent _wapContent;

        UIWrapContentHelper _helper;

        List<GuildWarNewUserInfo> _list;

        List<int> tempIndex = new List<int>();

        GuildWarNewFortInfo _fortInfo;

        GuildWarNewUserInfo _sourceUserInfo;
        public override void Awake()
        {
            _wapContent = this.transform.Find("UserListPanel/ScrollView/Grid").GetComponent<UIWrapContent>();
            _wapContent.cullContent = false;
            _helper = UIWrapContentHelper.Create(_wapContent);
            _helper.OnRenderEvent = OnRenderWrapContent;
        }

        void OnRenderWrapContent(GameObject gameObj, int index, int code)
        {
            // Rows rendered before a list exists only have their index recorded, without
            // duplicates.
            if (_list == null)
            {
                if(tempIndex.IndexOf(index) == -1)
                {
                    tempIndex.Add(index);
                }
                return;
            }
            // Pooled rows beyond the member count are hidden.
            if(index >= _list.Count)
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
                hotItem.InitWithHotfixName(typeof(GuildWarNewSelectUserItem).Name);
            }
            var innerView = hotItem.panel as GuildWarNewSelectUserItem;


            var uinfo = _list[index];

            innerView.Init(uinfo, _fortInfo, _sourceUserInfo);
        }

        bool isStart;

        public override void Init(object obj = null, bool isResume = false)
        {
            // obj must be an object array with at least two entries; otherwise indexing throws. An
            // element of the wrong type becomes null through the as cast, and a null source member
            // later selects the two-argument ChangeFort.
            object[] args = obj as object[];
            _fortInfo = args[0] as GuildWarNewFortInfo;
            _sourceUserInfo = args[1] as GuildWarNewUserInfo;
            RefreshUI();
        }

        void RefreshUI()
        {
            // Members already at the target fort's position are left out. For example, with
            // members at positions -1, 2 and 5 and a fort at 2, the rows show the members at -1
            // and 5.
            _list = GuildWarNewManager.signInUsers.FindAll(p => p.pos != _fortInfo.pos);
            _helper.ResetScroll();
            _helper.Refresh(_list.Count, false);
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
            isStart = true;
        }
    }
}
