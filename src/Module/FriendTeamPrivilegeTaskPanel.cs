/*
 * Shows two friend-team quest lists, filled from GetPrivilegeShowList(false) and
 * GetPrivilegeShowList(true), each in a HotfixCurrencyLoopScrollView whose rows use the
 * FriendTeamPrivilegeTaskItem prefab. Each row's data is a HotfixCurrencyLoopBaseInfo holding its
 * QuestInfo under the key "QuestInfo", the key the row reads. RefreshUI rebuilds both lists on
 * Init, on quest initialization and on a Zero time reset. Award replies replace claimed quests in
 * place with follow-ups, and level-ups insert newly listed quests. Lists are kept in
 * OnCustomerSort order: claimable first, claimed last, then by definition sort value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Notify;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class FriendTeamPrivilegeTaskPanel : IGameHotFixPanelInterface
    {
        PrefabMount _prefabMount;
        public GameObject TaskItem;

        /// <summary>
        /// Show tag that a follow-up quest must match in AwardBack to replace a claimed quest.
        /// </summary>
        public AchieveShowType type = (AchieveShowType)HotfixAchieveShowType.FriendTeamPrivilege;

        HotfixCurrencyLoopScrollView noPrivilegeSV;
        HotfixCurrencyLoopScrollView hasPrivilegeSV;

        private bool _isInit;

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();

            TaskItem = _prefabMount.GetGameObject("FriendTeamPrivilegeTaskItem");
            noPrivilegeSV = transform.Find("NoPrivilegeSV").AddComponent<HotfixCurrencyLoopScrollView>();
            noPrivilegeSV.isImmediately = true;
            noPrivilegeSV.immediatelyNum = 6;
            hasPrivilegeSV = transform.Find("HasPrivilegeSV").AddComponent<HotfixCurrencyLoopScrollView>();
            hasPrivilegeSV.isImmediately = true;
            hasPrivilegeSV.immediatelyNum = 6;

            InitNotify();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Layout is configured only on the first Init; later calls, including resumes, only
            // refresh the data.
            if (!_isInit)
            {
                noPrivilegeSV.ConfigScrollView(TaskItem, ArrangeDirection.VERTICAL, 200, 122, 0, 1);
                hasPrivilegeSV.ConfigScrollView(TaskItem, ArrangeDirection.VERTICAL, 200, 122, 0, 1);
                _isInit = true;
            }

            RefreshUI();
        }

        public override void Start() { }

        private void InitNotify()
        {

        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        { }

        public override void OnEnable()
        {
            QuestManager.OnQuestAwardBack += QuestManager_OnQuestAwardBack;
            QuestManager.OnInitialize += OnInitialize;
            UserManager.OnLevelUpgrade += UserManager_OnLevelUpgrade;
            TimeManager.AddTimeResetListener(TimeReset);
        }

        public override void OnDisable()
        {
            QuestManager.OnQuestAwardBack -= QuestManager_OnQuestAwardBack;
            QuestManager.OnInitialize -= OnInitialize;
            UserManager.OnLevelUpgrade -= UserManager_OnLevelUpgrade;
            TimeManager.RemoveTimeResetListener(TimeReset);
        }

        public void RefreshUI()
        {
            RefreshSV(noPrivilegeSV, false);
            RefreshSV(hasPrivilegeSV, true);
        }
        /// <summary>
        /// Each call wraps the quests in new data objects and hands the whole list to the view,
        /// replacing what it showed before; sorting happens on the QuestInfo list before wrapping.
        /// </summary>
        void RefreshSV(HotfixCurrencyLoopScrollView sv, bool privilege)
        {
            //任务展示列								
            List<QuestInfo> showInfos = FriendTeamQuestManager.GetPrivilegeShowList(privilege);
            showInfos.Sort(OnCustomerSort);
            List<HotfixCurrencyLoopBaseInfo> baseDatas = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < showInfos.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo data = new HotfixCurrencyLoopBaseInfo();
                data.hotfixExtendedDict = new Dictionary<string, object>();
                data.hotfixExtendedDict.Add("QuestInfo", showInfos[i]);
                baseDatas.Add(data);
            }
            sv.Init(baseDatas, 0, true);
        }

        private void OnInitialize()
        {
            RefreshUI();
        }

        /// <summary>
        /// Only resets of type Zero trigger a full rebuild.
        /// </summary>
        private void TimeReset(TimeResetType type)
        {
            if (type == TimeResetType.Zero)
            {
                RefreshUI();
            }
        }

        //任务领取返回
        private void QuestManager_OnQuestAwardBack(List<QuestInfo> obj)
        {
            AwardBack(obj, noPrivilegeSV);
            AwardBack(obj, hasPrivilegeSV);
        }
        void AwardBack(List<QuestInfo> obj, HotfixCurrencyLoopScrollView sv)
        {
            // Walking a copy lets the loop remove from and insert into sv.datasList without
            // disturbing the indices being visited.
            List<HotfixCurrencyLoopBaseInfo> snapshot = new List<HotfixCurrencyLoopBaseInfo>(sv.datasList);
            for (int i = 0; i < snapshot.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = snapshot[i];
                object quest;
                QuestInfo thisInfo = info.hotfixExtendedDict.TryGetValue("QuestInfo", out quest) ? quest as QuestInfo : null;
                // Only entries whose quest object is in the reply are handled; this match is by
                // reference, unlike IndexOf below, which matches by Id.
                if (obj.IndexOf(thisInfo) != -1)
                {
                    //任务转换  是可以转换的搜索连续性任务找到匹配的对象替换掉该item
                    List<QuestInfo> nextList = QuestManager.GetNextShowableInfos(thisInfo);

                    if (nextList.Count > 0)
                    {
                        QuestInfo showInfo = null;
                        for (int j = 0; j < nextList.Count; j++)
                        {
                            // The first follow-up whose showTag equals this panel's type is used,
                            // and the rest are ignored.
                            if (nextList[j].Definition.showTag == (int)type)
                            {
                                showInfo = nextList[j];
                                break;
                            }
                        }
                        if (showInfo != null)
                        {
                            // The claimed entry is swapped for the follow-up, which AddQuestInfo
                            // inserts at its sorted position; with no suitable follow-up the
                            // existing row just redraws.
                            sv.datasList.Remove(info);
                            HotfixCurrencyLoopBaseInfo data = new HotfixCurrencyLoopBaseInfo();
                            data.hotfixExtendedDict = new Dictionary<string, object>();
                            data.hotfixExtendedDict["QuestInfo"] = showInfo;
                            AddQuestInfo(sv, data);
                        }
                        else
                        {
                            sv.UpdateSingleItem(info);
                        }
                    }
                    else
                    {
                        sv.UpdateSingleItem(info);
                    }
                }
            }

            // A final sort is needed because claiming changes CanGetAward and hasGetAward, which
            // moves entries that stayed in place.
            sv.datasList.Sort(OnCustomerSort);
            sv.UpdateAllItemInfo();
        }

        private void UserManager_OnLevelUpgrade(uint arg1, uint arg2)
        {
            // After a level-up, quests already listed are kept and only missing ones are inserted.
            Check(hasPrivilegeSV, true);
            Check(noPrivilegeSV, false);
        }
        void Check(HotfixCurrencyLoopScrollView sv, bool privilege)
        {
            //任务展示列								
            bool hasAdded = false;
            List<QuestInfo> showInfos = FriendTeamQuestManager.GetPrivilegeShowList(privilege);
            showInfos.Sort(OnCustomerSort);
            for (int i = 0; i < showInfos.Count; i++)
            {
                QuestInfo thisInfo = showInfos[i];
                // Membership is tested by quest Id, so a quest already in the view is never added
                // twice.
                if (IndexOf(sv.datasList, thisInfo) == -1)
                {
                    HotfixCurrencyLoopBaseInfo data = new HotfixCurrencyLoopBaseInfo();
                    data.hotfixExtendedDict = new Dictionary<string, object>();
                    data.hotfixExtendedDict["QuestInfo"] = thisInfo;
                    AddQuestInfo(sv, data);
                    hasAdded = true;
                }
            }
            if (hasAdded == true)
            {
                // The view is redrawn only when something was inserted.
                sv.UpdateAllItem();
            }
        }

        //把提交的info放在正确的位置，保证mgr返回的结果是按一定顺序放回来的
        private void AddQuestInfo(HotfixCurrencyLoopScrollView loop, HotfixCurrencyLoopBaseInfo info)
        {
            // A null or empty list is started through Init with the single entry instead of an
            // insertion.
            if (loop.datasList == null || loop.datasList.Count == 0)
            {
                List<HotfixCurrencyLoopBaseInfo> newList = new List<HotfixCurrencyLoopBaseInfo>();
                newList.Add(info);
                loop.Init(newList, -1);
                return;
            }
            for (int i = 0; i < loop.datasList.Count; i++)
            {
                // Inserts before the first entry that sorts after the new one: with equal claim
                // states, a quest with sort 4 goes between entries with sort 3 and 5. Equal
                // entries keep the new one after them, and one that sorts after all is appended.
                if (OnCustomerSort(loop.datasList[i], info) == 1)
                {
                    loop.datasList.Insert(i, info);
                    return;
                }
            }
            loop.datasList.Add(info);
        }

        /// <summary>
        /// 自定义排序
        /// </summary>
        public int OnCustomerSort(QuestInfo infoX, QuestInfo infoY)
        {
            //1、把可领取的任务提到上面
            if (FriendTeamQuestManager.CanGetAward(infoX) && !FriendTeamQuestManager.CanGetAward(infoY))
            {
                return -1;
            }
            // A claimable quest ranks above one that is not, whatever its claimed state or sort
            // value.
            if (!FriendTeamQuestManager.CanGetAward(infoX) && FriendTeamQuestManager.CanGetAward(infoY))
            {
                return 1;
            }

            //2、把已领取的任务放到下面
            if (infoX.hasGetAward && !infoY.hasGetAward)
            {
                // Among quests that are equally claimable, claimed ones sink below unclaimed ones.
                return 1;
            }
            if (!infoX.hasGetAward && infoY.hasGetAward)
            {
                return -1;
            }

            // Only when both claim checks tie does the definition sort value decide, lower first;
            // sort 2 against sort 7 returns -1, and equal values return 0.
            int sortIndexX = infoX.Definition.sort;
            int sortIndexY = infoY.Definition.sort;
            if (sortIndexX < sortIndexY)
            {
                return -1;
            }
            else if (sortIndexX > sortIndexY)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        public int OnCustomerSort(HotfixCurrencyLoopBaseInfo a, HotfixCurrencyLoopBaseInfo b)
        {
            // Both entries must contain the key, since the indexer throws otherwise.
            QuestInfo infoX = a.hotfixExtendedDict["QuestInfo"] as QuestInfo;
            QuestInfo infoY = b.hotfixExtendedDict["QuestInfo"] as QuestInfo;
            return OnCustomerSort(infoX, infoY);
        }
        int IndexOf(List<HotfixCurrencyLoopBaseInfo> list, QuestInfo info)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Entries without a dictionary, or whose value is not a QuestInfo, are skipped.
                if (list[i].hotfixExtendedDict != null)
                {
                    QuestInfo haveInfo = list[i].hotfixExtendedDict["QuestInfo"] as QuestInfo;
                    if (haveInfo != null && haveInfo.Id == info.Id)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        void ShowRedNotify(GameObject target, int type, string typeName = "NotifyRoundTip", int posX = 0, int posY = 0)
        {
            // A null target shows nothing; the widget key joins this panel's GameObject name with
            // the notify type.
            if (target != null)
            {
                NotifyInfo notifyInfo = new NotifyInfo();
                notifyInfo.attachObject = target;
                notifyInfo.offsetX = posX;
                notifyInfo.offsetY = posY;
                notifyInfo.type = type;
                UIManager.ShowWidget(typeName, this.gameObject.name + notifyInfo.type, notifyInfo);
            }
        }
    }
}
