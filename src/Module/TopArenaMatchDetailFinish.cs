/*
 * Shows the finished result of one top-arena match between two players: two side panels, a
 * support-ratio bar and a scrollable list of per-round slots. Awake attaches hotfix wrappers to
 * the side and round objects. Init fills both sides, then InitRound chooses per round between a
 * downloaded fight record and a result rebuilt from ids. Any negative record id sets erroFlag; in
 * that mode formation mirrors for both players are requested, and ErrorShow runs again whenever
 * mirrors arrive or a record download completes. The handlers subscribed in OnEnable all read
 * Info, so they rely on Init having been called.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TopArenaMatchDetailFinish : IGameHotFixItemInterface
    {
        /// <summary>
        /// Match group passed to Init; every later handler reads both players, the fight group and
        /// RecordIds from it.
        /// </summary>
        TopArenaChampionGroupInfo Info;

        TopArenaMatchDetailFinishItem left;
        TopArenaMatchDetailFinishItem right;
        UILabel leftSupportLabel;
        UILabel rightSupportLabel;
        /// <summary>
        /// One entry per grid child, built in Awake, so the prefab fixes how many round slots
        /// exist; record ids past that count are never displayed.
        /// </summary>
        List<TopArenaMatchDetailFinishRoundGroup> roundList = new List<TopArenaMatchDetailFinishRoundGroup>(); 
        /// <summary>
        /// Formation mirrors collected by OnRequestFormationMirror and searched by
        /// RefreshFakeErroInfo; cleared in Init and again before each new mirror request.
        /// </summary>
        List<FightMirrorInfo> mirrorTemp = new List<FightMirrorInfo>();
        UIProgressBar supportBar;
        UIScrollView sv;
        UIGrid grid;
        /// <summary>
        /// Set when any record id is negative; InitRound, OnDownLoadVCRComplete and
        /// OnRequestFormationMirror use it to choose between real-record display and rebuilt
        /// display.
        /// </summary>
        bool erroFlag;
        public override void Awake()
        {
            leftSupportLabel = transform.Find("SupportRatio/Left/Label").GetComponent<UILabel>();
            rightSupportLabel = transform.Find("SupportRatio/Right/Label").GetComponent<UILabel>();
            supportBar = transform.Find("SupportRatio").GetComponent<UIProgressBar>();
            // hotfixName must be set before InitAwake so the wrapper builds the right panel type;
            // panel is cast with as, so a different type gives null.
            var hotUIHandler = transform.Find("Left").AddComponent<HotfixItem>();
            hotUIHandler.hotfixName = typeof(TopArenaMatchDetailFinishItem).Name;
            hotUIHandler.InitAwake();
            left = hotUIHandler.panel as TopArenaMatchDetailFinishItem;
            hotUIHandler = transform.Find("Right").AddComponent<HotfixItem>();
            hotUIHandler.hotfixName = typeof(TopArenaMatchDetailFinishItem).Name;
            hotUIHandler.InitAwake();
            right = hotUIHandler.panel as TopArenaMatchDetailFinishItem;
            sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            for (int i = 0, imax = grid.transform.childCount; i < imax; i++)
            {
                hotUIHandler = grid.transform.GetChild(i).AddComponent<HotfixItem>();
                hotUIHandler.hotfixName = typeof(TopArenaMatchDetailFinishRoundGroup).Name;
                hotUIHandler.InitAwake();
                var roundGroup = hotUIHandler.panel as TopArenaMatchDetailFinishRoundGroup;
                roundList.Add(roundGroup);
            }
        }

        public void Init(TopArenaChampionGroupInfo info)
        {
            mirrorTemp.Clear();
            Info = info;
            left.Init(info.first);
            right.Init(info.second);
            // Reset before InitRound so the error mode of a previously shown match does not carry
            // over.
            erroFlag = false;
            InitRound();
        }

        void InitRound()
        {
            // With null or empty RecordIds the round slots keep whatever active state they had,
            // but the grid and scroll view are still reset below.
            if (Info.RecordIds != null && Info.RecordIds.Length > 0)
            {
                // All ids are checked, and one negative id switches the whole match into rebuilt
                // mode.
                for (int i = 0; i < Info.RecordIds.Length; i++)
                {
                    if (Info.RecordIds[i] < 0)
                    {
                        erroFlag = true;
                    }
                }
                if (!erroFlag)
                {
                    int len = Info.RecordIds.Length;
                    // For example, with three slots and RecordIds {11, 12}, slots 0 and 1 are
                    // shown and slot 2 is hidden.
                    for (int i = 0, imax = roundList.Count; i < imax; i++)
                    {
                        if (i < len)
                        {
                            roundList[i].gameObject.SetActive(true);
                            // If the record is not available, SetNull shows the slot empty;
                            // OnDownLoadVCRComplete fills it in once HotfixVcrManager reports that
                            // id as downloaded.
                            if (HotfixVcrManager.TryToGetFightLogInfo((uint)Info.RecordIds[i], out FightLogInfoTemp vcrInfo, true))
                            {
                                roundList[i].Init(Info, vcrInfo, i);
                            }
                            else
                            {
                                roundList[i].SetNull(i);
                            }
                        }
                        else
                        {
                            roundList[i].gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    mirrorTemp.Clear();
                    // Collects distinct mirror ids from both non-robot players. Robots are filled
                    // in through arena defense info in RefreshFakeErroInfo instead.
                    List<uint> apply = new List<uint>();
                    if (!ProjectSetting.IsRobot(Info.first.UserId))
                    {
                        for (int i = 0; i < Info.first.MirrorIds.Length; i++)
                        {
                            if (!apply.Contains(Info.first.MirrorIds[i]))
                            {
                                apply.Add(Info.first.MirrorIds[i]);
                            }
                        }
                    }
                    if (!ProjectSetting.IsRobot(Info.second.UserId))
                    {
                        for (int i = 0; i < Info.second.MirrorIds.Length; i++)
                        {
                            if (!apply.Contains(Info.second.MirrorIds[i]))
                            {
                                apply.Add(Info.second.MirrorIds[i]);
                            }
                        }
                    }
                    // The reply comes through OnRequestFormationMirror, which appends to
                    // mirrorTemp and calls ErrorShow again.
                    FightManager.formationHandler.RequestFormationMirror(apply);
                    // This first pass runs before any mirrors arrive, so hero line-ups stay empty
                    // until the callback redraws.
                    ErrorShow();
                }
            }

            // Repositioning after slots are shown or hidden closes the gaps left by hidden slots,
            // and the scroll view returns to its start.
            grid.Reposition();
            sv.ResetPosition();
        }

        /// <summary>
        /// Redraws every slot in rebuilt mode. A positive id gets its winner from the record
        /// through GetWinByVcr. Any other id holds the winner's user id, negated.
        /// </summary>
        void ErrorShow()
        {
            // Becomes false when a positive id's record is missing. Later rounds are then only
            // appended to debugInfo and not drawn until a later ErrorShow call.
            bool fakeWinInfoGet = true;
            int leftIndex = 0;
            int rightIndex = 0;
            int len = Info.RecordIds.Length;
            string debugInfo = "";
            for (int i = 0, imax = roundList.Count; i < imax; i++)
            {
                if (i < len)
                {
                    roundList[i].gameObject.SetActive(true);

                    if (Info.RecordIds[i] > 0)
                    {
                        if (HotfixVcrManager.TryToGetFightLogInfo((uint)Info.RecordIds[i], out FightLogInfoTemp vcrInfo, true))
                        {
                            bool win = TopArenaMatchDetailFinishRoundGroup.GetWinByVcr(Info, vcrInfo);
                            RefreshFakeErroInfo(fakeWinInfoGet, ref leftIndex, ref rightIndex, ref debugInfo, i, win);
                        }
                        else
                        {
                            fakeWinInfoGet = false;
                            roundList[i].SetNull(i);
                        }
                    }
                    else
                    {
                        var info = Info;
                        // For example, with first.UserId 1005 and RecordIds[i] of -1005, win is
                        // true and the first player took the round; any other value counts as a
                        // win for the second player.
                        bool win = (long)info.first.UserId == -info.RecordIds[i];
                        RefreshFakeErroInfo(fakeWinInfoGet, ref leftIndex, ref rightIndex, ref debugInfo, i, win);
                    }
                }
                else
                {
                    roundList[i].gameObject.SetActive(false);
                }

            }
        }

        /// <summary>
        /// Appends "1" or "0" to debugInfo for each round in order, so a win then a loss gives
        /// "10". When fakeWinInfoGet holds, it draws the round result and each side's heroes:
        /// mirrors for real players, defense info for robots.
        /// </summary>
        private void RefreshFakeErroInfo(bool fakeWinInfoGet, ref int leftIndex, ref int rightIndex, ref string debugInfo, int i, bool win)
        {
            if (win) debugInfo += "1";
            else debugInfo += "0";
            if (fakeWinInfoGet)
            {
                roundList[i].InitFakeByWinLose(Info, win, i);
                if (!ProjectSetting.IsRobot(Info.first.UserId))
                {
                    // Mirror ids are indexed by round. A player with fewer mirror ids than rounds
                    // gets no heroes for that round, and the win/loss string so far is logged as
                    // an error.
                    if (Info.first.MirrorIds.Length > i)
                    {
                        uint mirrorId = Info.first.MirrorIds[i];
                        // Found only if OnRequestFormationMirror has already delivered this
                        // mirror; otherwise the side stays empty until the next ErrorShow.
                        FightMirrorInfo mirror = mirrorTemp.Find(p => p.mirrorId==mirrorId);
                        if (mirror!=null)
                        {
                            roundList[i].SetFakeHeros(mirror, true);
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("胜负不符合逻辑" + debugInfo);
                    }
                }
                else
                {
                    // For a robot the defense info of the TOP_ARENA_CHAMP_FIRST formation is used
                    // for every round.
                    if (HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(Info.first.UserId, out ArenaDefenceInfo defenceInfo, true, (int)FormationType.TOP_ARENA_CHAMP_FIRST))
                    {
                        roundList[i].SetFakeRobot(defenceInfo, true);
                    }
                }

                if (!ProjectSetting.IsRobot(Info.second.UserId))
                {
                    if (Info.second.MirrorIds.Length > i)
                    {
                        uint mirrorId = Info.second.MirrorIds[i];
                        FightMirrorInfo mirror = mirrorTemp.Find(p => p.mirrorId==mirrorId);
                        if (mirror!=null)
                        {
                            roundList[i].SetFakeHeros(mirror, false);
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("胜负不符合逻辑" + debugInfo);
                    }
                }
                else
                {
                    if (HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(Info.second.UserId, out ArenaDefenceInfo defenceInfo, true, (int)FormationType.TOP_ARENA_CHAMP_FIRST))
                    {
                        roundList[i].SetFakeRobot(defenceInfo, false);
                    }
                }

                if (win)
                {
                    rightIndex++;
                }
                else
                {
                    leftIndex++;
                }
            }
        }

        private void InitFake()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Removes exactly the three subscriptions added in OnEnable, so a hidden panel stops
            // reacting to support, mirror and download events.
            HotfixArenaManager.topArenaHandler.OnFightGroupSupportBack -= OnFightGroupSupportBack;
            FightManager.formationHandler.OnRequestFormationMirror -= OnRequestFormationMirror;
            HotfixVcrManager.OnRecordDownLoadComplete -= OnDownLoadVCRComplete;
        }

        public override void OnEnable()
        {
            HotfixArenaManager.topArenaHandler.OnFightGroupSupportBack += OnFightGroupSupportBack;
            FightManager.formationHandler.OnRequestFormationMirror += OnRequestFormationMirror;
            HotfixVcrManager.OnRecordDownLoadComplete += OnDownLoadVCRComplete;
        }

        public override void Start()
        {
        }

        void OnFightGroupSupportBack(TopArenaFightGroupSupportInfo info)
        {
            // Support updates for other fight groups are ignored.
            if (info.FightGroup == Info.FightGroup)
            {
                RefreshSupporInfo();
            }
        }


        /// <summary>
        /// For example, supports of 30 and 10 give a sum of 40, so the labels read 75% and 25% and
        /// the bar is at 0.75. With a sum of 0 the float division gives NaN, so preEven shows 0% on
        /// both sides and centres the bar at 0.5.
        /// </summary>
        void RefreshSupporInfo()
        {

            int leftSuppor = HotfixArenaManager.topArenaHandler.GetSupportNum(Info.FightGroup, Info.first.UserId);
            int rightSuppor = HotfixArenaManager.topArenaHandler.GetSupportNum(Info.FightGroup, Info.second.UserId);
            int sum = leftSuppor + rightSuppor;
            float leftPresent = (float)leftSuppor / (float)sum;
            bool preEven = sum == 0;
            leftSupportLabel.text = string.Format("{0:0%}", preEven ? 0 : leftPresent);
            rightSupportLabel.text = string.Format("{0:0%}", preEven ? 0 : (1f - leftPresent));
            supportBar.value = preEven ? 0.5f : leftPresent;
        }

        /// <summary>
        /// Receives every completed download and ignores ids that are not in this match. In normal
        /// mode only the matching slot is initialised; in error mode the whole list is redrawn by
        /// ErrorShow.
        /// </summary>
        void OnDownLoadVCRComplete(uint vcrid)
        {
            for (int i = 0; i < Info.RecordIds.Length; i++)
            {
                if (vcrid == Info.RecordIds[i])
                {
                    if (HotfixVcrManager.TryToGetFightLogInfo(vcrid, out FightLogInfoTemp vcrInfo, false))
                    {
                        if (!erroFlag)
                        {
                            roundList[i].Init(Info, vcrInfo, i);
                        }
                        else
                        {
                            ErrorShow();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors are appended without removing duplicates, and the Find in RefreshFakeErroInfo
        /// takes the first match. Nothing is redrawn here unless the match is in error mode.
        /// </summary>
        public void OnRequestFormationMirror(List<FightMirrorInfo> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                mirrorTemp.Add(list[i]);
            }
            if (erroFlag)
            {
                ErrorShow();
            }
        }
    }
}
