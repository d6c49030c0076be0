/*
 * Shows the guild quests for one showTag type in a looping scroll view, kept in a fixed order, and
 * drives a child liveness bar. Init configures the scroll view once from TaskItem. RefreshUI then
 * rebuilds all rows from the quests for the current guild task level. The event handlers patch
 * existing rows instead: a claimed award swaps a quest for its next showable follow-up, and a
 * level-up inserts new quests. Every row stores its QuestInfo under the key "QuestInfo", and both
 * comparers and IndexOf read it from there.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.App.Guild;
using Dalnoro.App.Net;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class GuildTaskGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Only follow-up quests whose Definition.showTag equals this value replace a claimed row.
        /// </summary>
        public AchieveShowType type;
        /// <summary>
        /// This is the row prefab. It must be assigned before the first Init, because
        /// ConfigScrollView reads it only once.
        /// </summary>
        public GameObject TaskItem;
        private HotfixCurrencyLoopScrollView _taskSvList;
        private bool _isInit;

        GuildTaskGroupLivenessGroup livenessGroup;

        public override void Awake()
        {
            _taskSvList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _taskSvList.isImmediately = true;
            _taskSvList.immediatelyNum = 6;
            // The liveness group sits on this same GameObject and is refreshed together with the
            // list in RefreshUI.
            livenessGroup = transform.AddComponent<HotfixItem>().InitWithHotfixName("GuildTaskGroupLivenessGroup").panel as GuildTaskGroupLivenessGroup;
        }

        public override void Start()
        {
           
        }

        public void Init()
        {
            if (!_isInit)
            {
                _taskSvList.ConfigScrollView(TaskItem, ArrangeDirection.down, 200, 122, 0,1);
                _isInit = true;
            }
            RefreshUI();
        }

        public void RefreshUI()
        {
            // Nothing is rebuilt while the player has no current guild, so the rows already shown
            // stay as they are.
            if (GuildManager.currentGuildInfo != null)
            {
                List<QuestInfo> questInfos = GuildQuestManager.GetListByGuildLevel(HotfixGuildManager.GetGuildTaskLevel());
                questInfos.Sort(OnCustomerSort);
                List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < questInfos.Count; i++)
                {
                    HotfixCurrencyLoopBaseInfo baseInfo = new HotfixCurrencyLoopBaseInfo();
                    baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    baseInfo.hotfixExtendedDict.Add("QuestInfo",questInfos[i]);
                    baseInfos.Add(baseInfo);
                }
                _taskSvList.Init(baseInfos, 0, true);
                livenessGroup.RefreshUI();
            }
        }

        public override void OnEnable()
        {
            QuestManager.OnQuestAwardBack += QuestManager_OnQuestAwardBack;
            QuestManager.OnInitialize += OnInitialize;
            UserManager.OnLevelUpgrade+=UserManager_OnLevelUpgrade;
            GuildQuestManager.OnMondayZero += OnMondayZero;
        }

        public override void OnDisable()
        {
            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
            QuestManager.OnInitialize -= OnInitialize;
            UserManager.OnLevelUpgrade -= UserManager_OnLevelUpgrade;
            GuildQuestManager.OnMondayZero -= OnMondayZero;
        }
        private void OnInitialize()
        {
            RefreshUI();
        }

        private void OnMondayZero()
        {
            RefreshUI();
        }

        /// <summary>
        /// Handles each shown row whose quest is in the claimed list. If a follow-up with the same
        /// showTag exists, the row is replaced by one for that follow-up at its sorted position;
        /// otherwise the row is only redrawn. Afterwards the whole list is re-sorted and redrawn,
        /// because the comparer ranks rows by award state first.
        /// </summary>
        private void QuestManager_OnQuestAwardBack(List<QuestInfo> obj)
        {
            var rows = new List<HotfixCurrencyLoopBaseInfo>(_taskSvList.datasList);
            for (int i = 0; i < rows.Count; i++)
            {
                var info = rows[i];
                object result;
                QuestInfo questInfo = info.hotfixExtendedDict.TryGetValue("QuestInfo", out result) ? result as QuestInfo : null;
                if (obj.IndexOf(questInfo) != -1)
                {
                    var nextShowInfos = QuestManager.GetNextShowableInfos(questInfo);
                    if (nextShowInfos.Count > 0)
                    {
                        QuestInfo nextInfo = null;
                        for (int j = 0; j < nextShowInfos.Count; j++)
                        {
                            if (nextShowInfos[j].Definition.showTag == type)
                            {
                                nextInfo = nextShowInfos[j];
                                break;
                            }
                        }
                        if (nextInfo!=null)
                        {
                            // The loop walks a copy of the rows, so removing from datasList does
                            // not shift or skip rows in this pass.
                            _taskSvList.datasList.Remove(info);
                           var newInfo = new HotfixCurrencyLoopBaseInfo();
                            newInfo.hotfixExtendedDict = new Dictionary<string, object>();
                            newInfo.hotfixExtendedDict["QuestInfo"] = nextInfo;
                            AddQuestInfo(_taskSvList, newInfo);
                        }
                        else 
                        {
                            _taskSvList.UpdateSingleItem(info);
                        }
                    }
                    else
                    {
                        _taskSvList.UpdateSingleItem(info);
                    }
                }
            }
            _taskSvList.datasList.Sort(OnCustomerSort);
            _taskSvList.UpdateAllItemInfo();
        }

        /// <summary>
        /// Both level arguments are ignored. The handler re-reads the quest list for the current
        /// guild task level and adds, at its sorted position, each quest whose Id is not yet shown.
        /// Rows are never removed here, and the list is redrawn only when something was added.
        /// </summary>
        private void UserManager_OnLevelUpgrade(uint arg1, uint arg2)
        {
            bool isAddList = false;
            List<QuestInfo> questInfos = GuildQuestManager.GetListByGuildLevel(HotfixGuildManager.GetGuildTaskLevel());
            questInfos.Sort(OnCustomerSort);
            for (int i = 0; i < questInfos.Count; i++)
            {
                QuestInfo questInfo = questInfos[i];
                if (IndexOf(_taskSvList.datasList, questInfo) == -1)
                {
                     var newInfo = new HotfixCurrencyLoopBaseInfo();
                            newInfo.hotfixExtendedDict = new Dictionary<string, object>();
                            newInfo.hotfixExtendedDict["QuestInfo"] = questInfo;
                            AddQuestInfo(_taskSvList, newInfo);
                    isAddList = true;
                }
            }
            if (isAddList)
            {
                _taskSvList.UpdateAllItem();
            }
        }
        /// <summary>
        /// Inserts before the first row that sorts after info, which keeps an already sorted list
        /// sorted. Example: rows of sort 1, 3, 5 with equal award state, adding sort 4. The
        /// comparer gives -1, -1, then 1 at index 2, so the list becomes 1, 3, 4, 5. A row with an
        /// equal sort lands after its equals. An empty or null list is re-initialised with the
        /// single row instead.
        /// </summary>
        private void AddQuestInfo(HotfixCurrencyLoopScrollView loop, HotfixCurrencyLoopBaseInfo info)
        {
            if (loop.datasList == null || loop.datasList.Count == 0)
            {
                var baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
                baseInfos.Add(info);
                loop.Init(baseInfos);
                return;
            }
            for (int i = 0; i < loop.datasList.Count; i++)
            {
                if (OnCustomerSort(loop.datasList[i], info) == 1)
                {
                    loop.datasList.Insert(i, info);
                    return;
                }
            }
            loop.datasList.Add(info);
        }
        public override void OnDestory()
        {
        }
        /// <summary>
        /// Orders quests by three keys: claimable ones (CanGetAward) first, then quests whose award
        /// is not yet taken before those already taken, then ascending Definition.sort. Example: X
        /// claimable and Y not gives -1; if neither is claimable and X is taken while Y is not, it
        /// gives 1. Ties return 0, and List.Sort is not stable, so tied quests may change places
        /// between sorts.
        /// </summary>
        public int OnCustomerSort(QuestInfo infoX, QuestInfo infoY)
        {
            if (GuildQuestManager.CanGetAward(infoX)&&!GuildQuestManager.CanGetAward(infoY))
            {
                return -1;
            }
            else if (!GuildQuestManager.CanGetAward(infoX)&&GuildQuestManager.CanGetAward(infoY))
            {
                return 1;
            }
            else if (infoX.hasGetAward && !infoY.hasGetAward)
            {
                return 1;
            }
            else if (!infoX.hasGetAward && infoY.hasGetAward)
            {
                return -1;
            }
            else
            {
                int sortX = infoX.Definition.sort;
                int sortY = infoY.Definition.sort;
                if (sortX < sortY)
                {
                    return -1;
                }
                else if (sortX > sortY)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Throws KeyNotFoundException if a row lacks the "QuestInfo" key.
        /// </summary>
        public int OnCustomerSort(HotfixCurrencyLoopBaseInfo a, HotfixCurrencyLoopBaseInfo b)
        {
            QuestInfo questA = a.hotfixExtendedDict["QuestInfo"] as QuestInfo;
            QuestInfo questB = b.hotfixExtendedDict["QuestInfo"] as QuestInfo;
             return OnCustomerSort(questA,questB);
        }
        /// <summary>
        /// Matches by quest Id rather than by reference, so a quest is found even if the row holds
        /// a different instance with that Id. Rows with no dictionary or a null quest are skipped.
        /// </summary>
        private int IndexOf(List<HotfixCurrencyLoopBaseInfo> list, QuestInfo info)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].hotfixExtendedDict != null)
                {
                    var questInfo = list[i].hotfixExtendedDict["QuestInfo"] as QuestInfo;
                    if (questInfo!=null && questInfo.Id == info.Id)
                        return i;
                }
            }
            return -1;
        }
    }
}
