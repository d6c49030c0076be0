/*
 * Shows pending team applications that have not yet expired in a recycled scroll list. Awake binds
 * the scroll view to the row prefab once. Init and every OnHandleApplyBack event rebuild the rows
 * from FriendTeamManager.applyList, and that handler is live only between OnEnable and OnDisable.
 */
using Dalnoro.App.UI;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.FriendTeam;
using Dalnoro.Mount;
using Dalnoro.App.TimeDate;

namespace Dalnoro.Module
{
    public class FriendTeamApplyListPanel : IGameHotFixPanelInterface
    {
        private HotfixCurrencyLoopScrollView _sv;
        private GameObject FriendTeamApplyListItem;
        private GameObject _noLabel;

        public override void Awake()
        {
            maskClickClose = false;
            PrefabMount pm = gameObject.GetComponent<PrefabMount>();
            this.FriendTeamApplyListItem = pm.GetGameObject("FriendTeamApplyListItem");
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            // Cells are 200 by 124, laid out top to bottom in a single column.
            _sv.ConfigScrollView(this.FriendTeamApplyListItem, ArrangeDirection.TOP_TO_BOTTOM, 200F, 124F, 0, 1, false);
            _noLabel = transform.Find("NoLabel").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            RefreshUI();
        }

        private void RefreshUI()
        {
            var now = TimeManager.GetServerLocalDateTime();
            var datas = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < FriendTeamManager.applyList.Count; i++)
            {
                var fm = FriendTeamManager.applyList[i];
                // An application stays listed while its time plus InviteTimeLimit seconds is still
                // after server time. With a time of 10:00:00 and a limit of 300, it shows until
                // just before 10:05:00.
                if (fm.time.AddSeconds(FriendTeamManager.InviteTimeLimit) > now)
                {
                    // Each row carries the application object under the key "info".
                    HotfixCurrencyLoopBaseInfo baseInfo = new HotfixCurrencyLoopBaseInfo
                    {
                        hotfixExtendedDict = new Dictionary<string, object>
                    {
                        { "info", fm }
                    }
                    };
                    datas.Add(baseInfo);
                }
            }
            // The empty hint shows when no application exists or every one has expired.
            _noLabel.SetActive(datas.Count <= 0);
            _sv.Init(datas, -1);
        }
        public override void OnClose(GameObject button = null) { }
        public override void OnDestory() { }

        public override void OnDisable()
        {
            FriendTeamManager.OnHandleApplyBack -= OnHandleApplyBack;
        }

        public override void OnEnable()
        {
            FriendTeamManager.OnHandleApplyBack += OnHandleApplyBack;
        }

        /// <summary>
        /// The id argument is ignored, and any handled application triggers a full rebuild.
        /// </summary>
        private void OnHandleApplyBack(uint obj)
        {
            RefreshUI();
        }

        public override void Start() { }
    }
}
