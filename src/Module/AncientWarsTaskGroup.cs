/*
 * Fills a looping scroll view with ancient-wars quests and keeps it current as quests finish or
 * pay out. SetSv sets the item prefab and cell size, and must run before Init, which fills the
 * list. RefreshUI takes the quests for this tab in sorted order, drops some dungeon quests, puts
 * certain guide quests first and hands the list to the view. While enabled, the group listens to
 * the quest manager: a reinitialise rebuilds the list and a matching dungeon completion rebuilds
 * it two frames later. An award return swaps claimed rows for their next quest or redraws them.
 */
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Loader;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class AncientWarsTaskGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Prefab for each row. It must be set before SetSv, which passes it to the scroll view.
        /// </summary>
        public GameObject AncientWarsTaskItem;

        private HotfixCurrencyLoopScrollView _taskSv;

        private Coroutine _coroutine;

        public override void Awake()
        {
            _taskSv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
        }

        public void SetSv()
        {
            UIGrid grid = _taskSv.transform.Find("Grid").GetComponent<UIGrid>();
            if (grid != null)
            {
                // The cell size comes from the Grid child. Without a grid, a 100 by 106 cell is
                // used, with one column laid out top to bottom.
                _taskSv.ConfigScrollView(AncientWarsTaskItem, ArrangeDirection.TopToBottom, grid.cellWidth, grid.cellHeight, 0f, 1, false);
            }
            else
            {
                _taskSv.ConfigScrollView(AncientWarsTaskItem, ArrangeDirection.TopToBottom, 100, 106, 0, 1, false);
            }
        }

        public void Init()
        {
            // A pending delayed refresh is cancelled so it does not run again after this immediate
            // rebuild.
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            RefreshUI();
        }

        private void RefreshUI()
        {
            List<QuestInfo> infoList = QuestManager.GetList((AchieveShowType)HotfixAchieveShowType.AncientWars);
            infoList.Sort(TaskSvList.OnCustomerSort);
            List<HotfixCurrencyLoopBaseInfo> _list = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < infoList.Count; i++)
            {
                var info = infoList[i];
                if (IsAdd(info))
                {
                    HotfixCurrencyLoopBaseInfo item = new HotfixCurrencyLoopBaseInfo();
                    item.hotfixExtendedDict = new Dictionary<string, object>();
                    item.hotfixExtendedDict["info"] = infoList[i];
                    // Quests of process type 100 that are unclaimed and have para1 "1" go to the
                    // front. Each one is inserted at index 0, so several of them end up in reverse
                    // sorted order ahead of the rest.
                    if (info.Definition.processType == 100 && !info.hasGetAward && info.Definition.para1 == "1")
                    {
                        _list.Insert(0, item);
                    }
                    else
                    {
                        _list.Add(item);
                    }
                }
            }
            _taskSv.Init(_list);
        }

        private bool IsAdd(QuestInfo questInfo)
        {
            // Chapter and stage dungeon quests that have prerequisite ids are always listed. Those
            // without prerequisites are listed only once their step is complete, and every other
            // type is always listed.
            switch (questInfo.Definition.processType)
            {
                case 107: //章节副本
                case 108: //关卡副本
                    if (questInfo.Definition.preIds != null && questInfo.Definition.preIds.Length > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return questInfo.IsStepComplete;
                    }
            }
            return true;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
            QuestManager.OnInitialize -= OnInitialize;
            QuestManager.OnTaskComplete -= OnTaskComplete;
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
        }

        public override void OnEnable()
        {
            QuestManager.OnQuestAwardBack += QuestManager_OnQuestAwardBack;
            QuestManager.OnInitialize += OnInitialize;
            QuestManager.OnTaskComplete += OnTaskComplete;
        }

        private void OnTaskComplete(QuestInfo info)
        {
            if (info != null)
            {
                switch (info.Definition.processType)
                {
                    case 107: //章节副本
                    case 108: //关卡副本
                        // Only completions that can change IsAdd's answer, dungeon quests without
                        // prerequisites, trigger a rebuild. Any pending rebuild is replaced, so
                        // bursts of completions cause one refresh.
                        if (info.Definition.preIds == null || info.Definition.preIds.Length == 0)
                        {
                            if (_coroutine != null)
                            {
                                Tick.StopCoroutineInvoke(_coroutine);
                                _coroutine = null;
                            }
                            _coroutine = Tick.StartCoroutineInvoke(DelayRefresh());
                        }
                        break;
                }
            }
        }

        private IEnumerator DelayRefresh()
        {
            // Two frames are skipped before the rebuild.
            yield return null;
            yield return null;
            RefreshUI();
        }

        private void QuestManager_OnQuestAwardBack(List<QuestInfo> obj)
        {
            bool isChange = false;
            // Only rows whose quest is in the returned list are touched. Each matched row is
            // either redirected to a follow-up quest or redrawn in place.
            for (int i = 0; i < _taskSv.datasList.Count; i++)
            {
                QuestInfo info = null;
                HotfixCurrencyLoopBaseInfo item = _taskSv.datasList[i];
                if (item.hotfixExtendedDict.TryGetValue("info", out var _info))
                {
                    info = _info as QuestInfo;
                }
                if (info != null && obj.IndexOf(info) != -1)
                {
                    List<QuestInfo> list = QuestManager.GetNextShowableInfos(info);
                    if (list.Count > 0)
                    {
                        QuestInfo _tarInfo = null;
                        for (int j = 0; j < list.Count; j++)
                        {
                            // The first follow-up with the ancient-wars show tag replaces the
                            // row's quest. Follow-ups for other tabs are ignored, and the row is
                            // just redrawn.
                            if ((byte)list[j].Definition.showTag == HotfixAchieveShowType.AncientWars)
                            {
                                _tarInfo = list[j];
                                break;
                            }
                        }
                        if (_tarInfo != null)
                        {
                            item.hotfixExtendedDict["info"] = _tarInfo;
                            isChange = true;
                        }
                        else
                        {
                            _taskSv.UpdateSingleItem(item);
                        }
                    }
                    else
                    {
                        _taskSv.UpdateSingleItem(item);
                    }
                }
            }
            // Rows redirected to a new quest need a full info update. Rows only redrawn were
            // already updated one by one above.
            if (isChange)
            {
                _taskSv.UpdateAllItemInfo();
            }
        }

        private void OnInitialize()
        {
            RefreshUI();
        }

        public override void Start()
        {

        }
    }
}
