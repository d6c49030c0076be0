/*
 * Guild red-packet ranking tab. The top entries go into fixed slots under Frist3Items, the rest
 * into a looping scroll view, and the player's own entry into SelfItem. Init shows the cached rank
 * list if there is one; otherwise it clears the slots and requests the list. The reply arrives
 * through OnRedRankListBack, subscribed only while enabled. RefreshRank sorts
 * redPackeHandler.rankList in place and writes rank numbers into its entries, so every other
 * reader of that shared list sees the sorted, numbered order.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildRedPackeRankGroup : IGameHotFixItemInterface
    {
        private List<GuildRedPackeRankItem> _firstThreeItems = new List<GuildRedPackeRankItem>();

        /// <summary>
        /// Public and set from outside; InitSv adds a component to it, so it must be assigned
        /// before Init runs.
        /// </summary>
        public GameObject ItemPerfab;
        private UILabel _emptyLabel;
        private UILabel _guildLabel;
        private HotfixCurrencyLoopScrollView _sv;
        private UIGrid _grid;
        private GuildRedPackeRankItem _selfItem;
        private bool svInit = false;

        public override void Awake()
        {
            _emptyLabel = transform.Find("NoLabel").GetComponent<UILabel>();
            _firstThreeItems.Clear();
            Transform _item = transform.Find("Frist3Items");
            // The number of fixed slots equals the child count of Frist3Items, with children named
            // Item0, Item1 and so on. Each child hosts a GuildRedPackeRankItem through HotfixItem.
            for (int i = 0; i < _item.childCount; i++)
            {
                HotfixItem rankItem = _item.Find("Item" + i).gameObject.AddComponent<HotfixItem>();
                rankItem.InitWithHotfixName(typeof(GuildRedPackeRankItem).Name);
                _firstThreeItems.Add(rankItem.panel as GuildRedPackeRankItem);
            }

            HotfixItem item = transform.Find("SelfItem/item").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(GuildRedPackeRankItem).Name);
            _selfItem = item.panel as GuildRedPackeRankItem;
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

            _guildLabel = transform.Find("SelfItem/GuildLabel").GetComponent<UILabel>();
        }

        public void InitSv()
        {
            // The flag keeps the loop-item component from being added to the prefab a second time
            // and stops the scroll view from being reconfigured on later Init calls.
            if (!svInit)
            {
                svInit = true;
                ItemPerfab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(GuildRedPackeRankLoopItem).Name;
                _sv.ConfigScrollView(ItemPerfab, ArrangeDirection.VERTICAL, _grid.cellWidth, _grid.cellHeight, 0, 1, false);
            }
        }

        public void Init()
        {
            InitSv();

            // A null list means no data yet. The slots are cleared and a request goes out, and
            // OnRedRankListBack redraws once the reply arrives.
            if (HotfixGuildManager.redPackeHandler.rankList == null)
            {
                for (int i = 0; i < _firstThreeItems.Count; i++)
                {
                    _firstThreeItems[i].Clear();
                }

                HotfixGuildManager.redPackeHandler.ReqRankList();
            }
            else
            {
                RefreshRank();
            }
        }

        public void RefreshRank()
        {
            if (GuildManager.currentGuildInfo != null)
            {
                _guildLabel.text = GuildManager.currentGuildInfo.name;
            }

            List<GuildRedPackeRankInfo> list = HotfixGuildManager.redPackeHandler.rankList;
            list.Sort(HotfixGuildManager.redPackeHandler.RankSort);
            for (int i = 0; i < list.Count; i++)
            {
                // Ranks follow the sorted order: the first entry after RankSort gets 1, the second
                // 2, and so on.
                list[i].rank = (uint) (i + 1);
            }

            for (int i = 0; i < _firstThreeItems.Count; i++)
            {
                if (list.Count > i)
                {
                    _firstThreeItems[i].Init(list[i]);
                }
                else
                {
                    _firstThreeItems[i].Clear();
                }
            }

            List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
            // Rows start after the fixed slots: with 3 slots and 10 entries, indices 3 to 9 become
            // 7 scroll rows.
            for (int i = _firstThreeItems.Count; i < list.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo rowInfo = new HotfixCurrencyLoopBaseInfo();
                rowInfo.hotfixExtendedDict = new Dictionary<string, object>();
                rowInfo.hotfixExtendedDict["info"] = list[i];
                baseInfos.Add(rowInfo);
            }

            // Only the scroll rows count here, so with 3 or fewer entries the empty label shows
            // even though the fixed slots are filled.
            if (baseInfos.Count > 0)
            {
                _emptyLabel.gameObject.SetActive(false);
            }
            else
            {
                _emptyLabel.gameObject.SetActive(true);
            }

            _sv.Init(baseInfos);

            // The player's own entry is found by matching userId against UserManager.roleId.
            GuildRedPackeRankInfo selfInfo = list.Find((GuildRedPackeRankInfo p) => { return p.userId == UserManager.roleId; });
            if (selfInfo != null)
            {
                _selfItem.Init(selfInfo);
            }
            else
            {
                // If the player is not on the list, a placeholder is built from their profile with
                // zero red packets and rank 0.
                selfInfo = new GuildRedPackeRankInfo();
                selfInfo.name = UserManager.nickname;
                selfInfo.level = UserManager.level;
                selfInfo.redNum = 0;
                selfInfo.rank = 0;
                selfInfo.headBorder = UserManager.HeadBorderId;
                selfInfo.headImgId = UserManager.HeadImgId;
                selfInfo.headPath = UserManager.headPath;
                _selfItem.Init(selfInfo);
                Debug.Log("排行榜没有自己信息");
            }
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnDisable()
        {
            HotfixGuildManager.redPackeHandler.OnRedRankListBack -= OnRedRankListBack;
        }

        public override void OnEnable()
        {
            HotfixGuildManager.redPackeHandler.OnRedRankListBack += OnRedRankListBack;
        }

        private void OnRedRankListBack()
        {
            // A callback without a list is ignored, because RefreshRank would fail on a null list.
            if (HotfixGuildManager.redPackeHandler.rankList != null)
            {
                RefreshRank();
            }
        }
    }
}
