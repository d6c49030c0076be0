/*
 * Lists the shared strategies of everyone in the current room, one GearSharedItem row per member,
 * with the player's own row first. Init either asks the server for the data or draws from what
 * GearManager already holds. The actual redraw happens in OnGetShared, which also runs on the
 * OnGetShared and OnDeleteShared events subscribed in OnEnable.
 */
using Dalnoro.App.Gear;
using Dalnoro.App.UI;

using UnityEngine;
using System.Collections.Generic;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Net;
using Dalnoro.App.User;

namespace Dalnoro.Module
{
    public class GearSharedPanel : Hotfix.IGameHotFixPanelInterface
    {
        private GameObject GearSharedKitsItem;
        private UIGrid _grid;
        private List<GearSharedItem> _itemList = new List<GearSharedItem>();
        private PrefabMount _mount;

        public override void Awake()
        {
            maskClickClose = false;
            _mount = this.transform.GetComponent<PrefabMount>();
            // The kits icon prefab comes from the PrefabMount on this panel and is passed down to
            // every row in Init.
            this.GearSharedKitsItem = _mount.GetGameObject("GearSharedKitsItem");
            _grid = this.transform.Find("Grid").GetComponent<UIGrid>();
            for (int i = 0; i < _grid.transform.childCount; i++)
            {
                HotfixItem hotfixItem = _grid.transform.GetChild(i).AddComponent<HotfixItem>();
                hotfixItem.InitWithHotfixName(typeof(GearSharedItem).Name);
                GearSharedItem item = hotfixItem.panel as GearSharedItem;
                _itemList.Add(item);
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Without a room there is nothing to list, so the panel closes itself at once.
            if(GearManager.roomInfo == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未加入房间"));
                UIManager.HideModule(Enums.HotfixUIModuleName.GearSharedPanel, true);
                return;
            }

            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].SetGearSharedKitsItem(GearSharedKitsItem);
            }
            // When isGetShared is set, a request is sent and the rows are drawn when the
            // OnGetShared event arrives; otherwise the cached data is drawn immediately.
            if (GearManager.isGetShared)
            {
                GearManager.ReqGetShared();
            }
            else
            {
                OnGetShared();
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
            GearManager.OnGetShared -= OnGetShared;
            GearManager.OnDeleteShared -= OnDeleteShared;
        }

        public override void OnEnable()
        {
            GearManager.OnGetShared += OnGetShared;
            GearManager.OnDeleteShared += OnDeleteShared;
        }

        private void OnDeleteShared()
        {
            OnGetShared();
        }

        private void OnGetShared()
        {
            if (GearManager.roomInfo != null)
            {
                // Sorts a copy, so the roster held by GearManager keeps its own order.
                List<GearRoomUserInfo> userList = new List<GearRoomUserInfo>();
                userList.AddRange(GearManager.roomInfo.list);
                userList.Sort(UserSort);
                GearRoomUserInfo myUser = userList.Find(p => { return p.userId == UserManager.roleId; });
                int shownCount = 0;
                // The player's row is placed first; the loop below skips it by reference.
                if (myUser != null && shownCount < _itemList.Count)
                {
                    _itemList[shownCount].gameObject.SetActive(true);
                    _itemList[shownCount].Init(myUser);
                    shownCount++;
                }

                for (int i = 0; i < userList.Count; i++)
                {
                    if (shownCount < _itemList.Count && userList[i] != myUser)
                    {
                        _itemList[shownCount].gameObject.SetActive(true);
                        _itemList[shownCount].Init(userList[i]);
                        shownCount++;
                    }
                }

                for (int i = shownCount; i < _itemList.Count; i++)
                {
                    _itemList[i].gameObject.SetActive(false);
                }
                _grid.Reposition();
            }
        }

        /// <summary>
        /// Orders by ascending time, so earlier entries come first; ties return 0, and List.Sort is
        /// unstable, so tied members may appear in either order.
        /// </summary>
        private int UserSort(GearRoomUserInfo x, GearRoomUserInfo y)
        {
            if(x.time > y.time)
            {
                return 1;
            }
            else if(x.time < y.time)
            {
                return -1;
            }
            return 0;
        }

        public override void Start()
        {
        }
    }
}
