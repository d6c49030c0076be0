/*
 * Shows the rooms of one homeworld as a recycled vertical list, with its total score and hourly
 * currency output in a header. The panel fills the list with one entry per room up to the highest
 * level's room count. Each entry carries a 1-based room index and the shared HomeworldInfo. The
 * loop scroll view binds each entry to a HomeworldRoomListItem, which works out lock state,
 * labels, hero icon and a red-point marker on its own. Both classes subscribe to HomeworldManager
 * events in OnEnable and unsubscribe in OnDisable, so their labels refresh while they are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.Enums;
using Dalnoro.App.Net;
using Dalnoro.App;
using Dalnoro.Hotfix;
using Dalnoro.App.Notify;
using Dalnoro.App.User;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class HomeworldRoomListPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Looks up the scene children and the row template by fixed path. Awake calls it before
        /// building the scroll view, which needs these references.
        /// </summary>
        private void GenAwake()
        {
            _perfabMount = this.transform.GetComponent<PrefabMount>();
            _homeworldRoomItem = _perfabMount.GetGameObject("HomeworldRoomItem");
            _roomScrollViewSv = transform.Find("RoomScrollView").GetComponent<UIScrollView>();
            _roomScrollViewGrid = transform.Find("RoomScrollView/Grid").GetComponent<UIGrid>();
            _allScoreLabel = transform.Find("_allScoreLabel").GetComponent<UILabel>();
            _allGetLabel = transform.Find("_allGetLabel").GetComponent<UILabel>();
        }
        public HomeworldInfo showInfo;
        HotfixCurrencyLoopScrollView _sv = null;
        PrefabMount _perfabMount = null;
        GameObject _homeworldRoomItem = null;
        UIScrollView _roomScrollViewSv = null;
        UIGrid _roomScrollViewGrid = null;
        UILabel _allScoreLabel = null;
        UILabel _allGetLabel = null;
        List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
        /// <summary>
        /// Clicking the mask does not close this panel. The loop view takes its cell size from the
        /// grid. The template gets a HotfixCurrencyLoopBaseItem whose hotfixName matches the
        /// HomeworldRoomListItem class below, so each row runs that class.
        /// </summary>
        public override void Awake()
        {
            maskClickClose = false;
            GenAwake();

            _sv = _roomScrollViewSv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.ConfigScrollView(_homeworldRoomItem, ArrangeDirection.Vertical, _roomScrollViewGrid.cellWidth, _roomScrollViewGrid.cellHeight, 0f, 2, false);
            _homeworldRoomItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = "HomeworldRoomListItem";
        }

        /// <summary>
        /// A missing argument, or one that is not a HomeworldInfo, falls back to the player's own
        /// homeworld.
        /// </summary>
        public override void Init(System.Object obj = null, bool isResume = false)
        {
            showInfo = obj as HomeworldInfo;
            if (showInfo == null)
            {
                showInfo = HomeworldManager.GetSelfInfo();
            }

            _allScoreLabel.text = string.Format(LangDefined.GetText("总繁荣度：{0}"), HomeworldManager.GetAllScore(showInfo));
            _allGetLabel.text = string.Format(LangDefined.GetText("家园币产出：{0}/小时"), HomeworldManager.GetRatio() * 6);

            // The row count comes from the last level definition, so the list is taken to end with
            // the highest level. An empty list would fail on the index. Example: if the last
            // definition allows 6 rooms, rows get idx 1 to 6, and locked rooms are listed too.
            List<HomeworldLevelDefintion> defList = HomeworldDefined.GetInstance().GetLevelDefList();
            HomeworldLevelDefintion maxDef = defList[defList.Count - 1];
            // Clearing first keeps a repeated Init from adding rows on top of the old ones.
            baseInfos.Clear();

            for (int i = 0; i < maxDef.roomNum; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, System.Object>();
                info.hotfixExtendedDict["idx"] = i + 1;
                info.hotfixExtendedDict["showInfo"] = showInfo;
                baseInfos.Add(info);
            }
            _sv.Init(baseInfos, -1);
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            HomeworldManager.OnSetFurniture  -= OnSetFurniture;
        }

        public override void OnEnable()
        {
            HomeworldManager.OnSetFurniture  += OnSetFurniture;
        }

        /// <summary>
        /// The event arguments are ignored. Any furniture change recomputes both header labels from
        /// showInfo, the same way Init does.
        /// </summary>
        private void OnSetFurniture(uint arg1, int arg2, int arg3)
        {
            _allScoreLabel.text = string.Format(LangDefined.GetText("总繁荣度：{0}"), HomeworldManager.GetAllScore(showInfo));
            _allGetLabel.text = string.Format(LangDefined.GetText("家园币产出：{0}/小时"), HomeworldManager.GetRatio() * 6);
        }
    }

    /// <summary>
    /// One recycled row of the room list. The scroll view calls Init with a new entry, and the row
    /// then redraws itself from HomeworldManager data for its room index.
    /// </summary>
    public class HomeworldRoomListItem : IGameHotFixLoopItemInterface
    {
        public HomeworldInfo showInfo;
        /// <summary>
        /// A static counter gives each row instance its own uid. Red-point widget keys include the
        /// uid, so rows never share a marker.
        /// </summary>
        static int uidIter = 0;
        int uid = 0;
        private GameObject lockGameObject;
        private UILabel lockLabel;
        private int idx;
        CommonIcon heroIcon;
        private GameObject _changeNameBtn;
        private UILabel _roomNameLabel;
        private UILabel _itemNumberLabel;
        private UILabel _scoreLabel;

        private Transform transform
        {
            get { return gameObject.transform; }
        }

        private void GenAwake()
        {
            _roomNameLabel = transform.Find("_roomNameLabel").GetComponent<UILabel>();
            _itemNumberLabel = transform.Find("_itemNumberLabel").GetComponent<UILabel>();
            _scoreLabel = transform.Find("_scoreLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// The uid is taken once per instance, before any child lookups.
        /// </summary>
        public override void Awake()
        {
            uid = uidIter;
            uidIter++;
            GenAwake();

            lockGameObject = transform.Find("Noroom").gameObject;
            lockLabel = transform.Find("Noroom").GetComponent<UILabel>();
            _changeNameBtn = transform.Find("_changeNameBtn").gameObject;
        }

        /// <summary>
        /// The dictionary keys match the ones the panel writes. idx is unboxed as int, so it must
        /// be stored as int.
        /// </summary>
        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
            this.idx = (int)info.hotfixExtendedDict["idx"];
            showInfo = info.hotfixExtendedDict["showInfo"] as HomeworldInfo;
            if (showInfo == null)
            {
                showInfo = HomeworldManager.GetSelfInfo();
            }

            RefreshUI();
        }
        /// <summary>
        /// The red point is only added when the template has a "Red" child. Rows without one show
        /// no marker.
        /// </summary>
        void InitRed()
        {
            if (transform.Find("Red") != null)
            {
                int type = 10107;
                AddRedPoint(type, transform.Find("Red").gameObject);
            }
        }

        /// <summary>
        /// Builds the same key as AddRedPoint, type + "HomeworldRoomListItem" + uid (for example
        /// "10107HomeworldRoomListItem3"), so it hides that row's own widget.
        /// </summary>
        void RemoveRed(int type)
        {
            UIManager.HideWidget("NotifyRoundTip", type + "HomeworldRoomListItem" + uid);
        }

        void AddRedPoint(int type, GameObject go)
        {
            NotifyInfo info = new NotifyInfo();
            info.attachObject = go;
            info.type = type;
            UIManager.ShowWidget("NotifyRoundTip", type + "HomeworldRoomListItem" + uid, info);
        }

        public void OnSetHero()
        {
            HomeworldRoomInfo roomInfo = HomeworldManager.GetRoom(idx, showInfo);
            RefreshHeroIcon(roomInfo);
        }

        /// <summary>
        /// When roomInfo is null the icon is left as it was, neither set nor cleared.
        /// </summary>
        void RefreshHeroIcon(HomeworldRoomInfo roomInfo)
        {
            if (roomInfo != null)
            {
                if (roomInfo.hero != null)
                {
                    heroIcon.Init(roomInfo.hero);
                }
                else
                {
                    heroIcon.Clear();
                }
            }
        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// The icon goes back to the pool and the field is nulled, so the next OnEnable fetches a
        /// fresh one from the cache. Each handler removed here matches one added in OnEnable.
        /// </summary>
        public override void OnDisable()
        {
            if (heroIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(heroIcon, true);
                heroIcon = null;
            }
            UIEventListener.Get(this.gameObject).onClick -= OnClick;
            UIEventListener.Get(_changeNameBtn).onClick              -= OnClickChangeNameBtn;
            HomeworldManager.OnSetHeroBack -= OnSetHero;
            HomeworldManager.OnFurnitureBreak    -= OnBreakFurniture;
            HomeworldManager.OnSetFurniture -= OnSetFurniture;
            HomeworldManager.OnChangeRoomName -= OnChangeRoomName;
        }

        public override void OnEnable()
        {
            if (heroIcon == null)
            {
                heroIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Bg/Icon").gameObject, heroIcon);
            }
            UIEventListener.Get(this.gameObject).onClick += OnClick;
            UIEventListener.Get(_changeNameBtn).onClick              += OnClickChangeNameBtn;
            HomeworldManager.OnSetHeroBack += OnSetHero;
            HomeworldManager.OnFurnitureBreak    += OnBreakFurniture;
            HomeworldManager.OnSetFurniture += OnSetFurniture;
            HomeworldManager.OnChangeRoomName += OnChangeRoomName;
        }

        /// <summary>
        /// The idx parameter shadows the field, so the row index is read as this.idx. Only the
        /// renamed row refreshes.
        /// </summary>
        void OnChangeRoomName(string name, uint idx)
        {
            if (idx == this.idx)
            {
                RefreshUI();
            }
        }

        void OnSetFurniture(uint arg1, int arg2, int arg3)
        {
            RefreshUI();
        }

        void OnBreakFurniture(List<HomeworldFurnitureInfo> list)
        {
            RefreshUI();
        }

        public override void OnItemSelected(bool flag)
        {

        }

        /// <summary>
        /// A room is locked when the room count of the history level is below idx. Example: history
        /// level allows 3 rooms, idx 4 shows the locked tip and opens nothing.
        /// </summary>
        public void OnClick(GameObject btn)
        {
            int historyLevel = HomeworldManager.GetHistoryLevel(showInfo);
            if (HomeworldDefined.GetInstance().GetLevelDefine(historyLevel).roomNum < idx)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("该房间还未解锁"));
                return;
            }
            HomeworldRoomOpenParm parm = new HomeworldRoomOpenParm()
            {
                roomInfo = HomeworldManager.GetRoom(idx, showInfo),
                homeInfo = showInfo
            };
            UIManager.ShowModule(HotfixUIModuleName.HomeworldRoomPanel, parm);
        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        /// <summary>
        /// Redraws the row from current data. It is used by Init and by every event handler.
        /// </summary>
        public override void RefreshUI()
        {
            HomeworldRoomInfo roomInfo = HomeworldManager.GetRoom(idx, showInfo);
            int historyLevel = HomeworldManager.GetHistoryLevel(showInfo);
            bool isLock = HomeworldDefined.GetInstance().GetLevelDefine(historyLevel).roomNum < idx;
            // Renaming is offered only in the player's own homeworld and only for unlocked rooms.
            if (showInfo.roleId == UserManager.roleId)
            {
                _changeNameBtn.gameObject.SetActive(!isLock);
            }
            else
            {
                _changeNameBtn.gameObject.SetActive(false);
            }

            // Furniture and score labels keep their previous text when no room data exists.
            if (roomInfo != null)
            {
                _itemNumberLabel.text = string.Format(LangDefined.GetText("家具数:{0}/{1}"), roomInfo.Furniture.Count, 7);
                _scoreLabel.text = string.Format(LangDefined.GetText("繁荣度:{0}"), HomeworldManager.GetRoomScore(showInfo, (uint)idx));
            }

            RefreshHeroIcon(roomInfo);
            _roomNameLabel.text = roomInfo.Name;
            // Finds the first level whose room count reaches idx, so the list is taken to be in
            // ascending order. Example: counts [2,4,6] and idx 3 pick the second definition. A
            // locked row also drops its red point.
            if (isLock)
            {
                lockGameObject.SetActive(true);
                List<HomeworldLevelDefintion> defList = HomeworldDefined.GetInstance().GetLevelDefList();
                HomeworldLevelDefintion levelDef = null;
                for (int i = 0; i < defList.Count; i++)
                {
                    if (idx <= defList[i].roomNum)
                    {
                        levelDef = defList[i];
                        break;
                    }
                }
                lockLabel.text = string.Format(LangDefined.GetText("房屋LV.{0}解锁"), levelDef.level);
                int type = 10107;
                RemoveRed(type);
                return;
            }
            else
            {
                // The red point is shown only in the player's own homeworld. In someone else's it
                // is hidden.
                if (showInfo.roleId == UserManager.roleId)
                {
                    InitRed();
                }
                else
                {
                    int type = 10107;
                    RemoveRed(type);
                }
            }
            lockGameObject.SetActive(false);

        }

        public override void Start()
        {

        }

        /// <summary>
        /// The same lock rule as OnClick guards the rename. A locked room simply ignores the click.
        /// </summary>
        private void OnClickChangeNameBtn(GameObject go)
        {
            int historyLevel = HomeworldManager.GetHistoryLevel(showInfo);
            HomeworldLevelDefintion levelDef = HomeworldDefined.GetInstance().GetLevelDefine(historyLevel);
            HomeworldRoomInfo roomInfo = HomeworldManager.GetRoom(idx, showInfo);
            if (levelDef.roomNum >= idx)
            {
                OpenChangeNamePanelParm parm = new OpenChangeNamePanelParm();
                parm.titleName = LangDefined.GetText("修改房间名字");
                parm.max = HotProjectDefined.House_roomNameMax;
                parm.text = roomInfo.Name;
                // An empty or null name shows a tip and keeps the dialog open. Otherwise the
                // request uses the room's own idx and the dialog closes. The label changes once
                // OnChangeRoomName fires.
                parm.OnClickConfirm = delegate (string name)
                {
                    if (name == null || name == "")
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("名字不能为空"));
                        return;
                    }
                    HomeworldManager.ReqChangeRoomName(name, (uint)roomInfo.idx);
                    UIManager.HideModule(HotfixUIModuleName.ChangeNamePanel, true);
                };
                UIManager.ShowModule(HotfixUIModuleName.ChangeNamePanel, parm);
            }
        }
    }
    /// <summary>
    /// Passes the clicked room and its homeworld to HomeworldRoomPanel when OnClick opens it.
    /// </summary>
    public class HomeworldRoomOpenParm
    {
        public HomeworldInfo homeInfo;
        public HomeworldRoomInfo roomInfo;
    }
}
