/*
 * Lets the current user reorder the entries on their log panel and toggle which ones are shown.
 * Each click queues a command with PlayerLogManager.AddCommand, then redraws from the user's
 * PlayerLogData. The queued commands are submitted once, when the close button asks
 * ReqSaveSetting. Rows are pooled like the log panel's and get their callbacks again on every
 * redraw.
 */
using System.Collections.Generic;
using Dalnoro.App.PlayerLog;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class PlayerLogSettingPanel : IGameHotFixPanelInterface
    {
        public List<PlayerLogSettingItem> items = new List<PlayerLogSettingItem>();

		private UnityEngine.GameObject _closeBtn;

		private PrefabMount _perfabMount;
		private UnityEngine.GameObject _playerLogSettingItem;
		private UIScrollView _playerLogSettingSettingPanelSv;
		private UIGrid _scrollViewGrid;

		private void GenAwake()
		{
			_perfabMount = transform.GetComponent<Dalnoro.Mount.PrefabMount>();
			_playerLogSettingItem = _perfabMount.GetGameObject("PlayerLogSettingItem");
			_playerLogSettingSettingPanelSv = transform.Find("Scroll View").GetComponent<UIScrollView>();
			_scrollViewGrid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
		}

		public override void Awake()
		{
			GenAwake();
			_closeBtn = transform.Find("CloseButton").gameObject;
		}

        public override void Init(object obj = null, bool isResume = false)
        {
            //刷新一遍排序 和 设置
            PlayerLogData data = PlayerLogManager.GetData(UserManager.roleId);
            RefreshSetting(data);
            _playerLogSettingSettingPanelSv.ResetPosition();
        }
        /// <summary>
        /// 刷新排序后的列表
        /// </summary>
        /// <param name="data"></param>
        void RefreshSetting(PlayerLogData data)
        {
            PlayerLogTimeDefintion PlayLefintion = PlayerLogDefined.GetInstance().GetCurTimeDefintion();
            // ClickUpShow finds neighbours by indexing showSetting with seletedIndex ± 1, so it
            // relies on the order set by this sort.
            data.showSetting.Sort(PlayerLogHelper.SortShowSetting);
            //最大展示 多少消息
            int maxShow = 0;
            // maxShow starts at 0, so with nothing selected the result is 0; seletedIndex values
            // -1, 0, 3 give 3. Each item gets it as count to decide whether to hide its down
            // button.
            maxShow = GetMaxShowCount(data, maxShow);
            // Every setting gets a row here, including hidden ones, unlike the log panel, which
            // skips them.
            for (int i = 0; i < data.showSetting.Count; i++)
            {
                PlayerLogShowSetting setting = data.showSetting[i];
                PlayerLogSettingItem item = GetItem((int)i);
                item.gameObject.SetActive(true);
                item.gameObject.name = setting.defid.ToString();
                // Plain assignment rather than += keeps repeated redraws from stacking callbacks
                // on reused rows.
                item.clickSettingCallback = ClickSettingShow;
                item.clickUpCallback = ClickUpShow;
                item.Init(data, setting, maxShow);
            }
            for (int i = data.showSetting.Count; i < items.Count; i++)
            {
                //隐藏道具
                items[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The maxShow argument is the starting floor of the maximum.
        /// </summary>
        private static int GetMaxShowCount(PlayerLogData data, int maxShow)
        {
            for (int i = 0; i < data.showSetting.Count; i++)
            {
                if (maxShow < data.showSetting[i].seletedIndex)
                {
                    maxShow = data.showSetting[i].seletedIndex;
                }
            }

            return maxShow;
        }
        
        public PlayerLogSettingItem GetItem(int index)
        {
            // Same pooling as the log panel: callers go up from 0, so the pool grows by at most
            // one row per call.
            if (items.Count > index)
            {
                return items[index];
            }
            else
            {
                PlayerLogSettingItem item = (NGUITools.AddChild(_scrollViewGrid.transform, _playerLogSettingItem).transform).AddHotfixItemComponent<PlayerLogSettingItem>();
                items.Add(item);
                return item;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_closeBtn).onClick += OnClickCloseBtn;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_closeBtn).onClick -= OnClickCloseBtn;
        }
        /// <summary>
        /// 关闭界面的时候统一提交一次
        /// </summary>
        /// <param name="go"></param>
        void OnClickCloseBtn(UnityEngine.GameObject go)
        {
            // Saves only when commands were queued, so closing without changes sends nothing; the
            // queue is cleared before ReqSaveSetting is called.
            if (PlayerLogManager.settingCommandTemp.Count != 0)
            {
                PlayerLogManager.settingCommandTemp.Clear();
                PlayerLogManager.ReqSaveSetting();
            }
        }

        public override void Start()
        {
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Swaps the entry with its neighbour one position above or below by seletedIndex; for
        /// example, seletedIndex 2 moving up pairs with showSetting[1]. The row shows these buttons
        /// only where such a neighbour exists.
        /// </summary>
        void ClickUpShow(uint id, bool isUp)
        {
            //替换
            PlayerLogData data = PlayerLogManager.GetData(UserManager.roleId);
            if (isUp)
            {
                PlayerLogShowSetting itemSetting = data.GetShowSetting(id);
                PlayerLogShowSetting itemNeedChangeSetting = data.showSetting[itemSetting.seletedIndex - 1];
                PlayerLogManager.AddCommand(new PlayerLogManager.ExchangeLog() { id = itemSetting.defid, id2 = itemNeedChangeSetting.defid });
            }
            else
            {
                PlayerLogShowSetting itemSetting = data.GetShowSetting(id);
                PlayerLogShowSetting itemNeedChangeSetting = data.showSetting[itemSetting.seletedIndex + 1];
                PlayerLogManager.AddCommand(new PlayerLogManager.ExchangeLog() { id = itemSetting.defid, id2 = itemNeedChangeSetting.defid });

            }
            RefreshSetting(data);
        }

        void ClickSettingShow(uint id)
        {
            //替换
            PlayerLogData data = PlayerLogManager.GetData(UserManager.roleId);
            PlayerLogShowSetting itemSetting = data.GetShowSetting(id);
            // value is true when the entry is currently hidden (-1), so each click asks to flip
            // visibility.
            PlayerLogManager.AddCommand(new PlayerLogManager.SetToShow() { id = itemSetting.defid, value= itemSetting.seletedIndex == -1 });
            RefreshSetting(data);
        }
    }
    
}
