/*
 * Shows the guild liveness total as a number and a fill bar. One reward marker per liveness prize
 * is placed along the bar and drawn as claimed, claimable or locked. RefreshUI recomputes
 * everything from HotfixGuildManager, the prize list and AwardManager. It runs on quest
 * initialisation, quest award replies, prize claims and the "c2218" socket push. Clicking a marker
 * requests the prize at the same index, so marker order must follow prize list order.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Award;
using Dalnoro.App.Guild;
using Dalnoro.App.Net;
using Dalnoro.App.Quest;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class GuildTaskGroupLivenessGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Holds one entry per child of LivenessBar/Group, in child order. The index is what links
        /// a marker to a prize definition.
        /// </summary>
        List<GuildTaskGroupLivenessItem> _items = new List<GuildTaskGroupLivenessItem>();

        private UILabel _levelLabel;
        private UISprite _bar;
        private UISprite _barSprite;

        public override void Awake()
        {
            _barSprite = transform.Find("LivenessBar").GetComponent<UISprite>();
            _bar = _barSprite.transform.Find("Bar").GetComponent<UISprite>();
            var live = _barSprite.transform.Find("Group");
            for (int i = 0; i < live.childCount; i++)
            {
                _items.Add(live.GetChild(i).AddComponent<HotfixItem>().InitWithHotfixName("GuildTaskGroupLivenessItem").panel as GuildTaskGroupLivenessItem);
            }

            _levelLabel = transform.Find("ActivityDegree/Value").GetComponent<UILabel>();
        }

        public override void OnEnable()
        {
            SocketConnection.AddCommandListener("c2218", OnGuildTaskLivenessChange);
            QuestManager.OnQuestAwardBack += OnQuestAwardBack;
            GuildQuestManager.OnLivenessPrizeGet += OnLivenessPrizeGet;
            QuestManager.OnInitialize += OnInitialize;
            for (int i = 0; i < _items.Count; i++)
            {
                UIEventListener.Get(_items[i].gameObject).onClick += OnItemClick;
            }
        }
        public override void OnDisable()
        {
            SocketConnection.RemoveCommandListener("c2218", OnGuildTaskLivenessChange);
            QuestManager.OnQuestAwardBack -= OnQuestAwardBack;
            GuildQuestManager.OnLivenessPrizeGet -= OnLivenessPrizeGet;
            QuestManager.OnInitialize -= OnInitialize;
            for (int i = 0; i < _items.Count; i++)
            {
                UIEventListener.Get(_items[i].gameObject).onClick -= OnItemClick;
            }
        }
        private void OnInitialize()
        {
            RefreshUI();
        }
        void OnItemClick(UnityEngine.GameObject go)
        {
            GuildTaskGroupLivenessItem info = go.GetComponent<HotfixItem>().panel as GuildTaskGroupLivenessItem;
            if (info != null)
            {
                // The marker's index in _items is taken as the prize index, so the Nth child of
                // Group claims the Nth prize.
                int idx = _items.IndexOf(info);
                GuildQuestManager.ReqGetLivenessAward(GuildLivenessPrizeDefined.GetInstance().list[idx]);
            }
        }

        private void OnLivenessPrizeGet(GuildLivenessPrizeDefinition def)
        {
            RefreshUI();
        }

        private void OnQuestAwardBack(List<QuestInfo> obj)
        {
           RefreshUI();
        }

        /// <summary>
        /// Each prize's needLiveness is used in two ways. Divided by maxNeedLiveness, it places the
        /// marker; for example, 2 of 4 puts it at half the bar width. Multiplied by GetMaxLiveness,
        /// it gives the liveness shown as the target and compared with the total. A prize already
        /// drawn according to AwardManager counts as claimed even if the total is high enough.
        /// </summary>
        public void RefreshUI()
        {
            long count = HotfixGuildManager.GetGuildLiveness();
            _levelLabel.text = count.ToString();
            _bar.fillAmount = (float)count / HotfixGuildManager.GetMaxLiveness();
            var defList = GuildLivenessPrizeDefined.GetInstance().list;
            int i = 0;
            for (; i < defList.Count; i++)
            {
                if (i < _items.Count)
                {
                    _items[i].gameObject.SetActive(true);
                    float x = (float)defList[i].needLiveness / GuildLivenessPrizeDefined.GetInstance().maxNeedLiveness;
                    var pos = _items[i].transform.localPosition;
                    pos.x = x * _barSprite.width;
                    _items[i].transform.localPosition = pos;
                    _items[i].SetTarget(defList[i].needLiveness * HotfixGuildManager.GetMaxLiveness());
                    // Claimed takes priority over claimable, which takes priority over locked.
                    bool hasGet = AwardManager.GetTimes(defList[i].awardId) != 0;
                    bool enough = count >= (defList[i].needLiveness* HotfixGuildManager.GetMaxLiveness());
                    if (hasGet)
                    {
                        _items[i].SetHasGet();
                    }
                    else if (enough)
                    {
                        _items[i].SetCanGet();
                    }
                    else
                    {
                        _items[i].SetDontGet();
                    }
                }
            }
            // Here i equals defList.Count, so markers with no matching prize are hidden. When
            // there are more prizes than markers, the extra prizes get no marker.
            for (int j = i; j < _items.Count; j++)
            {
                _items[j].gameObject.SetActive(false);
            }
        }

        public override void Start()
        {
            
        }

        public override void OnDestory()
        {
           
        }

        /// <summary>
        /// The pushed Liveness value is treated as an increase and added to the stored total before
        /// redrawing.
        /// </summary>
        private void OnGuildTaskLivenessChange(SpRpcResult result)
        {
            int liveness = result.Data["Liveness"].AsInt();
            HotfixGuildManager.SetGuildLiveness(HotfixGuildManager.GetGuildLiveness() + liveness);
            RefreshUI();
        }
    }
}
