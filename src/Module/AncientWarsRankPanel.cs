/*
 * Shows the player's own rank row above the ancient-wars leaderboard. Awake registers the row
 * prefab as a hotfix loop item named AncientWarsRankItem and takes the cell size from the prefab's
 * grid when one exists. Init fills the own row from the user managers with placeholder score and
 * rank, resolves the rank type, and then either draws cached data at once or requests it. Replies
 * arrive through OnRankListBack, which is subscribed only while the panel is enabled and redraws
 * when the uid matches. RefreshRankList fills both the list and the own row's rank and score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.AncientWars;
using Dalnoro.App.Loader;
using Dalnoro.App.Login;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Util;
using static Dalnoro.App.AncientWars.AncientWarsRankManager;

namespace Dalnoro.Module
{
    public class AncientWarsRankPanel : IGameHotFixPanelInterface
    {
        private HotfixCurrencyLoopScrollView _rankSv;
        private GameObject _noRankLabel;
        private PrefabMount _prefabMount = null;
        private RankGroup _rankGroup;
        private UILabel _nameLabel;
        private UILabel _scoreLabel;
        private PlayerHeadIcon _icon;
        private Transform _titleShow;
        private Transform _honorShow;

        private AncientWarsRankType _rankType;

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            _rankSv = transform.Find("RankSv").AddComponent<HotfixCurrencyLoopScrollView>();
            GameObject tmp = _prefabMount.GetGameObject("AncientWarsRankItem");
            // Tags the template with the hotfix class name, so each cloned row runs
            // AncientWarsRankItem.
            tmp.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = "AncientWarsRankItem";
            UIGrid grid = _rankSv.transform.Find("Grid").GetComponent<UIGrid>();
            // With no UIGrid on the Grid child, cells fall back to 100 by 120; otherwise the
            // grid's own cell size is used.
            if(grid == null){
                _rankSv.ConfigScrollView(tmp, ArrangeDirection.Vertical, 100, 120, 0f, 1);
            }else{
                _rankSv.ConfigScrollView(tmp, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0f, 1);
            }
            _rankSv.immediatelyNum = 5;
            _rankSv.isImmediately = true;
            _noRankLabel = transform.Find("NoRankLabel").gameObject;

            Transform ownGroupTs = transform.Find("OwnRankGroup");
            _nameLabel = ownGroupTs.Find("NameLabel").GetComponent<UILabel>();
            _scoreLabel = ownGroupTs.Find("ScoreLabel").GetComponent<UILabel>();
            _rankGroup = ownGroupTs.Find("RankGroup").AddComponent<RankGroup>();
            _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(ownGroupTs.Find("Icon").gameObject);
            _titleShow = ownGroupTs.Find("TitleShowExtend");
            _honorShow = ownGroupTs.Find("HonorShowExtend");
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The rank type is always looked up with these fixed values.
            byte serverType = (byte)1;
            byte camp = 0;
            uint serverId = 0;

            _nameLabel.text = Dalnoro.App.User.UserManager.nickname;
            _icon.Init(Dalnoro.App.User.UserManager.HeadImgId, Dalnoro.App.User.UserManager.HeadBorderId, Dalnoro.App.User.UserManager.headPath, 1);
            UIUtil.AddTitle(_titleShow, Dalnoro.App.User.HotfixUserManager.titleId, false, 2, 1);
            HotfixUIUtil.AddHonor(_honorShow, Dalnoro.App.User.HotfixUserManager.honorId, false, 2, 1);
            // The own score starts blank and the rank starts as "??" until RefreshRankList
            // replaces them.
            _scoreLabel.text = "";
            _rankGroup.InitStr("??");
            _rankType = App.AncientWars.AncientWarsRankManager.GetTypeInfo(serverType, camp, serverId);
            if (App.AncientWars.AncientWarsRankManager.HasRankListData(_rankType.uid))
            {
                RefreshRankList();
            }
            else
            {
                // Requests only this one type; the answer comes back through OnRankListBack, which
                // then calls RefreshRankList.
                App.AncientWars.AncientWarsRankManager.RequestRankList(new List<AncientWarsRankType>() { _rankType }, true, true);
            }
        }

        private void RefreshRankList()
        {
            if (_rankType != null)
            {
                RankInfoList<RankInfo> info = AncientWarsRankManager.GetRankList<RankInfo>((RankType)_rankType.uid);
                // On a missing or empty list, shows the no-rank label, marks the own row as
                // unranked, and returns without calling _rankSv.Init.
                if (info == null || info.list == null || info.list.Count <= 0)
                {
                    _noRankLabel.gameObject.SetActive(true);
                    _scoreLabel.text = LangDefined.GetText("无");
                    _rankGroup.InitStr(LangDefined.GetText("未入榜"));
                    return;
                }
                _noRankLabel.gameObject.SetActive(false);
                List<HotfixCurrencyLoopBaseInfo> li = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < info.list.Count; i++)
                {
                    // Entries with a score of 0 or less are left out of the rows, though they
                    // still count for the emptiness check above. For example, scores 50, 0 and 20
                    // give two rows.
                    if (info.list[i].score > 0)
                    {
                        HotfixCurrencyLoopBaseInfo basinInfo = new HotfixCurrencyLoopBaseInfo();
                        basinInfo.hotfixExtendedDict = new Dictionary<string, object>();
                        basinInfo.hotfixExtendedDict["info"] = info.list[i];
                        li.Add(basinInfo);
                    }
                }
                _rankSv.Init(li);

                // A rank of 0 marks the player as unranked; otherwise the player's score and rank
                // from the same reply are shown.
                if (info.rank == 0)
                {
                    _scoreLabel.text = LangDefined.GetText("无");
                    _rankGroup.InitStr(LangDefined.GetText("未入榜"));
                }
                else
                {
                    _scoreLabel.text = info.score.ToString();
                    _rankGroup.Init((uint)info.rank);
                }
            }
        }

        private void OnRankListBack(uint obj)
        {
            // Replies for other rank types are ignored, as is any reply that comes before Init has
            // set _rankType.
            if (_rankType != null && _rankType.uid == obj)
            {
                RefreshRankList();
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
            // Paired with the subscription in OnEnable, so a disabled panel gets no rank replies.
            App.AncientWars.AncientWarsRankManager.OnRankListBack -= OnRankListBack;
        }
        public override void OnEnable()
        {
            App.AncientWars.AncientWarsRankManager.OnRankListBack += OnRankListBack;
        }
        public override void Start()
        {
        }
    }
}
