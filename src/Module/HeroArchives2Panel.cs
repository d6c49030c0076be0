/*
 * Shows one hero's archive card: name, scrollable introduction, camp icon, a full-body drawing
 * loaded through PreviewLoad2, and an optional reward slot. Init hides every child except the
 * drawing, and Refresh starts the drawing load. OnComplete then re-shows the children and calls
 * RefreshInfo, which decides which of the introduction, placeholder label and reward states are
 * visible. If the drawing fails to load, the panel passes its original open parameter to
 * HeroArchivesPanel and hides itself. Clicking the reward runs activation, claim-limit and cost
 * checks before requesting the award. A HeroReqAwardEvent carrying the same hero id runs Refresh
 * again.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Award;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class HeroArchives2Panel : IGameHotFixPanelInterface
    {
        private UILabel _heroLabel;

        private UIScrollView _introSv;
        private UILabel _introLabel;

        private UnitDefinition _unitDef;
        private UISprite _campSprite;

        private UITexture _heroTexture;
        /// <summary>
        /// The loader sits on the HeroTexture child, so its transform is the one child that Init
        /// and OnComplete skip.
        /// </summary>
        private PreviewLoad2 _textrueLoad;
        /// <summary>
        /// Kept so OnError can reopen HeroArchivesPanel with exactly what this panel was opened
        /// with.
        /// </summary>
        public object openParm;

        public override void Awake()
        {
            maskClickClose = true;
            _introSv = transform.Find("LabelSv").GetComponent<UIScrollView>();
            _introLabel = _introSv.transform.Find("Label").GetComponent<UILabel>();
            _heroLabel = transform.Find("HeroLabel").GetComponent<UILabel>();

            _campSprite = transform.Find("campIcon").GetComponent<UISprite>();

            _heroTexture = transform.Find("HeroTexture").GetComponent<UITexture>();
            // Init and OnComplete compare each direct child against this component's transform,
            // which is how the drawing stays visible while the rest is hidden.
            _textrueLoad = HotfixUIUtil.AddHotfixItemComponent<PreviewLoad2>(_heroTexture.transform);

            // RefreshInfo later finds this CommonIcon with GetComponentInChildren under Props to
            // show the reward.
            AssetManager.AddUIComponent<CommonIcon>(transform.Find("Props/Icon"));
        }

        /// <summary>
        /// obj is expected to be an object[] whose first element is the UnitDefinition; no other
        /// element is read here.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            openParm = obj;
            object[] _objs = obj as object[];
            // Hides everything but the drawing so the card appears only once the drawing has
            // loaded; OnComplete turns the children back on.
            for (int i = 0; i < this.transform.childCount; i++)
            {
                Transform trans = transform.GetChild(i);
                if (trans == _textrueLoad.transform) continue;
                trans.gameObject.SetActive(false);
            }
            _unitDef = _objs[0] as UnitDefinition;
            Refresh();
        }

        void Refresh()
        {
            // Clears the previous drawing before a new Init, so a repeated Refresh from
            // HeroReqAwardEvent starts from an empty texture.
            _textrueLoad.Clear();
            if (_unitDef != null)
            {
                _introLabel.text = _unitDef.introduction;
                _heroLabel.text = _unitDef.name;
                _introSv.ResetPosition();
                //加载立绘
                uint drawId = _unitDef.harmoniousDrawId;//平台是否替换
                // A zero harmoniousDrawId always uses drawId; otherwise drawId is used only once
                // the hero has ever been active, and the substitute is used before that. Example:
                // harmoniousDrawId 12 and drawId 7 load 7 for a hero that was active and 12 for
                // one that never was.
                if (drawId == 0)
                {
                    _textrueLoad.Init(HotfixAssetChildPath.PreviewUnitDraw, _unitDef.drawId);
                }
                else
                {
                    if (HeroManager.IsEverActive(_unitDef.id))
                    {
                        _textrueLoad.Init(HotfixAssetChildPath.PreviewUnitDraw, _unitDef.drawId);
                    }
                    else
                    {
                        _textrueLoad.Init(HotfixAssetChildPath.PreviewUnitDraw, drawId);
                    }
                }

                _campSprite.spriteName = UIUtil.GetCommonIconCamp(_unitDef.camp);
            }

            // Runs even with no UnitDefinition, so the reward slot is still hidden.
            RefreshInfo();
        }

        /// <summary>
        /// Sets which of the text area and reward slot are visible. It runs again from OnComplete
        /// because reactivating all children there turns on NoneLabel, LabelSv and Props together,
        /// and this method must then switch off the ones that do not apply.
        /// </summary>
        void RefreshInfo()
        {
            Transform propsTrans = transform.Find("Props");
            // Props starts hidden, so a missing unit or a zero awardId leaves no stale reward on
            // screen.
            if (propsTrans != null) propsTrans.gameObject.SetActive(false);
            if (_unitDef == null) return;
            propsTrans = transform.Find("NoneLabel");
            // Exactly one of NoneLabel (empty introduction) and LabelSv (text present) ends up
            // active.
            if (string.IsNullOrEmpty(_unitDef.introduction))
            {
                if (propsTrans != null) propsTrans.gameObject.SetActive(true);
                propsTrans = transform.Find("LabelSv");
                if (propsTrans != null) propsTrans.gameObject.SetActive(false);
            }
            else
            {
                if (propsTrans != null) propsTrans.gameObject.SetActive(false);
                propsTrans = transform.Find("LabelSv");
                if (propsTrans != null) propsTrans.gameObject.SetActive(true);
            }
            propsTrans = transform.Find("Props");
            if (propsTrans != null)
            {
                // An awardId of 0 means the hero has no reward slot.
                if (_unitDef.awardId == 0)
                {
                    propsTrans.gameObject.SetActive(false);
                }
                else
                {
                    propsTrans.gameObject.SetActive(true);
                    AwardDefinition awardDef = AwardDefined.GetInstance().GetAwardDefinition(_unitDef.awardId);

                    CommonIcon icon = propsTrans.GetComponentInChildren<CommonIcon>();
                    // Only the first reward entry is shown, sized 70 by 70. A missing definition
                    // or an empty reward list leaves the icon as it was.
                    if (awardDef != null && awardDef.reward != null && awardDef.reward.Count > 0)
                    {
                        AwardInfoDefinition awardInfo = awardDef.reward[0];
                        if (icon != null)
                        {
                            UIUtil.UpdateIconShow(icon, awardInfo.id, awardInfo.type, awardInfo.count);
                            icon.SetSize(70, 70);
                        }
                    }

                    propsTrans = propsTrans.transform.Find("Bg");
                    UISprite sp = null;
                    if (propsTrans != null)
                    {
                        sp = propsTrans.GetComponent<UISprite>();
                    }

                    // Three exclusive states drive the icon, its Bg sprite and the three Props
                    // labels. Not active at the unit's rank shows Label2, grayed. Active with
                    // claims left shows Label, not grayed. Active but at the client claim limit
                    // shows Label1, grayed. This check passes the rank, unlike the single-argument
                    // check used to choose the drawing.
                    if (!HeroManager.IsEverActive(_unitDef.id, (uint)_unitDef.rank))
                    {
                        icon.SetGray(true);
                        sp.SetGray(true);
                        propsTrans = transform.Find("Props/Label");
                        if (propsTrans != null) propsTrans.gameObject.SetActive(false);
                        propsTrans = transform.Find("Props/Label1 ");
                        if (propsTrans != null) propsTrans.gameObject.SetActive(false);
                        propsTrans = transform.Find("Props/Label2");
                        if (propsTrans != null) propsTrans.gameObject.SetActive(true);
                    }
                    else if (!AwardManager.IsToLimitClient(_unitDef.awardId))
                    {
                        icon.SetGray(false);
                        sp.SetGray(false);
                        propsTrans = transform.Find("Props/Label");
                        if (propsTrans != null) propsTrans.gameObject.SetActive(true);
                        propsTrans = transform.Find("Props/Label1 ");
                        if (propsTrans != null) propsTrans.gameObject.SetActive(false);
                        propsTrans = transform.Find("Props/Label2");
                        if (propsTrans != null) propsTrans.gameObject.SetActive(false);
                    }
                    else
                    {
                        icon.SetGray(true);
                        sp.SetGray(true);
                        propsTrans = transform.Find("Props/Label");
                        if (propsTrans != null) propsTrans.gameObject.SetActive(false);
                        propsTrans = transform.Find("Props/Label1 ");
                        if (propsTrans != null) propsTrans.gameObject.SetActive(true);
                        propsTrans = transform.Find("Props/Label2");
                        if (propsTrans != null) propsTrans.gameObject.SetActive(false);
                    }
                }
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            // Each handler added here is removed in OnDisable, so repeated enable and disable
            // cycles do not stack callbacks.
            _textrueLoad.onComplete += OnComplete;
            _textrueLoad.onError += OnError;
            Transform propsTrans = transform.Find("Props");
            if (propsTrans != null)
            {
                // Props is hidden while the drawing loads; RefreshInfo decides later whether to
                // show it.
                propsTrans.gameObject.SetActive(false);
                UIEventListener.Get(propsTrans.gameObject).onClick += OnRewardClick;
            }
            // The payload is handled by HeroReqAwardEvent below as a uint hero id.
            HotfixEventUtil.AddEventListener("HeroReqAwardEvent", HeroReqAwardEvent);

        }

        public override void OnDisable()
        {
            _textrueLoad.onComplete -= OnComplete;
            _textrueLoad.onError -= OnError;
            Transform propsTrans = transform.Find("Props");
            if (propsTrans != null)
            {
                UIEventListener.Get(propsTrans.gameObject).onClick -= OnRewardClick;
            }
            HotfixEventUtil.RemoveEventListener("HeroReqAwardEvent", HeroReqAwardEvent);
        }

        /// <summary>
        /// A failed drawing load falls back to HeroArchivesPanel with the same open parameter and
        /// closes this panel.
        /// </summary>
        void OnError(PreviewLoad2 obj)
        {
            UIManager.ShowModule("HeroArchivesPanel", openParm);
            UIManager.HideModule(HotfixUIModuleName.HeroArchives2Panel);
        }

        void OnComplete(PreviewLoad2 obj)
        {
            // Re-shows every child except the drawing, undoing the hiding done in Init.
            for (int i = 0; i < this.transform.childCount; i++)
            {
                Transform trans = transform.GetChild(i);
                if (trans == _textrueLoad.transform) continue;
                trans.gameObject.SetActive(true);
            }
            // Must follow the reactivation loop, because that loop turns on every child whether or
            // not the unit has an introduction or a reward.
            RefreshInfo();
        }


        private void HeroReqAwardEvent(object o)
        {
            // Ignores payloads that are not a uint hero id, and events for other heroes. A match
            // runs Refresh again, which reloads the drawing and, once it completes, the reward
            // state.
            if (o != null && o is uint)//刷新模型走事件流程
            {
                if (_unitDef == null) return;

                if (_unitDef.id == (uint)o)
                {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// The checks run in order, and each failure shows a float tip and stops: hero not active
        /// at its rank, claim limit reached, cost item undefined, or too few items. A zero awardId
        /// does nothing.
        /// </summary>
        void OnRewardClick(GameObject go)
        {
            if (_unitDef == null)
            {
                return;
            }

            if (!HeroManager.IsEverActive(_unitDef.id, (uint)_unitDef.rank))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("英雄未激活!"), 1);
            }
            else if (_unitDef.awardId > 0)
            {
                if (AwardManager.IsToLimitClient(_unitDef.awardId))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("领取次数已达上限!"), 1);
                    return;
                }
                AwardDefinition awardDef = AwardDefined.GetInstance().GetAwardDefinition(_unitDef.awardId);
                // Only the first cost entry is checked, and only when its item id is nonzero; a
                // unit with no cost goes straight to the request. Example: a cost of 10 with 7
                // owned shows the tip with count 10 and the item's name in both name slots.
                if (awardDef != null && awardDef.cost.Count > 0 && awardDef.cost[0].id != 0)
                {
                    AwardInfoDefinition costAward = awardDef.cost[0];
                    ItemDefinition itemDef = ItemDefined.GetInstance().GetItemDefinition(costAward.id);
                    if (itemDef == null)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("物品不存在!"), 1);
                        return;
                    }
                    if (ItemManager.GetItemCount(costAward.id) < costAward.count)
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("本次领取需要消耗{0}{1},您身上的{1}数量不足！"), costAward.count, itemDef.name), 1);
                        return;
                    }
                }
                // OpenGet is called just before the award request is sent.
                PropertyManager.OpenGet();
                HotfixHeroManager.ReqNewHeroAward(_unitDef.id);
            }
        }
    }
}
