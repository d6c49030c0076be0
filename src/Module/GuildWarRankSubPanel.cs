/*
 * Fills a guild-war ranking panel from a RankInfoList. The first three entries go to fixed
 * top-rank cells and the rest to a recycling scroll view; the player's own guild, when found in
 * the list, also goes to a separate my-info cell. Every cell is a GuildWarNewRankItem fed through
 * a HotfixCurrencyLoopBaseInfo whose extended dictionary carries "RankInfo" and "Rank". Awake and
 * SetItemObject must both run before Init, because Init uses the cells and the scroll view they
 * create.
 */
using System.Collections.Generic;
using Dalnoro.App.Guild;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
public class GuildWarRankSubPanel : IGameHotFixItemInterface
{
    public UnityEngine.GameObject itemObject;
    private HotfixCurrencyLoopScrollView sv;
    private List<GuildWarNewRankItem> _items = new List<GuildWarNewRankItem>();
    private GuildWarNewRankItem _myItem;
    public override void Awake()
    {
        // Each cell is made by attaching a HotfixCurrencyLoopBaseItem named after
        // GuildWarNewRankItem and casting its panel back, so _myItem and _items hold the hotfix
        // instances.
        _myItem =
            transform.Find("MyInfo/TopArenaItem")
                .AddComponent<HotfixCurrencyLoopBaseItem>()
                .InitWithHotfixName(typeof(GuildWarNewRankItem).Name)
                .panel as
                GuildWarNewRankItem;
        // Builds the top cells from TopRank/RankItem1, 2 and 3 in order, so _items[0] shows the
        // first list entry.
        for (int i = 1; i <= 3; i++)
        {
            
            _items.Add(transform.Find("TopRank/RankItem"+i+"/Root")
                .AddComponent<HotfixCurrencyLoopBaseItem>()
                .InitWithHotfixName(typeof(GuildWarNewRankItem).Name)
                .panel as
                GuildWarNewRankItem);
        }
    }

    public void SetItemObject(UnityEngine.GameObject item)
    {
        this.itemObject = item;
        // Creates the scroll view that Init fills. The item prefab and the grid's cell size drive
        // the layout, and a maxPerLine of 0 is passed on as 1.
        sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
        var grid = sv.transform.Find("Grid").GetComponent<UIGrid>();
        sv.GetComponent<UIPanel>().addOrder = 3;
        sv.ConfigScrollView(item, ArrangeDirection.Right, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine==0?1:grid.maxPerLine, true);
    }
    public void Init(Dalnoro.App.Rank.RankInfoList<Dalnoro.App.Rank.RankInfo> rankInfo)
    {
        var RankType = 30u;
        // 显示列表
        List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
        RankInfo my = null;
        uint myRank = 0;
        RankSystemHelper.RankSpecialProcessing(rankInfo.list);
        var special = RankSystemHelper.IsRankNeedSpecialProcessing(RankType);
        for (int i = 0; i < rankInfo.list.Count; i++)
        {
            RankInfo info = rankInfo.list[i];
            HotfixCurrencyLoopBaseInfo loopInfo = new HotfixCurrencyLoopBaseInfo();        
            loopInfo.hotfixExtendedDict = new Dictionary<string, object>();
            loopInfo.hotfixExtendedDict["RankInfo"] = info;
            // The Rank value is chosen three ways. For RankTypeProtectNewFirstRank the rank is
            // capped at 9, so rank 4 stays 4 and rank 12 becomes 9. For types that need special
            // processing, the RankInfo itself is stored. Otherwise the entry's own rank is used.
            if (RankType == RankTypeEnum.RankTypeProtectNewFirstRank)
            {
                loopInfo.hotfixExtendedDict["Rank"] = rankInfo.list[i].rank < 9
                    ? (uint)rankInfo.list[i].rank
                    : 9;
            }
            else if (special)
            {
                loopInfo.hotfixExtendedDict["Rank"] = info;
            }
            else
            {
                loopInfo.hotfixExtendedDict["Rank"] = rankInfo.list[i].rank;
            }
            
            // The player's guild is found by matching the entry's userId to the current guild id.
            // With no current guild, or no match, the my-info cell is hidden below.
            if (GuildManager.currentGuildInfo != null && info.userId == GuildManager.currentGuildInfo.id)
            {
                my = info;
                myRank = (uint)loopInfo.hotfixExtendedDict["Rank"];
            }
            infos.Add(loopInfo);
        }
        // Top cells without an entry are cleared; for example, a two-entry list fills cells 0 and
        // 1 and clears cell 2.
        for (int i = 0; i < _items.Count; i++)
        {
            if (i < infos.Count)
            {
                _items[i].Init(infos[i]);
                _items[i].RefreshUI();
            }
            else
            {
                _items[i].Clear();
            }
        }

        // Entries after the third go to the scroll view. Ten entries fill the three top cells and
        // hand the remaining seven to the scroll view; with three or fewer entries the scroll view
        // is hidden.
        if (infos.Count > 3)
        {
            sv.gameObject.SetActive(true);
            sv.Init(infos.GetRange(3, rankInfo.list.Count-3), -1);
        }
        else
        {
            sv.gameObject.SetActive(false);
        }

        if (my != null)
        {
            _myItem.gameObject.SetActive(true);
            // A new loop info is built for the my-info cell, so it does not share the dictionary
            // of the matching list entry.
            HotfixCurrencyLoopBaseInfo loopInfo = new HotfixCurrencyLoopBaseInfo();        
            loopInfo.hotfixExtendedDict = new Dictionary<string, object>();
            loopInfo.hotfixExtendedDict["RankInfo"] = my;
            loopInfo.hotfixExtendedDict["Rank"] = myRank;
            _myItem.Init(loopInfo);
            _myItem.RefreshUI();
        }
        else
        {
            _myItem.gameObject.SetActive(false);
        }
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
    }
}
}
