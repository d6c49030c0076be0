/*
 * Loop-list cell for one faeries entry. Init takes a FaeriesInfo from the "info" key of the cell
 * data's extended dictionary. RefreshUI draws it in a pooled icon, marks it selected when its uid
 * equals FairArenaHeroFaeriesGroup.selectUid, and shows the wear mark when it is bound to a hero.
 * OnDisable returns the icon to the pool, so the next RefreshUI takes a new one.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.Faeries;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FairHeroFaeriesGroupItem : IGameHotFixLoopItemInterface
    {
        private CommonIcon _icon;
        private GameObject _wear;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private FaeriesInfo _faeriesInfo;
        public FaeriesInfo faeriesInfo
        {
            get
            {
                return _faeriesInfo;
            }
        }
        public override void Awake()
        {
            _wear = gameObject.transform.Find("Wear").gameObject;
        }
        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // Cleared first so that a reused cell whose data has no "info" entry drops the
            // previous entry. RefreshUI then leaves the icon unfilled.
            _faeriesInfo = null;
            object info;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("info", out info))
            {
                _faeriesInfo = info as FaeriesInfo;
            }
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }
        }
        public override void OnEnable()
        {
        }
        public override void OnItemSelected(bool flag)
        {
        }
        public override void PlayStartTween(float delay, float time)
        {
        }
        public override void RefreshUI()
        {
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(gameObject.transform.Find("Icon").gameObject);
            }
            if (_faeriesInfo != null)
            {
                HotCommonIcon.Init(_icon, _faeriesInfo);
                _icon.isSelect = _faeriesInfo.uid == FairArenaHeroFaeriesGroup.selectUid;
                // A nonzero hero uid means the entry is worn, so the wear mark shows.
                _wear.SetActive(_faeriesInfo.heroUid != 0);
            }
        }
        /// <summary>
        /// Changes only this icon's highlight and leaves selectUid unchanged. Before the first
        /// RefreshUI, or after OnDisable, there is no icon and the call does nothing.
        /// </summary>
        public void Select(bool falg)
        {
            if (_icon != null)
            {
                _icon.isSelect = falg;
            }
        }
        public override void Start()
        {
        }
    }
}
