/*
 * Hosts the championship match-process view and its support-record button, keeping both hidden
 * until championship info with at least one entry arrives. Init and each refresh trigger (the
 * zero-hour reset and the handler's OnTime) hide the content and request the info again.
 * OnChampInfoBack then shows the content and initializes the match process.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class TopArenaChampionshipGroup : IGameHotFixItemInterface
    {
        private TopArenaMatchProcess matcheProcess;

        private int fightGroup;

        private GameObject supportInfoBtn;

        public override void Awake()
        {
            supportInfoBtn = base.transform.Find("SupportInfoBtn").gameObject;
            // The match process is built at runtime as a hotfix item on MatchProcessGroup. Its
            // type name selects the class that InitAwake creates, and the panel is then cast back
            // to that type.
            HotfixItem hotfixItem = base.transform.Find("MatchProcessGroup").AddComponent<HotfixItem>();
            hotfixItem.hotfixName = typeof(TopArenaMatchProcess).Name;
            hotfixItem.InitAwake();
            matcheProcess = (hotfixItem.panel as TopArenaMatchProcess);
        }

        public void Init(int fightGroup)
        {
            this.fightGroup = fightGroup;
            TopArenaDefined.GetInstance().GetServerGroupDefByServer(Dalnoro.App.User.UserManager.serverId);
            HotfixArenaManager.topArenaHandler.ReqChampInfo();
            HotfixArenaManager.topArenaHandler.ReqSupportRecord();
            // show defaults to false, so the content stays hidden until OnChampInfoBack.
            RefreshAll(setindex: true);
        }

        public override void OnEnable()
        {
            TimeManager.AddTimeResetListener(TimeReset);
            HotfixArenaManager.topArenaHandler.OnTime += OnTime;
            UIEventListener.Get(supportInfoBtn).onClick += OnClickSupportInfoBtn;
            HotfixArenaManager.topArenaHandler.OnChampInfoBack += OnChampInfoBack;
        }

        public override void OnDisable()
        {
            TimeManager.RemoveTimeResetListener(TimeReset);
            HotfixArenaManager.topArenaHandler.OnTime -= OnTime;
            UIEventListener.Get(supportInfoBtn).onClick -= OnClickSupportInfoBtn;
            HotfixArenaManager.topArenaHandler.OnChampInfoBack -= OnChampInfoBack;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// setindex reaches matcheProcess.Init only when show is true. With show false, both
        /// objects are hidden and nothing is initialized.
        /// </summary>
        private void RefreshAll(bool setindex = false, bool show = false)
        {
            matcheProcess.gameObject.SetActive(show);
            supportInfoBtn.SetActive(show);
            if (show)
            {
                matcheProcess.Init(setindex);
            }
        }

        private void OnClickSupportInfoBtn(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.TopArenaSupportRecordPanel);
        }

        private void OnChampInfoBack(System.Collections.Generic.List<TopArenaChampionInfo> list)
        {
            // A null or empty list leaves the content hidden.
            if (list != null && list.Count > 0)
            {
                RefreshAll(setindex: true, show: true);
            }
        }

        private void TimeReset(TimeResetType type)
        {
            // Only the zero-hour reset refreshes. Other reset types are ignored.
            if (type == TimeResetType.Zero)
            {
                RefreshAll(setindex: true);
                HotfixArenaManager.topArenaHandler.ReqChampInfo();
            }
        }

        private void OnTime(int time)
        {
            // The time argument is unused, so every call hides the content and re-requests the
            // info.
            RefreshAll(setindex: true);
            HotfixArenaManager.topArenaHandler.ReqChampInfo();
        }
    }
}
