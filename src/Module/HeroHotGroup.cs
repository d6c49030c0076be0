/*
 * Shows the hero popularity ranking. Entries one to three go into three fixed HeroHotRankItem
 * slots, and later entries go into a looping scroll view built from the "HeroHotRankItem" prefab.
 * Init draws any cached HERO_LIKE_RANKLIST data and asks RankManager for data. OnEnable subscribes
 * to RankManager.OnRankListBack so that a reply redraws the list through RefreshRank. Each rank
 * item shows a hero's name, score and rank, sends like requests through HotfixHeroManager, and
 * after a like of its own hero opens an item list after a short delay.
 */
using System.Collections.Generic;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Comment;
using Dalnoro.App.Property;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.Util;

namespace Dalnoro.Module
{
    public class HeroHotGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Holds ranks four and up, and its items are HeroHotRankItem instances created by name
        /// through the prefab's HotfixCurrencyLoopBaseItem.
        /// </summary>
        HotfixCurrencyLoopScrollView _sv;
        /// <summary>
        /// Fixed slots for ranks one to three, taken from the HeroHotRankItem1 to HeroHotRankItem3
        /// children in Awake.
        /// </summary>
        private HeroHotRankItem[] firstThreeItem;
        private UILabel _emptyLabel;
        public override void Awake()
        {
            var heroHotPrefab = transform.GetComponent<PrefabMount>().GetGameObject("HeroHotRankItem");
            var item = heroHotPrefab.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (item == null)
                item = heroHotPrefab.AddComponent<HotfixCurrencyLoopBaseItem>();
            // The loop item builds its logic component from this type name, so the name must match
            // the HeroHotRankItem class.
            item.hotfixName = typeof(HeroHotRankItem).Name;
            var grid = transform.Find("HeroHotScrollView/Grid").GetComponent<UIGrid>();
            _sv = transform.Find("HeroHotScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            // The cell size is taken from the UIGrid already placed inside the scroll view.
            _sv.ConfigScrollView(heroHotPrefab, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 1, 1);
            firstThreeItem = new HeroHotRankItem[3];
            var firstItem = transform.Find("HeroHotRankItem1").AddComponent<HotfixCurrencyLoopBaseItem>();
            firstItem.InitWithHotfixName(typeof(HeroHotRankItem).Name);
            firstThreeItem[0] = firstItem.panel as HeroHotRankItem;
            var secondItem = transform.Find("HeroHotRankItem2").AddComponent<HotfixCurrencyLoopBaseItem>();
            secondItem.InitWithHotfixName(typeof(HeroHotRankItem).Name);
            firstThreeItem[1] = secondItem.panel as HeroHotRankItem;
            var thirdItem = transform.Find("HeroHotRankItem3").AddComponent<HotfixCurrencyLoopBaseItem>();
            thirdItem.InitWithHotfixName(typeof(HeroHotRankItem).Name);
            firstThreeItem[2] = thirdItem.panel as HeroHotRankItem;
            _emptyLabel = transform.Find("_emptyLabel").GetComponent<UILabel>();

        }

        public void Init(object obj)
        {
            var info = RankManager.GetRankList<RankInfo>(RankType.HERO_LIKE_RANKLIST);
            // Cached data is drawn at once. A request is still sent when RankManager reports no
            // loaded data, and the reply is redrawn through OnReqRankList.
            if (info != null && info.list != null && info.list.Count > 0)
            {
                if (!RankManager.HasRankListData(RankType.HERO_LIKE_RANKLIST))
                    RankManager.RequestRankList(RankType.HERO_LIKE_RANKLIST);
                RefreshRank(info);
                
            }
            else
            {
                // With no cached entries, the group requests the list, empties the scroll view,
                // shows the empty label and clears the three fixed slots until a non-empty reply
                // arrives.
                RankManager.RequestRankList(RankType.HERO_LIKE_RANKLIST);
                _sv.Init();
                _emptyLabel.gameObject.SetActive(true);
                for (int i = 0; i < firstThreeItem.Length; i++)
                {
                    firstThreeItem[i].Clear();
                }
            }
            // The player's own likes are requested only while HeroCommentManager reports that they
            // have not been requested yet, so each item can mark heroes the player already liked.
            if (!HeroCommentManager.isReqLikeList)
            {
                HeroCommentManager.ReqMySelfLike();
            }

        }

        /// <summary>
        /// Splits the ranking by position. With five entries, indices 0 to 2 fill the fixed slots
        /// directly and indices 3 and 4 go to the scroll view as two entries. Each entry is wrapped
        /// in a HotfixCurrencyLoopBaseInfo with the RankInfo under the "info" key, which
        /// HeroHotRankItem.Init reads back.
        /// </summary>
        private void RefreshRank(RankInfoList<RankInfo> ranklist)
        {
            List<HotfixCurrencyLoopBaseInfo> infoList = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < ranklist.list.Count; i++)
            {
                var basedata = new HotfixCurrencyLoopBaseInfo();
                basedata.hotfixExtendedDict = new Dictionary<string, object>();
                var info = ranklist.list[i];
                basedata.hotfixExtendedDict["info"] = info;
                if (i >= 3)
                {
                    infoList.Add(basedata);
                }
                else
                {
                    firstThreeItem[i].Init(basedata);
                    firstThreeItem[i].RefreshUI();
                }
            }
            for (int i = ranklist.list.Count; i < firstThreeItem.Length; i++)
            {
                firstThreeItem[i].Init(null);
            }

            // The empty label depends only on the scroll view, so with three or fewer entries it
            // is shown while the fixed slots are filled.
            if (infoList.Count > 0)
            {
                _emptyLabel.gameObject.SetActive(false);
                _sv.Init(infoList);
            }
            else
            {
                _emptyLabel.gameObject.SetActive(true);
                _sv.Init();

            }
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            // Subscribed only while enabled, so ranking replies that arrive while the group is
            // hidden are not drawn.
            RankManager.OnRankListBack += OnReqRankList;
        }

        public override void OnDisable()
        {
            RankManager.OnRankListBack -= OnReqRankList;
        }

        private void OnReqRankList(RankType rankType)
        {
            if (rankType == RankType.HERO_LIKE_RANKLIST)
            {
                var info = RankManager.GetRankList<RankInfo>(RankType.HERO_LIKE_RANKLIST);
                // An empty reply is ignored and the current display stays unchanged.
                if (info != null && info.list != null && info.list.Count > 0)
                {
                    RefreshRank(info);
                }
            }
        }
    }
    class HeroHotRankItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Set by Init. The like button and like callbacks do nothing until it is non-null.
        /// </summary>
        RankInfo _info;
        RankGroup _rankGroup;
        CommonIcon _icon;
        UIModelView _uIUnitResView;
        GameObject _goodSp;
        /// <summary>
        /// Copied from _info.userId in RefreshUI and compared with the unit id carried by like
        /// replies.
        /// </summary>
        uint _unitId;
        GameObject _goodBtn;
        UILabel _nameLabel;
        UILabel _scoreLabel;
        /// <summary>
        /// Handle of the delayed call scheduled after a like, where zero means none is pending.
        /// OnDisable cancels a pending call.
        /// </summary>
        int timeOutId = 0;
        Transform transform => this.gameObject.transform;
        void GenAwake()
        {
            _goodBtn = transform.Find("_goodBtn").gameObject;
            _nameLabel = transform.Find("_nameLabel").GetComponent<UILabel>();
            _scoreLabel = transform.Find("_scoreLabel").GetComponent<UILabel>();
        }
        public override void Awake()
        {
            GenAwake();
            _rankGroup = transform.Find("RankGroup").AddComponent<RankGroup>();
            var modelGroup = transform.Find("model");
            if (modelGroup != null)
                _uIUnitResView = modelGroup.AddComponent<UIModelView>();
            _goodSp = transform.Find("_goodBtn/Sp").gameObject;
        }

        public override void Init(object obj)
        {
            if (obj != null)
            {
                // Expects the wrapper built by HeroHotGroup.RefreshRank, with the RankInfo stored
                // under "info".
                var info = (obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict["info"] as RankInfo;
                _info = info;
                    _rankGroup.gameObject.SetActive(true);
                    _rankGroup.Init(info.rank);
                if(transform.Find("Fire") != null)
                    transform.Find("Fire").gameObject.SetActive(info.rank <= 5);
                if(transform.Find("Anim") != null)
                    transform.Find("Anim").gameObject.SetActive(false);
                _goodBtn.SetActive(true);
                // The highlight is shown when this hero's id is already in the liked list.
                _goodSp.gameObject.SetActive(HotHeroCommentManager.LikeUnitId.Contains(_info.userId));
            }
        }
        /// <summary>
        /// Resets the item to a blank state. Passing 0 makes RefreshModel and RefreshIcon clear
        /// their views instead of drawing a unit.
        /// </summary>
        public void Clear()
        {
            _nameLabel.text = "";
            _scoreLabel.text = "";
            _rankGroup.gameObject.SetActive(false);
            _goodSp.gameObject.SetActive(false);
            RefreshModel(0);
            RefreshIcon(0);
        }

        public override void RefreshUI()
        {
            // The rank entry's userId is used as a unit id to look up the hero definition.
            _unitId = _info.userId;
            var unitDef = UnitDefined.GetInstance().GetUnitDefinition(_unitId);
            _nameLabel.text = unitDef.name;
            _scoreLabel.text = _info.score.ToString();
            // Ranks one to three show a 3D model, and lower ranks show an icon.
            if (_info.rank <= 3)
            {
                RefreshModel(_unitId);
            }
            else
            {
                RefreshIcon(_unitId);
            }

        }

        /// <summary>
        /// Takes a pooled CommonIcon for the "Icon" child on first use. OnDisable returns it to the
        /// pool and resets the field, so the next call takes a new one.
        /// </summary>
        void RefreshIcon(uint unitId)
        {
            if (transform.Find("Icon") != null)
            {
                if (_icon == null)
                {
                    _icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
                }
                if (unitId != 0)
                {
                    UIUtil.UpdateIconShow(_icon, unitId, (byte)7, 0, false, null, TipsTriggerType.Press, 2);
                }
                else
                {
                    _icon.Clear();
                }
            }
        }

        void RefreshModel(uint unitId)
        {
            if (_uIUnitResView != null)
            {
                if (unitId != 0)
                {
                    var unitDef = UnitDefined.GetInstance().GetUnitDefinition(unitId);
                    if (unitDef != null)
                    {
                        _uIUnitResView.InitNew(unitId, unitDef.rank, 70, null, null, "idle");
                    }
                    else
                    {
                        _uIUnitResView.Clear();
                    }
                }
                else
                {
                    _uIUnitResView.Clear();
                }
            }
        }
        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Removes every subscription that OnEnable added and cancels the pending delayed call, so
        /// no callback reaches a disabled item.
        /// </summary>
        public override void OnDisable()
        {
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }
            
            HeroCommentManager.OnReqMySelfLike -= OnReqMySelfLike;
            HotfixHeroManager.OnHeroLikeBack -= OnheroLikeBack;
            UIEventListener.Get(_goodBtn).onClick -= OnClickLikeBtn;
            if (timeOutId != 0)
            {
                Qingame.Utils.Tick.RemoveTimeoutInvoke(timeOutId);
            }
        }

        public override void OnEnable()
        {
            HeroCommentManager.OnReqMySelfLike += OnReqMySelfLike;
            HotfixHeroManager.OnHeroLikeBack += OnheroLikeBack;
            UIEventListener.Get(_goodBtn).onClick += OnClickLikeBtn;
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }
        /// <summary>
        /// A like is sent only when an entry is bound, the hero is not liked yet and the liked
        /// count is below HotProjectDefined.heroHotCount. At the limit, a floating tip is shown
        /// instead.
        /// </summary>
        public void OnClickLikeBtn(GameObject btn)
        {
            if (_info == null)
            {
                return;
            }
            if (HotHeroCommentManager.LikeUnitId.Contains(_info.userId))
            {
                return;
            }
            if (HotHeroCommentManager.LikeUnitId.Count >= HotProjectDefined.heroHotCount)
            {
                UIManager.ShowFloatTips("当日点赞次数已达上限", 1);
                return;
            }
            HotfixHeroManager.ReqLikeHero(_info.userId);
        }
        void OnReqMySelfLike()
        {
            if (_info != null)
            {
                _goodSp.gameObject.SetActive(HotHeroCommentManager.LikeUnitId.Contains(_info.userId));
            }
        }
        /// <summary>
        /// Every item refreshes its highlight on any like reply. Only the item whose hero was liked
        /// hides its button, shows Anim and schedules DelayGetWindow 0.5 seconds later.
        /// </summary>
        void OnheroLikeBack(uint unitId)
        {
            if (_info != null)
            {
                _goodSp.gameObject.SetActive(HotHeroCommentManager.LikeUnitId.Contains(_info.userId));
            }
            if (unitId == _unitId)
            {
                _goodBtn.SetActive(false);
                if (transform.Find("Anim") != null)
                    transform.Find("Anim").gameObject.SetActive(true);
                timeOutId = Qingame.Utils.Tick.AddTimeoutInvoke(DelayGetWindow, 0.5f);
            }
        }
        /// <summary>
        /// Clears the handle first, so OnDisable does not try to cancel a call that has already
        /// run.
        /// </summary>
        public void DelayGetWindow()
        {
            timeOutId = 0;
            PropertyManager.ShowItemList("", (byte)1);
        }
    }
}
