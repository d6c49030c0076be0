/*
 * Shows one day's cumulative-purchase reward box in a daily gift pile activity and lets the player
 * claim it or preview it. Init stores the definition and draws the box. RefreshUI reads the
 * player's activity data through HotfixActivityManager on every call, so no claim state is cached
 * here. While enabled, the item listens for clicks on itself and for award events, and redraws
 * only for events that carry this box's id and subId.
 */
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityDailyGiftPileBoxItem : IGameHotFixItemInterface
    {
        private UILabel _levelLabel;
        private GameObject _flag;
        private GameObject _closeSprite;
        private GameObject _openSprite;
        /// <summary>
        /// Bound by Init; its id selects the activity data and its subId selects this box within
        /// it.
        /// </summary>
        private ActivityDailyGiftPileDefinition _def;
        public ActivityDailyGiftPileDefinition def
        {
            get { return _def; }
        }
        public override void Awake()
        {
            // Awake must run before Init, because RefreshUI uses these children; a missing child
            // path makes Find return null and the chained call throw.
            _levelLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _flag = transform.Find("CanGetSprite").gameObject;
            _closeSprite = transform.Find("CloseSprite").gameObject;
            _openSprite = transform.Find("HasGetSprite").gameObject;
        }

        public void Init(ActivityDailyGiftPileDefinition activityDailyGiftPileDefinition)
        {
            this._def = activityDailyGiftPileDefinition;

            RefreshUI();
        }

        private bool HasGet()
        {
            ActivityDailyGiftPileData data = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(_def.id);
            return data != null && data.HasGetAward(_def.subId);
        }

        private bool CanGet()
        {
            bool canGet = false;
            ActivityDailyGiftPileData data = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(_def.id);
            if (data != null)
            {
                canGet = data.CanGetExtraAward(_def.subId);
            }
            return canGet;
        }

        public void RefreshUI()
        {
            ActivityDailyGiftPileData data = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(_def.id);
            bool canGet = CanGet();

            // Super-type boxes hide the day label. Other types show the localized day template
            // filled with realDay, so realDay 3 produces the day-3 text.
            if (_def.type == (byte) ActivityDailyGiftPileType.Super)
            {
                _levelLabel.gameObject.SetActive(false);
                _levelLabel.text = LangDefined.GetText("终极大奖");
            }
            else
            {
                _levelLabel.gameObject.SetActive(true);
                _levelLabel.text = string.Format(LangDefined.GetText("第{0}天"), _def.realDay);
            }

            // HasGet is tested before canGet, so a claimed box shows only the open sprite even if
            // CanGet still reports true. Each branch leaves exactly one of the three objects
            // active.
            if (HasGet())
            {
                _openSprite.SetActive(true);
                _closeSprite.SetActive(false);
                _flag.SetActive(false);
            }
            else if (canGet)
            {
                _openSprite.SetActive(false);
                _closeSprite.SetActive(false);
                _flag.SetActive(true);
            }
            else
            {
                _openSprite.SetActive(false);
                _closeSprite.SetActive(true);
                _flag.SetActive(false);
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnItemClick;
            ActivityManager.OnGetActivityAwardEvent -= ActivityManager_OnGetActivityAwardEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;
            ActivityManager.OnGetActivityAwardEvent += ActivityManager_OnGetActivityAwardEvent;
        }

        private void ActivityManager_OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            // Checking subId as well as id keeps an award on another entry under the same activity
            // id from redrawing this box.
            if (id == _def.id && subId == _def.subId)
            {
                RefreshUI();
            }
        }

        private void OnItemClick(GameObject go)
        {
            bool hasGet = HasGet();
            AwardPreviewInfo info = new AwardPreviewInfo();
            // A claimable box sends the claim request and returns without a preview. Claimed and
            // locked boxes both open AwardPreviewPanel with the same title and award list, and
            // differ only in the description text.
            if (hasGet)
            {
                info.desText = LangDefined.GetText("奖励已领取");
            }
            else if (CanGet())
            {
                ActivityManager.ReqGetActivityAward(_def.id, _def.subId);
                return;
            }
            else
            {
                info.desText = string.Format(LangDefined.GetText("购买{0}天可领取奖励"), _def.realDay);
            }
            info.hasGetAward = hasGet;
            // This is false in every case that reaches here, because the claimable case returned
            // earlier.
            info.canGetAward = false;
            info.titleText = LangDefined.GetText("累计购买奖励");
            info.list = _def.getAwards.list;
            UIManager.ShowModule("AwardPreviewPanel", info);
        }

        public override void Start()
        {
        }
    }
}
