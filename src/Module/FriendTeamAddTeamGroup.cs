/*
 * The part of a panel that lists friend teams the player can apply to, with search by team name.
 * Init sets up the scroll view once. It then either asks the server for a fresh list (type 2),
 * when FriendTeamManager.isRefreshTeamList allows it, or redraws the cached addTeamList. Replies
 * arrive through OnAddTeamLsitBack: type 1 is a search result and any other type is the normal
 * list. _isSearch records which one is shown, for the empty-list message and the cancel button.
 * Button and reply handlers are added in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{
    public class FriendTeamAddTeamGroup : IGameHotFixItemInterface
    {
        private HotfixCurrencyLoopScrollView _teamSv;
        private UIInput _input;
        private GameObject _cancelButton;
        private GameObject _searchButton;
        private GameObject _refreshButton;
        private UILabel _noLabel;
        private bool _isInitSv;
        /// <summary>
        /// The row template given to the scroll view; it must be set before the first Init.
        /// </summary>
        public GameObject FriendTeamAddTeamItem;

        public override void Awake()
        {
            _input = transform.Find("InputLabel").GetComponent<UIInput>();
            _cancelButton = _input.transform.Find("CancelButton").gameObject;

            _searchButton = transform.Find("SearchButton").gameObject;
            _refreshButton = transform.Find("RefreshButton").gameObject;
            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();
            _teamSv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
        }
        private void InitSv()
        {
            if (!_isInitSv)
            {
                _isInitSv = true;
                // Runs only once because of _isInitSv, so later Init calls keep the first setup.
                _teamSv.ConfigScrollView(FriendTeamAddTeamItem, ArrangeDirection.Right, 100000 / 500f, 124, gap:0,startGap:1);
            }
        }
        private bool _isSearch;
        public void Init()
        {
            _isSearch = false;

            InitSv();
            // When a refresh is allowed, the list is emptied and the empty label hidden while the
            // reply is awaited; otherwise the cached list is shown and nothing is requested.
            if (FriendTeamManager.isRefreshTeamList)
            {
                _noLabel.gameObject.SetActive(false);
                _teamSv.Init();
                FriendTeamManager.ReqGetTeamList(2);
            }
            else
            {
                RefreshList(FriendTeamManager.addTeamList);
            }
        }
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_cancelButton).onClick -= OnCancelClick;
            UIEventListener.Get(_searchButton).onClick -= OnSearchClick;
            UIEventListener.Get(_refreshButton).onClick -= OnRefreshClick;
            FriendTeamManager.OnAddTeamLsitBack -= OnAddTeamLsitBack;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_cancelButton).onClick += OnCancelClick;
            UIEventListener.Get(_searchButton).onClick += OnSearchClick;
            UIEventListener.Get(_refreshButton).onClick += OnRefreshClick;
            FriendTeamManager.OnAddTeamLsitBack += OnAddTeamLsitBack;
        }

        private void OnAddTeamLsitBack(byte type)
        {
            if (type == 1)
            {
                // Search results set _isSearch, which makes the cancel button restore the normal
                // list and changes the empty-list message.
                _isSearch = true;
                RefreshList(FriendTeamManager.searchTeamList);
            }
            else
            {
                _isSearch = false;
                RefreshList(FriendTeamManager.addTeamList);
            }
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        /// <param name="list"></param>
        private void RefreshList(System.Collections.Generic.List<FriendAddTeamInfo> list)
        {
            // A null or empty list shows the empty label, with the search or the default message,
            // and an empty scroll view.
            if (list == null || list.Count == 0)
            {
                _noLabel.gameObject.SetActive(true);
                if (_isSearch)
                {
                    _noLabel.text = LangDefined.GetText("没有搜索到相关队伍");
                }
                else
                {
                    _noLabel.text = LangDefined.GetText("当前无可申请队伍");
                }
                _teamSv.Init();
                return;
            }
            _noLabel.gameObject.SetActive(false);
            System.Collections.Generic.List<HotfixCurrencyLoopBaseInfo> itemList = new System.Collections.Generic.List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                // Each team is wrapped under the "info" key, which FriendTeamAddTeamItem.Init
                // reads back.
                HotfixCurrencyLoopBaseInfo item = new HotfixCurrencyLoopBaseInfo();
                item.hotfixExtendedDict = new System.Collections.Generic.Dictionary<string, object>();
                item.hotfixExtendedDict["info"] = list[i];
                itemList.Add(item);
            }
            _teamSv.Init(itemList);
        }

        private void OnRefreshClick(GameObject go)
        {
            // The refresh button sends a type 2 request only when the manager flag allows it;
            // otherwise it shows a float tip and sends nothing.
            if (FriendTeamManager.isRefreshTeamList)
            {
                FriendTeamManager.refreshTeamTime = TimeManager.GetServerLocalDateTime();
                FriendTeamManager.ReqGetTeamList(2);
            }
            else
            {
                Dalnoro.App.UI.UIManager.ShowFloatTips(Defined.LangDefined.GetText("请勿频繁操作"));
            }
        }

        private void OnSearchClick(GameObject go)
        {
            // Input that is blank after trimming shows a tip; otherwise a type 1 search request is
            // sent, and its reply switches the list to search results.
            string strInput = _input.value.Trim();
            if (string.IsNullOrEmpty(strInput))
            {
                Dalnoro.App.UI.UIManager.ShowFloatTips(Defined.LangDefined.GetText("请输入小队名称"));
                return;
            }
            FriendTeamManager.ReqGetTeamList(1, strInput);
        }

        private void OnCancelClick(GameObject go)
        {
            // Cancel does something only while search results are shown: it clears the input and
            // shows the cached normal list again, with no request.
            if (_isSearch)
            {
                _isSearch = false;
                _input.value = string.Empty;
                RefreshList(FriendTeamManager.addTeamList);
            }
        }
        public override void Start()
        {
        }
    }
}
