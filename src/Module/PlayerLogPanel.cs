/*
 * Shows the log panel for one role, either the uint passed to Init or the current user, with a
 * header (head icon, nickname, title, honor) above a list of log lines. Init reuses cached
 * PlayerLogData if it has notes and is under a minute old. Otherwise it requests fresh data and
 * redraws later, when PlayerLogManager.OnReqInit reaches OnInitBack. Refresh sorts the data's
 * showSetting and fills pooled PlayerLogShowItem rows through GetItem, hiding the leftovers.
 * Editing settings is offered only for the user's own log, and setting changes redraw only in that
 * case.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Loader;
using Dalnoro.App.PlayerLog;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class PlayerLogPanel : IGameHotFixPanelInterface
    {
        public UIScrollView sv;
        public List<PlayerLogShowItem> items = new List<PlayerLogShowItem>();
        public UnityEngine.GameObject itemPerfab;
        public UIGrid gird;
        public UnityEngine.GameObject settingBtn;
        public UnityEngine.Transform titleShow;
        public UnityEngine.GameObject getAwardBtn;
        public UnityEngine.GameObject helpBtn;
        
        PlayerHeadIcon headIcon;
        UILabel nickNameLabel;
        UnityEngine.Transform titleTr;
        UnityEngine.Transform honorTr;
        /// <summary>
        /// Role whose log is shown; while it is 0, RefreshUserInfo leaves the header untouched.
        /// </summary>
        public uint _roleId = 0;  //查看的玩家的roleId
        public override void Awake()
        {
            itemPerfab = transform.GetComponent<PrefabMount>().GetGameObject("PlayerLogShowItem");
            gird = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            titleShow = transform.Find("Top/awardTitle").transform;
            settingBtn = transform.Find("Top/SetBtn").gameObject;
            getAwardBtn = transform.Find("Top/getAwardBtn").gameObject;
            sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            headIcon = transform.Find("Top/Icon").AddUIComponent<PlayerHeadIcon>();
            nickNameLabel = transform.Find("Top/NameLabel").GetComponent<UILabel>();
            titleTr = transform.Find("Top/TitleShowExtend");
            honorTr = transform.Find("Top/honor");
            helpBtn = transform.Find("HelpButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Only a boxed uint selects another role; null or any other type, including a boxed
            // int, falls back to the current user.
            if (obj is uint)
            {
                _roleId = Convert.ToUInt32(obj);
            }
            else
            {
                _roleId = UserManager.roleId;
            }
            PlayerLogData data = PlayerLogManager.GetData(_roleId);
            DateTime time = TimeManager.GetServerLocalDateTime();
            // The cache is stale when notes were never loaded or the cache time plus one minute is
            // before server time. For example, data cached at 10:00:00 is reused until 10:01:00
            // and requested again after that. In the request branch the list is not drawn here;
            // OnInitBack draws it when the reply arrives.
            if (data.notes == null || data.cachaTime.AddMinutes(1) < time)
            {
                PlayerLogManager.ReqInit(_roleId);
            }
            else
            {
                Refresh(_roleId, data);
            }
            // The header is refreshed in both branches because it does not depend on the log data.
            RefreshUserInfo();
        }
        void Refresh(uint roleId, PlayerLogData data)
        {
            PlayerLogTimeDefintion PlayLefintion = PlayerLogDefined.GetInstance().GetCurTimeDefintion();
            var showList = new List<PlayerLogDefintion>();
            showList.AddRange(PlayerLogDefined.GetInstance().GetDefintions(PlayLefintion.LogGroup));
            var complete = new List<PlayerLogDefintion>();
            // RefreshShowTitle reads only data.title from its arguments.
            RefreshShowTitle(data, showList, complete);
            // Sorts showSetting in place, so the settings panel and this list see the same order.
            data.showSetting.Sort(PlayerLogHelper.SortShowSetting);
            RefreshList(data, data.showSetting);
            // Other players' logs can be viewed but not configured, so the settings button is
            // shown only for the current user.
            if (roleId != UserManager.roleId)
            {
                settingBtn.gameObject.SetActive(false);
            }
            else
            {
                settingBtn.gameObject.SetActive(true);
            }
            // Repositions after rows are activated or hidden so hidden rows leave no gaps, then
            // moves the scroll view back to its start.
            gird.Reposition();
            sv.ResetPosition();
        }
        void RefreshShowTitle(PlayerLogData data, List<PlayerLogDefintion> showList, List<PlayerLogDefintion> complete)
        {
            // A title of 0 means none: the award button is hidden and titleShow is not touched.
            if (data.title != 0)
            {
                getAwardBtn.gameObject.SetActive(true);
                titleShow.AddTitle(data.title, false, (byte)ClickShowType.Personal, 1);
            }
            else
            {
                getAwardBtn.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// 刷新排序后的列表
        /// </summary>
        /// <param name="data"></param>
        /// <param name="settings"></param>
        public void RefreshList(PlayerLogData data, List<PlayerLogShowSetting> settings)
        {
            // itemindex counts only the rows shown, so the used pool slots stay contiguous. For
            // example, seletedIndex values [0, -1, 1] fill items[0] and items[1], and every pooled
            // item from index 2 on is hidden.
            int itemindex = 0;
            for (int i = 0; i < settings.Count; i++)
            {
                PlayerLogShowSetting setting = settings[i];
                PlayerLogDefintion def = PlayerLogDefined.GetInstance().GetDef(setting.defid);
                // A negative seletedIndex marks an entry that is not chosen for display.
                if (setting.seletedIndex < 0)
                {
                    continue;
                }
                PlayerLogShowItem item = GetItem(itemindex);
                itemindex++;
                item.gameObject.SetActive(true);
                item.Init(def, data);
            }
            for (int i = itemindex; i < items.Count; i++)
            {
                //隐藏道具
                items[i].gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// </summary>
        /// <param name="data"></param>
        /// <param name="showList"></param>
        public static void RemoveHideData(PlayerLogData data, List<PlayerLogDefintion> showList)
        {
            // Walks backward so RemoveAt does not shift entries not yet visited. It removes
            // definitions flagged isHide whose first type has no note; type must have at least one
            // element.
            for (int i = showList.Count - 1; i >= 0; i--)
            {
                if (data.GetNote(showList[i].type[0]) == null && showList[i].isHide)
                {
                    showList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Sorts descending by titleSort, so higher values come first; ties return 0, and List.Sort
        /// may reorder them.
        /// </summary>
        int SortTitleShow(PlayerLogDefintion x, PlayerLogDefintion y)
        {
            if (x.titleSort > y.titleSort)
            {
                return -1;
            }
            else if (x.titleSort < y.titleSort)
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// 刷新头像昵称 秘籍展示的称号和荣誉勋章
        /// </summary>
        void RefreshUserInfo()
        {
            //如果是自己的，直接显示
            if (_roleId != 0)
            {
                // The user's own header comes straight from UserManager and HotfixUserManager
                // without a request.
                if (_roleId == UserManager.roleId)
                {
                    headIcon.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath);
                    nickNameLabel.text = UserManager.nickname;
                    titleTr.AddTitle(HotfixUserManager.titleId,false,(byte)ClickShowType.Personal, 1);
                    honorTr.AddHonor(HotfixUserManager.honorId, false,(byte)ClickShowType.Personal, 1);
                }
                else
                {
                    //是缓存过的 直接使用
                    if (UserManager.GetUserCacheInfo(_roleId) != null)
                    {
                        // Another player is drawn at once on a cache hit; on a miss, OnReqCallback
                        // draws the header when the reply arrives.
                        RefreshUserInfo2();
                    }
                    else
                    {
                        UserManager.RequestUserInfo(_roleId, false, OnReqCallback);
                    }
                }
            }
        }

        void RefreshUserInfo2()
        {
            // Checks the cache again because this also runs from the request callback; if the info
            // is still missing, the header keeps what it showed.
            if (UserManager.GetUserCacheInfo(_roleId) != null)
            {
                UserInfo userInfo = UserManager.GetUserCacheInfo(_roleId);
                headIcon.Init(userInfo.headId, userInfo.headBorderId, userInfo.headPath);
                nickNameLabel.text = userInfo.nickName;
                // Title and honor ids are kept as strings in passHotData and converted to uint
                // here.
                userInfo.passHotData.TryGetValue("TitleId", out string sTitleId);
                titleTr.AddTitle(sTitleId.ToUInt32(), false, (byte)ClickShowType.Personal, 1);
                userInfo.passHotData.TryGetValue("HonorId", out string sHonorId);
                HotfixUIUtil.AddHonor(honorTr, sHonorId.ToUInt32(), false, (int)ClickShowType.Personal, 1);
            } 
        }

        /// <summary>
        /// 方案 ： 根据用index展示，保留多余的项目，（代码调用比较少，但可能会导致项目过多）
        /// 方案2：通过计算重复，动态增删item
        /// 有点麻烦，用方案1先
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public PlayerLogShowItem GetItem(int index)
        {
            // Returns the pooled row at index or creates one under the grid from itemPerfab.
            // Callers ask for indices in order from 0, so the pool grows by at most one per call,
            // and rows are never removed.
            if (items.Count > index)
            {
                return items[index];
            }
            else
            {
                PlayerLogShowItem item = (NGUITools.AddChild(gird.transform, itemPerfab).transform).AddHotfixItemComponent<PlayerLogShowItem>();
                items.Add(item);
                return item;
            }
        }

        public override void OnDisable()
        {
            // Unsubscribes the same handlers OnEnable adds, so a hidden panel ignores manager
            // events and re-enabling does not register them twice.
            UIEventListener.Get(settingBtn).onClick -= OnClickSetting;
            UIEventListener.Get(helpBtn).onClick -= OnClickHelp;
            PlayerLogManager.OnReqInit -= OnInitBack;
            PlayerLogManager.OnReqSettingShow -= OnSettingChange;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(settingBtn).onClick += OnClickSetting;
            UIEventListener.Get(helpBtn).onClick += OnClickHelp;
            PlayerLogManager.OnReqInit += OnInitBack;
            PlayerLogManager.OnReqSettingShow += OnSettingChange;
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }
        public override void Start()
        {
        }
        void OnClickSetting(UnityEngine.GameObject go)
        {
            // Opens the settings panel; its saved changes come back through OnReqSettingShow to
            // OnSettingChange.
            UIManager.ShowModule(HotfixUIModuleName.PlayerLogSettingPanel);
        }

        void OnReqCallback(UserInfo userInfo)
        {
            RefreshUserInfo2();
        }

        void OnClickHelp(UnityEngine.GameObject go)
        {
            // Opens DesPanel with the help text looked up by key.
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("PlayerExpericnce"));
        }

        /// <summary>
        /// Setting changes apply only to the user's own log, so a panel showing another player
        /// ignores them.
        /// </summary>
        void OnSettingChange()
        {
            //刷新数据
            if (UserManager.roleId == _roleId)
            {
                PlayerLogData data = PlayerLogManager.GetData(_roleId);
                Refresh(_roleId, data);
            }
        }

        void OnInitBack(uint roleId)
        {
            // Ignores replies for other roles, such as a request made for a role viewed earlier.
            if (roleId == _roleId)
            {
                PlayerLogData data = PlayerLogManager.GetData(roleId);
                Refresh(roleId, data);
            }
        }
    }
}
