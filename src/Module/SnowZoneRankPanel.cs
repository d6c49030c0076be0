/*
 * Shows the snow leaderboard and the player's own row. Init draws at once if RankManager already
 * holds snow-rank data; otherwise it requests the list. OnEnable subscribes to OnRankListBack,
 * which redraws only for RankType.SnowRank, and OnDisable unsubscribes. RefreshUI wraps each
 * RankInfo for the looping scroll view, whose rows are SnowZoneRankItem instances. It fills the
 * own row from the user managers plus the player's rank and score carried in the list data.
 */
using System.Collections.Generic;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.Mount;
using Dalnoro.App.User;
using Dalnoro.App;
using Dalnoro.Enums;
using Qingame.Sproto;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class SnowZoneRankPanel : IGameHotFixPanelInterface
    {
        //排行榜
        private HotfixCurrencyLoopScrollView _rankSv;
        //显示暂无排名的标签，在没有个人排行数据的时候显示
        private GameObject _noRankLabel;
        // 挂载脚本
        private PrefabMount _prefabMount;

        private RankGroup _rankGroup;
        private UILabel _nameLabel;
        private UILabel _scoreLabel;
        private PlayerHeadIcon _icon;
        private Transform _titleShow;
        private Transform _honorShow;

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            // The item prefab from PrefabMount gets a loop-item component naming SnowZoneRankItem,
            // so that class drives each row the scroll view creates.
            _rankSv = transform.Find("RankSv").AddComponent<HotfixCurrencyLoopScrollView>();
            GameObject item = _prefabMount.GetGameObject("SnowZoneRankItem");
            item.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = "SnowZoneRankItem";
            _rankSv.ConfigScrollView(item, ArrangeDirection.Vertical, 100f, 120f, 0f, 1, false);
            _rankSv.immediatelyNum = 5;
            _rankSv.isImmediately = true;
            _noRankLabel = transform.Find("NoRankLabel").gameObject;

            Transform owRank = transform.Find("OwnRankGroup");
            _nameLabel = owRank.Find("NameLabel").GetComponent<UILabel>();
            _scoreLabel = owRank.Find("ScoreLabel").GetComponent<UILabel>();
            _rankGroup = owRank.Find("RankGroup").AddComponent<RankGroup>();
            _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(owRank.Find("Icon").gameObject);
            _titleShow = owRank.Find("TitleShowExtend");
            _honorShow = owRank.Find("HonorShowExtend");
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if (RankManager.HasRankListData(RankType.SnowRank))
            {
                RefreshUI();
            }else
            {
                // The response arrives through OnRankListBack, which calls RefreshUI. If the panel
                // is disabled before it arrives, no redraw happens.
                RankManager.RequestRankList(RankType.SnowRank, true, true);
            }
        }

        private void RefreshUI()
        {
            RankInfoList<RankInfo> rankList = RankManager.GetRankList<RankInfo>(RankType.SnowRank);

            //自己名字
            _nameLabel.text = UserManager.nickname;
       
            // Name, head icon, title and honor always come from the user managers, whether or not
            // rank data exists.
            _icon.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath, OtherPropertyTipsPosition.Left);

            //称号
            UIUtil.AddTitle(_titleShow, HotfixUserManager.titleId, false, OtherPropertyTipsPosition.Center, 1);
            //尊号
            HotfixUIUtil.AddHonor(_honorShow, HotfixUserManager.honorId, false, OtherPropertyTipsPosition.Center, 1);

            if (rankList != null && rankList.list.Count > 0)
            {
                // Each row gets its own dictionary with the RankInfo under "info", the key that
                // SnowZoneRankItem.Init looks up.
                List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < rankList.list.Count; i++)
                {
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["info"] = rankList.list[i];
                    infos.Add(info);
                }
                _rankSv.Init(infos, -1, false);
                _noRankLabel.SetActive(false);

                //分数
                if (rankList.rank == 0)
                {
                    // Rank 0 marks the player as unranked even when the list has entries, so the
                    // score shows none and the badge shows the unranked text.
                    _scoreLabel.text = LangDefined.GetText("无");
                    _rankGroup.InitStr(LangDefined.GetText("未入榜"));
                }
                else
                {
                    // Score and rank come from the list's own fields for this player, not from any
                    // entry in it.
                    _scoreLabel.text = rankList.score.ToString();
                    _rankGroup.Init(rankList.rank);
                }
                
            }
            else
            {
                // A missing or empty list shows the no-rank label and an unranked own row,
                // whatever rank the data holds.
                _scoreLabel.text = LangDefined.GetText("无");
                _rankGroup.InitStr(LangDefined.GetText("未入榜"));
                _noRankLabel.SetActive(true);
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
            //取消事件监听
            RankManager.OnRankListBack -= OnRankListBack;
        }

        public override void OnEnable()
        {
            //添加排行榜的监听
            RankManager.OnRankListBack += OnRankListBack;
        }

        private void OnRankListBack(RankType type)
        {
            // Responses for other rank types are ignored.
            if(type == RankType.SnowRank)
            {
                RefreshUI();
            }
        }

        public override void Start()
        {
        }
    }
}
