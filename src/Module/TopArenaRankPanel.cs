/*
 * Shows a scrolling leaderboard for one rank type, plus a separate row for the local player that
 * sits outside the list. Awake hooks a recycling loop scroll view to the mounted row prefab and
 * builds the player's own row from the "MyRank" child by hand. Init first resets the list, then
 * fills it from rank data RankManager already holds or requests that data, and it redraws the
 * player row in both cases. Data that arrives later comes in through OnRankListBack (list) and
 * OnPersonalDataBack (player row), and these handlers are subscribed only while the panel is
 * enabled.
 */
using System.Collections.Generic;

using UnityEngine;

using Dalnoro.App.UI;
using Dalnoro.App.Rank;
using Dalnoro.App.User;
using Dalnoro.App.Fight;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Arena;


namespace Dalnoro.Module
{
    class TopArenaRankPanel : IGameHotFixPanelInterface
    {
        GameObject _itemPerfab;
        UIGrid _grid;
        UIScrollView _sv;
        HotfixCurrencyLoopScrollView _loopSv;
        GameObject noRankLabel;
        TopArenaRankItem myRank;

        List<TopArenaRankItem> _items = new List<TopArenaRankItem>();

		uint rankType = 27;

		public override void Awake()
		{
            var mount = this.transform.GetComponent<PrefabMount>();
            _itemPerfab = mount.GetGameObject("RankItem");
            // Each row the loop view spawns from this prefab is driven by a TopArenaRankItem,
            // named here through the host component's hotfixName.
            _itemPerfab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(TopArenaRankItem).Name;
            _grid = this.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _sv = this.transform.Find("Scroll View").GetComponent<UIScrollView>();
            noRankLabel = this.transform.Find("NoRankLabel").gameObject;
            // The own-rank row lives outside the scroll view, so it gets its own host component
            // and InitAwake is called on it before its panel is read; the "as" cast leaves myRank
            // null if that panel is not a TopArenaRankItem.
            var mySelfCom = this.transform.Find("MyRank").AddComponent<HotfixCurrencyLoopBaseItem>();
            mySelfCom.hotfixName = typeof(TopArenaRankItem).Name;
            mySelfCom.InitAwake();
            myRank = mySelfCom.panel as TopArenaRankItem;

            this._loopSv = this._sv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            // Sets up a single-column vertical list whose cells use the grid's cell width and
            // height; the same argument slot takes grid.maxPerLine in the server list panel.
            this._loopSv.ConfigScrollView(_itemPerfab, ArrangeDirection.Vertical, _grid.cellWidth, _grid.cellHeight, 0f, 1, false);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Starts from an empty list, so that when data has to be requested first, nothing from
            // an earlier opening is shown while the reply is pending.
            this._loopSv.Init(null, -1, false);
            if (RankManager.HasRankListData((RankType)rankType))
            {
                var rankInfo = RankManager.GetRankList<RankInfo>((RankType)rankType);
                RefreshList(rankInfo);
            }
            else
            {
                // The reply is handled by OnRankListBack, which draws the list once RankManager
                // reports this rank type.
                RankManager.RequestRankList((RankType)rankType, true, true, null);
            }
            // The player row does not depend on the list data, so it is drawn on both branches;
            // OnPersonalDataBack redraws it when new arena stats arrive.
            RefreshMyInfo();
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnEnable()
        {
            // Both handlers are added here and removed in OnDisable in matching pairs, so repeated
            // openings never stack duplicate handlers.
            RankManager.OnRankListBack += OnRankListBack;
            HotfixArenaManager.topArenaHandler.OnPersonalDataBack += OnPersonalDataBack;
        }

        public override void OnDisable()
        {
            RankManager.OnRankListBack -= OnRankListBack;
            HotfixArenaManager.topArenaHandler.OnPersonalDataBack -= OnPersonalDataBack;
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        /// <summary>
        /// A null rankInfo or null list only turns on the "no rank" label and leaves the rows as
        /// they are, while an empty but non-null list also re-initialises the view with zero rows.
        /// </summary>
        void RefreshList(RankInfoList<RankInfo> rankInfo)
        {
            bool isNoRank = false;
            if (rankInfo == null || rankInfo.list == null || rankInfo.list.Count == 0)
            {
                isNoRank = true;
            }
            this.noRankLabel.SetActive(isNoRank);

            if (rankInfo != null && rankInfo.list != null)
            {
                var listInfo = new List<HotfixCurrencyLoopBaseInfo>();
                // The return value is not used, so any change RankSpecialProcessing makes has to
                // happen on rankInfo.list itself, before the rows below are built from it.
                RankSystemHelper.RankSpecialProcessing(rankInfo.list);
                HotfixCurrencyLoopBaseInfo listItemInfo = null;
                for (int i = 0; i < rankInfo.list.Count; i++)
                {
                    listItemInfo = new HotfixCurrencyLoopBaseInfo();
                    listItemInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    // Rows use the keys "RankInfo" and "Rank", the same ones RefreshMyInfo uses,
                    // so one TopArenaRankItem type can draw both the list rows and the player row.
                    listItemInfo.hotfixExtendedDict["RankInfo"] = rankInfo.list[i];
                    listItemInfo.hotfixExtendedDict["Rank"] = rankInfo.list[i].rank;
                    listInfo.Add(listItemInfo);
                }
                this._loopSv.Init(listInfo, -1, false);
            }
        }

        /// <summary>
        /// Fills a RankInfo from the UserManager profile, the arena handler's personal rank and
        /// score, and a formation fight power, then passes it to the separate myRank row in the
        /// same dictionary shape as a list row.
        /// </summary>
        void RefreshMyInfo()
        {
            var sortMgr = HotfixArenaManager.topArenaHandler;
            var myRankInfo = new HotfixCurrencyLoopBaseInfo();
            myRankInfo.hotfixExtendedDict = new Dictionary<string, object>();
            var userInfo = new RankInfo();
            userInfo.userId = UserManager.roleId;
            userInfo.rank = (uint)sortMgr.personalInfo.Rank;
            userInfo.level = UserManager.level;
            userInfo.name = UserManager.nickname;
            userInfo.headBorder = UserManager.HeadBorderId;
            userInfo.headImgId = UserManager.HeadImgId;
            userInfo.headPath = UserManager.headPath;
            userInfo.score = (uint)HotfixArenaManager.topArenaHandler.personalInfo.Score;
            userInfo.fightPower = FightManager.formationHandler.GetFightPower(43);

            myRankInfo.hotfixExtendedDict["RankInfo"] = userInfo;
            myRankInfo.hotfixExtendedDict["Rank"] = userInfo.rank;
            myRank.Init(myRankInfo);
        }

        void OnRankListBack(RankType type)
        {
            // The event carries a rank type, and only a reply whose type matches this panel's
            // rankType reloads the list; replies for any other type are ignored.
            if ((uint)type == this.rankType)
            {
                var rankInfo = RankManager.GetRankList<RankInfo>((RankType)rankType);
                RefreshList(rankInfo);
            }
        }

        void OnPersonalDataBack()
        {
            RefreshMyInfo();
        }
    }
}
