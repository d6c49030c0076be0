/*
 * Builds and refreshes the top-arena knockout bracket view by binding a fixed set of player slots
 * and connector lines from the transform hierarchy, then filling them from the arena handler's
 * per-round result lists. Awake wraps each slot node in a HotfixItem running
 * TopArenaMatcheProcessItem. It stores slots and lines in lists whose index order is the bracket
 * position. RefreshUI reads the server clock and builds each later winners round by taking the
 * previous round's winners and reordering the next round's entries to match. It then gives every
 * slot its entry, the current time and the like-item prefab, and lights lines only for results
 * that are past and won.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class TopArenaMatcheGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Like-widget prefab copied onto every slot before its Init; the process panel assigns it
        /// in its Awake, and a slot only creates its like widget once this is non-null.
        /// </summary>
        public UnityEngine.GameObject likeItemPrefab;
        /// <summary>
        /// 参赛选手列表
        /// </summary>
        List<TopArenaMatcheProcessItem> items16 = new List<TopArenaMatcheProcessItem>();
        /// <summary>
        /// Later winners-bracket rounds; index i of each list must line up with index i of the
        /// matching infos list, which SetInfo orders by the previous round's winners.
        /// </summary>
        List<TopArenaMatcheProcessItem> items8 = new List<TopArenaMatcheProcessItem>();
        List<TopArenaMatcheProcessItem> items4 = new List<TopArenaMatcheProcessItem>();
        List<TopArenaMatcheProcessItem> items2 = new List<TopArenaMatcheProcessItem>();
        List<TopArenaMatcheProcessItem> items1 = new List<TopArenaMatcheProcessItem>();
        /// <summary>
        /// 8进4-败者区
        /// </summary>
        List<TopArenaMatcheProcessItem> items8Fail = new List<TopArenaMatcheProcessItem>();
        /// <summary>
        /// 4进3-败者区胜场
        /// </summary>
        List<TopArenaMatcheProcessItem> items8FailWin = new List<TopArenaMatcheProcessItem>();
        /// <summary>
        /// 4进3-败者区负场
        /// </summary>
        List<TopArenaMatcheProcessItem> items8FailFail = new List<TopArenaMatcheProcessItem>();
        /// <summary>
        /// 二人赛-败者区参赛选手列表
        /// </summary>
        List<TopArenaMatcheProcessItem> items4Fail = new List<TopArenaMatcheProcessItem>();
        /// <summary>
        /// 胜场线
        /// </summary>
        List<UnityEngine.GameObject> line16 = new List<UnityEngine.GameObject>();
        /// <summary>
        /// Remaining win-line lists; line i belongs to info entry i of the same round, and SetLine
        /// lights it only when that entry's result is out and won.
        /// </summary>
        List<UnityEngine.GameObject> line8 = new List<UnityEngine.GameObject>();
        List<UnityEngine.GameObject> line4 = new List<UnityEngine.GameObject>();
        List<UnityEngine.GameObject> line2 = new List<UnityEngine.GameObject>();

        /// <summary>
        /// Result lists per winners round, rebuilt by each RefreshUI: infos16 is the raw round
        /// list, the others are the next round's entries reordered by the previous round's winners,
        /// and Sort can leave them null.
        /// </summary>
        List<TopArenaChampionInfo> infos16 = new List<TopArenaChampionInfo>();
        List<TopArenaChampionInfo> infos8 = new List<TopArenaChampionInfo>();
        List<TopArenaChampionInfo> infos4 = new List<TopArenaChampionInfo>();
        List<TopArenaChampionInfo> infos2 = new List<TopArenaChampionInfo>();
        /// <summary>
        /// Clock used for every slot and line decision; RefreshUI sets it from server local time
        /// before anything reads it.
        /// </summary>
        DateTime curTime;

        /// <summary>
        /// The order of these calls fixes each list's slot index: left half first, then right,
        /// group by group, player 1 before player 2, so entry i of a result list lands in slot i.
        /// Reordering paths here without matching the order of the handler's lists puts players in
        /// the wrong boxes.
        /// </summary>
        public override void Awake()
        {
            //十六进八胜者区参赛选手列表
            Find(items16, "Left/Rank16/FightGroup1/Player1");
            Find(items16, "Left/Rank16/FightGroup1/Player2");
            Find(items16, "Left/Rank16/FightGroup2/Player1");
            Find(items16, "Left/Rank16/FightGroup2/Player2");
            Find(items16, "Left/Rank16/FightGroup3/Player1");
            Find(items16, "Left/Rank16/FightGroup3/Player2");
            Find(items16, "Left/Rank16/FightGroup4/Player1");
            Find(items16, "Left/Rank16/FightGroup4/Player2");
            Find(items16, "Right/Rank16/FightGroup1/Player1");
            Find(items16, "Right/Rank16/FightGroup1/Player2");
            Find(items16, "Right/Rank16/FightGroup2/Player1");
            Find(items16, "Right/Rank16/FightGroup2/Player2");
            Find(items16, "Right/Rank16/FightGroup3/Player1");
            Find(items16, "Right/Rank16/FightGroup3/Player2");
            Find(items16, "Right/Rank16/FightGroup4/Player1");
            Find(items16, "Right/Rank16/FightGroup4/Player2");
            //八进四胜者区参赛选手列表
            Find(items8, "Left/Rank8/FightGroup1/Player1");
            Find(items8, "Left/Rank8/FightGroup1/Player2");
            Find(items8, "Left/Rank8/FightGroup2/Player1");
            Find(items8, "Left/Rank8/FightGroup2/Player2");
            Find(items8, "Right/Rank8/FightGroup1/Player1");
            Find(items8, "Right/Rank8/FightGroup1/Player2");
            Find(items8, "Right/Rank8/FightGroup2/Player1");
            Find(items8, "Right/Rank8/FightGroup2/Player2");
            //四进二胜者区参赛选手列表
            Find(items4, "Left/Rank4/FightGroup1/Player1");
            Find(items4, "Left/Rank4/FightGroup1/Player2");
            Find(items4, "Right/Rank4/FightGroup1/Player1");
            Find(items4, "Right/Rank4/FightGroup1/Player2");
            //二人赛胜者区参赛选手列表
            Find(items2, "Left/Rank2/FightGroup1/Player1");
            Find(items2, "Right/Rank2/FightGroup1/Player1");
            //冠亚军参赛选手列表
            Find(items1, "Center/Rank1/Player1");
            //八进四败者区参赛选手列表
            Find(items8Fail, "Down/Rank8Fail1/FightGroup1/Player1");
            Find(items8Fail, "Down/Rank8Fail1/FightGroup1/Player2");
            Find(items8Fail, "Down/Rank8Fail2/FightGroup1/Player1");
            Find(items8Fail, "Down/Rank8Fail2/FightGroup1/Player2");
            //二人赛败者区参赛选手列表
            Find(items4Fail, "Down/Rank4Fail/FightGroup1/Player1");
            Find(items4Fail, "Down/Rank4Fail/FightGroup1/Player2");
            //四进三-败者区负场
            Find(items8FailFail, "Down/Rank8FaillFail/FightGroup1/Player1");
            Find(items8FailFail, "Down/Rank8FaillFail/FightGroup1/Player2");
            //四进三-败者区胜场
            Find(items8FailWin, "Down/Rank8FaillWin/FightGroup1/Player1");
            Find(items8FailWin, "Down/Rank8FaillWin/FightGroup1/Player2");

            //赢的线
            //十六进八胜者区
            FindLine(line16, "Light/Left/01/01/Up");
            FindLine(line16, "Light/Left/01/01/Down");
            FindLine(line16, "Light/Left/01/02/Up");
            FindLine(line16, "Light/Left/01/02/Down");
            FindLine(line16, "Light/Left/01/03/Up");
            FindLine(line16, "Light/Left/01/03/Down");
            FindLine(line16, "Light/Left/01/04/Up");
            FindLine(line16, "Light/Left/01/04/Down");
            FindLine(line16, "Light/Right/01/01/Up");
            FindLine(line16, "Light/Right/01/01/Down");
            FindLine(line16, "Light/Right/01/02/Up");
            FindLine(line16, "Light/Right/01/02/Down");
            FindLine(line16, "Light/Right/01/03/Up");
            FindLine(line16, "Light/Right/01/03/Down");
            FindLine(line16, "Light/Right/01/04/Up");
            FindLine(line16, "Light/Right/01/04/Down");
            //八进四胜者区
            FindLine(line8, "Light/Left/02/01/Up");
            FindLine(line8, "Light/Left/02/01/Down");
            FindLine(line8, "Light/Left/02/02/Up");
            FindLine(line8, "Light/Left/02/02/Down");
            FindLine(line8, "Light/Right/02/01/Up");
            FindLine(line8, "Light/Right/02/01/Down");
            FindLine(line8, "Light/Right/02/02/Up");
            FindLine(line8, "Light/Right/02/02/Down");
            //四进二胜者区
            FindLine(line4, "Light/Left/03/01/Up");
            FindLine(line4, "Light/Left/03/01/Down");
            FindLine(line4, "Light/Right/03/01/Up");
            FindLine(line4, "Light/Right/03/01/Down");
            //二人赛胜者区
            FindLine(line2, "Light/Left/Up/01/Up");
            FindLine(line2, "Light/Right/Up/01/Up");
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

        /// <summary>
        /// Wraps the node at path in a HotfixItem running TopArenaMatcheProcessItem and appends its
        /// script. hotfixName has to be set before InitAwake so the matching script is built, and
        /// every path must exist in the hierarchy.
        /// </summary>
        void Find(List<TopArenaMatcheProcessItem> list, string path)
        {
            HotfixItem item = this.transform.Find(path).AddComponent<HotfixItem>();
            item.hotfixName = typeof(TopArenaMatcheProcessItem).Name;
            item.InitAwake();
            TopArenaMatcheProcessItem script = item.panel as TopArenaMatcheProcessItem;
            list.Add(script);
        }

        void FindLine(List<UnityEngine.GameObject> list, string path)
        {
            list.Add(this.transform.Find(path).gameObject);
        }

        /// <summary>
        /// Called by the panel on open and on each timer tick; the whole bracket is rebuilt through
        /// RefreshUI.
        /// </summary>
        public void Init(DateTime time)
        {
            curTime = time;
            RefreshUI();
        }

        /// <summary>
        /// Order matters: all SetInfo calls run first because SetWinIcon and SetLine read the infos
        /// lists they produce. Loser-bracket slots skip that step and ask the handler directly with
        /// a fail index of 1, 2 or 3 that selects the loser sub-list named in the field comments;
        /// type 1 marks the single centre slot as champion.
        /// </summary>
        public void RefreshUI()
        {
            curTime = TimeManager.GetServerLocalDateTime();
            SetInfo(16, 16, out infos16);
            SetInfo(16, 8, out infos8);
            SetInfo(8, 4, out infos4);
            SetInfo(4, 2, out infos2);
            SetWinIcon(16, infos16, items16);
            SetWinIcon(8, infos8, items8);
            SetWinIcon(4, infos4, items4);
            SetWinIcon(2, infos2, items2);
            SetFailIcon(1, items1);
            SetFailIcon(8, items8Fail, 1);
            SetFailIcon(8, items8FailWin, 2);
            SetFailIcon(8, items8FailFail, 3);
            SetFailIcon(4, items4Fail, 1);
            SetLine(16, infos16, line16);
            SetLine(8, infos8, line8);
            SetLine(4, infos4, line4);
            SetLine(2, infos2, line2);
        }

        /// <summary>
        /// When Check passes, slot i gets list[i]; otherwise every slot is reset with null, which
        /// the slot shows as its placeholder. isChampion is true only for type 1, so none of the
        /// winners-round calls set it.
        /// </summary>
        void SetWinIcon(int type, List<TopArenaChampionInfo> list, List<TopArenaMatcheProcessItem> itemList, int fail = 0)
        {
            bool isChampion = type == 1;
            if (Check(list, itemList))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    itemList[i].likeItemPrefab = this.likeItemPrefab;
                    itemList[i].Init(list[i], curTime, isChampion);
                }
            }
            else
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    itemList[i].likeItemPrefab = this.likeItemPrefab;
                    itemList[i].Init(null, curTime, isChampion);
                }
            }
        }

        void SetFailIcon(int type, List<TopArenaMatcheProcessItem> itemList, int fail = 0)
        {
            bool isChampion = type == 1;
            // Pulls the list straight from the handler instead of going through SetInfo. The same
            // all-or-nothing rule applies, so one missing entry blanks the whole group.
            List<TopArenaChampionInfo> chamInfos = HotfixArenaManager.topArenaHandler.GetChamInfoList(type, fail);
            if (Check(chamInfos, itemList))
            {
                for (int i = 0; i < chamInfos.Count; i++)
                {
                    itemList[i].likeItemPrefab = this.likeItemPrefab;
                    itemList[i].Init(chamInfos[i], curTime, isChampion);
                }
            }
            else
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    itemList[i].likeItemPrefab = this.likeItemPrefab;
                    itemList[i].Init(null, curTime, isChampion);
                }
            }
        }

        /// <summary>
        /// Guards the index-by-index pairing: both lists must exist and have equal length. Example:
        /// 7 results against 8 slots logs the two counts and returns false, and the caller then
        /// clears all 8 slots.
        /// </summary>
        bool Check(List<TopArenaChampionInfo> infos, List<TopArenaMatcheProcessItem> items)
        {
            if (infos == null || items == null)
            {
                return false;
            }
            if (infos.Count != items.Count)
            {
                UnityEngine.Debug.Log(string.Format("infos.Count:{0},items.Count:{1}", infos.Count, items.Count));
                return false;
            }
            return true;
        }

        void SetLine(int type, List<TopArenaChampionInfo> infoList, List<UnityEngine.GameObject> lines)
        {
            int count = infoList == null ? 0 : infoList.Count;
            for (int i = 0; i < lines.Count; i++)
            {
                bool isReached = false;
                if (i < count && infoList[i].Time <= curTime)
                {
                    isReached = true;
                }
                if (isReached)
                {
                    lines[i].SetActive(infoList[i].IsWin);
                }
                else
                {
                    lines[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// When both types match, as in (16, 16), the handler's list is returned as is. Otherwise
        /// the type round's results are filtered to winners and Sort reorders the type2 round's
        /// entries by them. For example, SetInfo(16, 8) keeps the 16-player results with IsWin and
        /// orders the 8-player results by those winners.
        /// </summary>
        void SetInfo(int type, int type2, out List<TopArenaChampionInfo> infoList)
        {
            if (type == type2)
            {
                infoList = HotfixArenaManager.topArenaHandler.GetChamInfoList(type, 0);
                return;
            }
            List<TopArenaChampionInfo> winners = HotfixArenaManager.topArenaHandler.GetChamInfoList(type, 0);
            winners = winners.FindAll((TopArenaChampionInfo info) =>
            {
                return info.IsWin;
            });
            List<TopArenaChampionInfo> roundInfos = HotfixArenaManager.topArenaHandler.GetChamInfoList(type2, 0);
            infoList=Sort(winners, roundInfos);
        }

        /// <summary>
        /// Returns roundInfos' entries in the order of winners' UserIds. Example: winners [B, C] against
        /// entries [C, B] give [B, C]. Ids with no match are dropped, so a shorter result fails
        /// Check later. Returns null when either input is null.
        /// </summary>
        List<TopArenaChampionInfo> Sort(List<TopArenaChampionInfo> winners, List<TopArenaChampionInfo> roundInfos)
        {
            if (winners == null || roundInfos == null || winners.Count != winners.Count)
            {
                UnityEngine.Debug.LogWarning(string.Format("{0},{1},{2},{3}", winners == null, roundInfos == null, winners == null ? 0 : winners.Count, roundInfos == null ? 0 : roundInfos.Count));
                return null;
            }
            List<TopArenaChampionInfo> sortedInfos = new List<TopArenaChampionInfo>();
            for (int i = 0; i < winners.Count; i++)
            {
                // Matching is by UserId only; if roundInfos holds the same id twice, List.Find
                // returns the first one.
                TopArenaChampionInfo info = roundInfos.Find((TopArenaChampionInfo t) =>
                {
                    return t.UserId == winners[i].UserId;
                });
                if (info != null)
                {
                    sortedInfos.Add(info);
                }
            }
            return sortedInfos;
        }
    }
}
