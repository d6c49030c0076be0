/*
 * Shows the damage ranking for one guild boss in a looping scroll view, and fetches the ranking
 * when the duplicate-boss handler has none cached. Awake builds the scroll view. The owner must
 * then assign the row prefab and call InitSv before Init, because drawing needs a configured view.
 * While enabled, the panel listens to the handler: a rank reply redraws from the handler's cache.
 * A finished battle schedules a delayed re-request if no ranking is cached yet. _currentDef is the
 * shared state; every callback does nothing while it is null.
 */
using System.Collections.Generic;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class GuildDuplicateBossRank : Hotfix.IGameHotFixItemInterface
    {
        /// <summary>
        /// Row prefab; it must be set before InitSv, which hands it to ConfigScrollView.
        /// </summary>
        public UnityEngine.GameObject GuildDuplicateBossRankItem;

        private HotfixCurrencyLoopScrollView _rankSv;

        /// <summary>
        /// Boss whose ranking is shown; its levelId is the key for every cache check and request.
        /// </summary>
        private GuildBossDefinition _currentDef;

        private UIGrid _grid;

        public override void Awake()
        {
            _rankSv = transform.AddComponent<HotfixCurrencyLoopScrollView>();

            // The Grid child supplies the cell size that InitSv passes to the scroll view.
            _grid = _rankSv.transform.Find("Grid").GetComponent<UIGrid>();
        }

        public void InitSv()
        {
            _rankSv.ConfigScrollView(GuildDuplicateBossRankItem, ArrangeDirection.Vertical, _grid.cellWidth, _grid.cellHeight, 0, 1, false);

            _rankSv.immediatelyNum = 5;
            _rankSv.isImmediately = true;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="def"></param>
        public void Init(GuildBossDefinition def)
        {
            // Stored even when null, so a null definition also silences the later callbacks.
            _currentDef = def;
            if(_currentDef != null)
            {
                // Drops any delayed re-request left from an earlier boss before deciding what to
                // do for this one.
                Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeoutInvoke);
                // A cached ranking is drawn at once; otherwise a damage-type ranking is requested,
                // and the reply redraws through OnRequestDuplicateDpsRank.
                if (HotfixGuildManager.duplicateBossHandler.HasRank(_currentDef.levelId))
                {
                    RefreshRankUI();
                }
                else
                {
                    HotfixGuildManager.duplicateBossHandler.RequestDuplicateDpsRankList(_currentDef.levelId, (byte)GuildHuntRankType.Hurt);
                }
            }
        }

        private void RefreshRankUI()
        {
            // With no cached ranking the view is cleared by passing null instead of a list.
            var rank = HotfixGuildManager.duplicateBossHandler.GetRank(_currentDef.levelId);
            if(rank != null)
            {
                List<HotfixCurrencyLoopBaseInfo> loopInfos = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < rank.Count; i++)
                {
                    var loopInfo = new HotfixCurrencyLoopBaseInfo();
                    loopInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    // Each row carries its entry under the key "info", which
                    // GuildDuplicateBossRankItem.Init reads back.
                    loopInfo.hotfixExtendedDict["info"] = rank[i];

                    loopInfos.Add(loopInfo);
                }

                _rankSv.Init(loopInfos, -1, false);
            }
            else
            {
                _rankSv.Init(null, -1, false);
            }
            
        }
        /// <summary>
        /// 请求排行
        /// </summary>
        /// <param name="bossId"></param>
        /// <param name="type"></param>
        /// <param name="rank"></param>
        private void OnRequestDuplicateDpsRank(uint bossId, GuildHuntRankType type, List<GuildRankInfo> rank)
        {
            // The reply's arguments are ignored; the list is redrawn from the cache for the
            // current boss.
            if(_currentDef != null)
            {
                RefreshRankUI();
            }
        }

        //----------------------------------继承方法--------------------------
        public override void OnDestory()
        {

        }

        //----------------------------------继承方法--------------------------
        public override void OnDisable()
        {
            HotfixGuildManager.duplicateBossHandler.OnRequestDuplicateDpsRank -= OnRequestDuplicateDpsRank;
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateFinish -= OnGuildDuplicateFinish;
            // Also cancels a pending re-request, so a hidden panel does not send one.
            Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeoutInvoke);
        }

        //----------------------------------继承方法--------------------------
        public override void OnEnable()
        {
            HotfixGuildManager.duplicateBossHandler.OnRequestDuplicateDpsRank += OnRequestDuplicateDpsRank;
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateFinish += OnGuildDuplicateFinish;
        }

        /// <summary>
        /// 副本战斗操作回调
        /// </summary>
        /// <param name="obj"></param>
        private void OnGuildDuplicateFinish(BattleResultInfo obj)
        {
            if(_currentDef != null)
            {
                Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeoutInvoke);
                if (!HotfixGuildManager.duplicateBossHandler.HasRank(_currentDef.levelId))
                {
                    // After a battle with no cached ranking, TimeoutInvoke runs after a delay of
                    // 2; removing first keeps repeated finishes down to one pending call.
                    Qingame.Utils.Tick.AddTimeoutInvoke(TimeoutInvoke, 2);
                }
            }
        }

        private void TimeoutInvoke()
        {
            if (_currentDef != null)
            {
                // Checked again because a ranking may have arrived during the delay.
                if (!HotfixGuildManager.duplicateBossHandler.HasRank(_currentDef.levelId))
                {
                    HotfixGuildManager.duplicateBossHandler.RequestDuplicateDpsRankList(_currentDef.levelId, (byte)GuildHuntRankType.Hurt);
                }
            }
        }

        //----------------------------------继承方法--------------------------
        public override void Start()
        {

        }
    }
}
