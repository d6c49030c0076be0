/*
 * Shows one sub-area of the array battle: a list of the players posted there and a scrolling log
 * of fights involving them. Init keeps the open parameters in a static field, rebuilds the player
 * rows from openParm.datas, collects their role ids into player, and asks ImmortalArrayManager for
 * logs filtered by those ids. Cached logs are shown at once and requested again only when they are
 * more than twenty seconds old. With no cache, the log list starts empty until OnReqLogBack
 * redraws it. While the panel is enabled, entering a fight or a died error redraws the player
 * rows.
 */
using System.Collections.Generic;
using Dalnoro.App.Util;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    public class ImmortalArraySubAreaPanel : IGameHotFixPanelInterface
    {
        public HotfixCurrencyLoopScrollView logSv;
        public List<ImmortalArraySubAreaPlayerItem> itemList;

        /// <summary>
        /// Static, so calling Init with null reuses the parameters from the previous opening of the
        /// panel.
        /// </summary>
        private static ImmortalArraySubAreaOpenParm openParm;

        public UILabel titleLabel;

        private Dalnoro.Mount.PrefabMount _perfabMount;
        private GameObject _immortalArraySubAreaPlayerItem;
        private GameObject _immortalArraySubAreaLogItem;
        private UIScrollView _subAreaScrollViewSv;
        private UIGrid _subAreaScrollViewGrid;
        private UIScrollView _fightLogScrollViewSv;
        private UIGrid _fightLogScrollViewGrid;
        private void GenAwake()
        {
            this._perfabMount = this.transform.GetComponent<PrefabMount>();
            this._immortalArraySubAreaPlayerItem = _perfabMount.GetGameObject("ImmortalArraySubAreaPlayerItem");
            this._immortalArraySubAreaLogItem = _perfabMount.GetGameObject("ImmortalArraySubAreaLogItem");
            this._subAreaScrollViewSv = base.transform.Find("Bg/SubAreaScrollView").GetComponent<UIScrollView>();
            this._subAreaScrollViewGrid = base.transform.Find("Bg/SubAreaScrollView/Grid").GetComponent<UIGrid>();
            this._fightLogScrollViewSv = base.transform.Find("Bg/FightLogScroll View").GetComponent<UIScrollView>();
            this._fightLogScrollViewGrid = base.transform.Find("Bg/FightLogScroll View/Grid").GetComponent<UIGrid>();
        }

        public override void Awake()
        {
            GenAwake();
            
            titleLabel = transform.Find("Bg/titleLabel").GetComponent<UILabel>();
            // The log list is a loop scroll view added at runtime to the existing scroll object,
            // using the log item prefab and the grid's cell size for each row.
            logSv = _fightLogScrollViewSv.transform.AddComponent<HotfixCurrencyLoopScrollView>();
            logSv.ConfigScrollView(_immortalArraySubAreaLogItem, ArrangeDirection.FromTopToBottom, _fightLogScrollViewGrid.cellWidth, _fightLogScrollViewGrid.cellHeight, 0, 1, true);
            itemList = new List<ImmortalArraySubAreaPlayerItem>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj != null)
            {
                openParm = obj as ImmortalArraySubAreaOpenParm;
            }
            // Cleared before refilling, so role ids from an earlier opening do not leak into the
            // log filter.
            player.Clear();
            RefreshAreaPlayer();

            ImmortalArrayAreaData areaData;
            ImmortalArrayAreaSubData subData;
            ImmortalArrayManager.GetAreaDataAndCampData(openParm.camp, openParm.type, openParm.areaId, out areaData, out subData);


            // player must be filled before GetFightLog, which receives it as the set of role ids
            // for the logs.
            if (openParm.datas != null)
            {
                for (int i = 0; i < openParm.datas.Count; i++)
                {
                    player.Add(openParm.datas[i].roleId);
                }
            }

            List<ImmortalArrayFightLog> logs = ImmortalArrayManager.GetFightLog(openParm.camp, openParm.type, openParm.areaId, player);
            if (logs != null)
            {
                RefreshLogs(logs);
                // Example: a cache stamped 25 seconds before the current server time gives 25 >
                // 20, so fresh logs are requested while the cached ones stay visible; at 10
                // seconds nothing is sent.
                if ((App.TimeDate.TimeManager.GetServerLocalDateTime() - subData.fightLogCacheTime).TotalSeconds > 20)
                {
                    ImmortalArrayManager.ReqFightLog(openParm.type, openParm.camp, openParm.areaId, OnReqLogBack);
                }
            }
            else
            {
                ImmortalArrayManager.ReqFightLog(openParm.type, openParm.camp, openParm.areaId, OnReqLogBack);
                // Starts the list with no data while the request is pending.
                logSv.Init(null);
            }
        }

        private void OnReqLogBack()
        {
            ImmortalArrayAreaData areaData;
            ImmortalArrayAreaSubData subData;
            ImmortalArrayManager.GetAreaDataAndCampData(openParm.camp, openParm.type, openParm.areaId, out areaData, out subData);
            RefreshLogs(ImmortalArrayManager.GetFightLog(openParm.camp, openParm.type, openParm.areaId, player));
        }

        private void RefreshLogs(List<ImmortalArrayFightLog> logs)
        {
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            // Each log is wrapped in its own HotfixCurrencyLoopBaseInfo under the key "content",
            // which ImmortalArraySubAreaLogItem.Init reads back.
            for (int i = 0; i < logs.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["content"] = logs[i];
                infos.Add(info);
            }
            logSv.Init(infos);
        }

        private void RefreshAreaPlayer()
        {
            ImmortalArrayAreaData areaData;
            ImmortalArrayAreaSubData subData;
            ImmortalArrayManager.GetAreaDataAndCampData(openParm.camp, openParm.type, openParm.areaId, out areaData, out subData);
            List<ImmortalArrayPlayerData> playerDatas = openParm.datas;
            if (playerDatas != null && playerDatas.Count > 0)
            {
                // Sorts openParm.datas in place, so the new order stays in the shared parameter
                // object.
                playerDatas.Sort(SortPlayer);
                RefreshPlayers(playerDatas);
            }
            else
            {
                RefreshPlayers(null);
            }
        }

        /// <summary>
        /// Puts living players before dead ones. Two living or two dead players compare equal, and
        /// because List.Sort is not stable, their relative order may change between calls.
        /// </summary>
        private int SortPlayer(ImmortalArrayPlayerData x, ImmortalArrayPlayerData y)
        {
            if (x.IsDie && !y.IsDie)
            {
                return 1;
            }
            else if (!x.IsDie && y.IsDie)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        private void RefreshPlayers(List<ImmortalArrayPlayerData> players)
        {
            if (players != null && players.Count > 0)
            {
                for (int i = 0; i < players.Count; i++)
                {
                    // Rows are pooled: GetItem reuses existing objects and the loop below hides
                    // the surplus. For example, 3 players with 5 pooled rows shows rows 0-2 and
                    // hides rows 3-4.
                    ImmortalArraySubAreaPlayerItem item = GetItem(i);
                    item.gameObject.SetActive(true);
                    item.Refresh(players[i]);
                }
                titleLabel.text = string.Format(LangDefined.GetText("阵地{0}(人数:{1})"), openParm.subAreaIndex, players.Count);
                for (int i = players.Count; i < itemList.Count; i++)
                {
                    itemList[i].gameObject.SetActive(false);
                }
                // Reposition lays the visible rows out on the grid, and ResetPosition scrolls back
                // to the start after the row count changes.
                _subAreaScrollViewGrid.Reposition();
                _subAreaScrollViewSv.ResetPosition();
            }
            else
            {
                // With no players, the title shows a count of 0 and every pooled row is hidden,
                // while the grid layout is left as it was.
                titleLabel.text = string.Format(LangDefined.GetText("阵地{0}(人数:{1})"), openParm.subAreaIndex, 0);
                for (int i = 0; i < itemList.Count; i++)
                {
                    itemList[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Role ids of the players in this sub-area, rebuilt on each Init and passed to GetFightLog
        /// to pick the logs.
        /// </summary>
        private List<uint> player = new List<uint>();


        public ImmortalArraySubAreaPlayerItem GetItem(int index)
        {
            // Called with indices rising from 0, so each miss happens at index == Count, and the
            // newly appended row is exactly the one for that index.
            if (itemList.Count > index)
            {
                return itemList[index];
            }
            else
            {
                Transform tempTrans = NGUITools.AddChild(_subAreaScrollViewGrid.transform, _immortalArraySubAreaPlayerItem).transform;
                ImmortalArraySubAreaPlayerItem script = tempTrans.GetOrAddHotfixItemComponent<ImmortalArraySubAreaPlayerItem>();
                itemList.Add(script);
                return script;
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        { }

        public override void OnDestory()
        { }

        public override void OnEnable()
        {
            ImmortalArrayManager.OnReqEnterFight += OnEnterFight;
            ImmortalArrayManager.OnReqEnterFightDiedError += OnEnterFightDiedError;
        }

        public override void OnDisable()
        {
            ImmortalArrayManager.OnReqEnterFight -= OnEnterFight;
            ImmortalArrayManager.OnReqEnterFightDiedError -= OnEnterFightDiedError;
        }

        /// <summary>
        /// Entering a fight can change who is alive, so the rows are redrawn; when isSkip is true,
        /// the log is requested again as well.
        /// </summary>
        public void OnEnterFight(uint roleId, bool isSkip)
        {
            RefreshAreaPlayer();
            if (isSkip)
            {
                ImmortalArrayManager.ReqFightLog(openParm.type, openParm.camp, openParm.areaId, OnReqLogBack);
            }
        }

        private void OnEnterFightDiedError(uint roleId)
        {
            RefreshAreaPlayer();
        }
    }
}
