/*
 * Drives a sliding guild score ranking panel. On open it replays a position tween, asks
 * HotfixGuildManager for the rank list when needReq() says so, and at once fills a looping scroll
 * view from whatever list is cached. When the request answers through OnReqGuildRankListBack, the
 * list is rebuilt from the updated cache. Closing plays the tween backwards and hides the module
 * only after the tween's duration has passed.
 */
using Qingame.Utils;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildScoreRankNewPanel : IGameHotFixPanelInterface
    {
        private HotfixCurrencyLoopScrollView _rankSv;
        private GameObject backBtn;
        private PrefabMount _prefabMount;
        private GameObject emptyLabel;
        private GameObject clickMask;
        private TweenPosition tweenPosition;
        public override void Awake()
        {
            // maskClickClose is turned off. Clicks on ClickMask reach OnClickClose through the
            // listener added in OnEnable, which plays the slide-out first.
            maskClickClose = false;
            tweenPosition = transform.Find("Right/Tween").GetComponent<TweenPosition>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            _rankSv = transform.Find("Right/Tween/Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            var item = _prefabMount.GetGameObject("GuildScoreRankItem");
            // Each row clone gets a loop item that is told by type name to run the
            // GuildScoreRankItem logic.
            item.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(GuildScoreRankItem).Name;
            _rankSv.ConfigScrollView(item, ArrangeDirection.down, 600, 120, 0, 1);
            emptyLabel = transform.Find("Right/Tween/emptyLabel").gameObject;
            backBtn = transform.Find("Right/Tween/CloseBtn").gameObject;
            clickMask = transform.Find("ClickMask").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            tweenPosition.ResetToStart();
            tweenPosition.PlayForward();
            if (HotfixGuildManager.needReq())
            {
                HotfixGuildManager.RequestGuildScoreRank();
            }
            // This runs even when a request was just sent, so the cached list shows at once;
            // OnRankListBack repaints when the reply lands.
            RefreshRank();
        }

        /// <summary>
        /// Wraps each cached GuildScoreRankInfo in a row under the key "info". On an empty list
        /// only the empty label is shown, and _rankSv.Init is not called.
        /// </summary>
        public void RefreshRank() 
        {
            List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
            List<GuildScoreRankInfo> rankList = HotfixGuildManager.guildRankList;
            for (int i = 0; i < rankList.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = rankList[i];
                baseInfos.Add(info);
            }
            if (baseInfos.Count > 0)
            {
                emptyLabel.SetActive(false);
                _rankSv.Init(baseInfos);
            }
            else
            {
                emptyLabel.SetActive(true);
            }
        }
        public override void OnClose(GameObject button = null) 
        {
            
        }
        public void OnClickClose(GameObject button) 
        {
            tweenPosition.PlayReverse();
            // RealClose waits for the tween duration so the panel hides only after it has slid
            // out.
            Tick.AddTimeoutInvoke(RealClose,tweenPosition.duration);
        }   
        public void RealClose() 
        {
            UIManager.HideModule(nameof(GuildScoreRankNewPanel), true);
        }
        public override void OnDisable()
        {
            HotfixGuildManager.OnReqGuildRankListBack -= OnRankListBack;
            UIEventListener.Get(clickMask).onClick -= OnClickClose;
            UIEventListener.Get(backBtn).onClick -= OnClickClose;
        }

        /// <summary>
        /// Every subscription here has a matching removal in OnDisable, so reopening the panel does
        /// not stack duplicate handlers.
        /// </summary>
        public override void OnEnable()
        {
            HotfixGuildManager.OnReqGuildRankListBack += OnRankListBack;
            UIEventListener.Get(clickMask).onClick += OnClickClose;
            UIEventListener.Get(backBtn).onClick += OnClickClose;
        }

        public override void Start()
        {
           
        }

        public override void OnDestory()
        {
           
        }   
        private void OnRankListBack() 
        {
            RefreshRank();
        }
    }
}
