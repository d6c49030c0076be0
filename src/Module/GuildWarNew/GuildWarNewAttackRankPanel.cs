/*
 * Panel that lists the guild-war attack ranking in a looping scroll view. Each refresh draws
 * GuildWarNewManager.AttackRankList as it currently stands and requests a fresh list if enough
 * time has passed since the last request. The reply event OnReqAttacRankListBack, subscribed only
 * while enabled, triggers a redraw. The row prefab comes from PrefabMount under the name
 * "GuildWarNewAttackRankItem", and the scroll view is configured once in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module.GuildWarNew
{
    public class GuildWarNewAttackRankPanel : IGameHotFixPanelInterface
    {
        private GameObject emptyLabel;
        private UIScrollView sv;
        private HotfixCurrencyLoopScrollView _loopSv;
        private GameObject itemPrefab;
        private PrefabMount prefabMount;
        private ActivityInfo info;
        
        public override void Awake()
        {
            prefabMount = transform.GetComponent<PrefabMount>();
            itemPrefab = prefabMount.GetGameObject("GuildWarNewAttackRankItem");
            emptyLabel = transform.Find("SubLabel").gameObject;
            sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            var grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();

            _loopSv = sv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            _loopSv.ConfigScrollView(itemPrefab, ArrangeDirection.VERTICAL, grid.cellWidth, grid.cellHeight, 0, 1, false);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            info = obj as ActivityInfo;
            RefreshRankList();
        }

        /// <summary>
        /// Starting at float.MinValue guarantees the first refresh sends a request.
        /// </summary>
        private float lastReqTime = float.MinValue;

        private void RefreshRankList()
        {
            // Throttle: if FixLimitTime were 5 and the last request went out at time 10, refreshes
            // before time 15 reuse the cached list.
            if (UnityEngine.Time.time - lastReqTime > HotRankManager.FixLimitTime)
            {
                lastReqTime = UnityEngine.Time.time;
                GuildWarNewManager.ReqAttackRankList();
            }
            // The cached list is drawn immediately, even when a request has just been sent.
            List<GuildWarNewAttackRankInfo> ranks = GuildWarNewManager.AttackRankList;
            if (ranks != null && ranks.Count > 0)
            {
                emptyLabel.SetActive(false);
                List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
                foreach (var guild in ranks)
                {
                    HotfixCurrencyLoopBaseInfo loopInfo = new HotfixCurrencyLoopBaseInfo();
                    loopInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    loopInfo.hotfixExtendedDict["info"] = guild;
                    baseInfos.Add(loopInfo);
                }

                _loopSv.Init(baseInfos);
            }
            else
            {
                // A null or empty list clears the scroll view and shows the empty label.
                _loopSv.Init(null);
                emptyLabel.SetActive(true);
            }
        } 

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnEnable()
        {
            GuildWarNewManager.OnReqAttacRankListBack += OnGetRankInfo;
        }

        public override void OnDisable()
        {
            GuildWarNewManager.OnReqAttacRankListBack -= OnGetRankInfo;
        }

        private void OnGetRankInfo()
        {
            // This redraw passes through the same throttle, so a reply that arrives within
            // FixLimitTime of its request redraws without sending another one.
            RefreshRankList();
        }
    }
}
