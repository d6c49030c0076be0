/*
 * Draws one faerie cell in the hero's list. Init takes the FaeriesInfo stored under the "info"
 * key. RefreshUI takes an icon from the pool on first draw, highlights it when its uid equals
 * HeroFaeriesGroup.selectUid, and shows the worn marker when any hero wears it. OnDisable returns
 * the icon to the pool, and a level-up of this cell's faerie redraws it while the cell is active.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.Faeries;

namespace Dalnoro.Module
{
    public class HeroFaeriesGroupItem : IGameHotFixLoopItemInterface
    {
        CommonIcon _icon;
        public FaeriesInfo faeriesInfo { get { return _faeriesInfo; } }
        GameObject _wear;
        HotfixCurrencyLoopBaseInfo _baseInfo;
        FaeriesInfo _faeriesInfo;

        public override void Awake()
        {
            _wear = gameObject.transform.Find("Wear").gameObject;
        }

        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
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
            FaeriesManager.OnLevelUp -= OnLevelUp;
        }

        public override void OnEnable()
        {
            FaeriesManager.OnLevelUp += OnLevelUp;
        }

        void OnLevelUp(FaeriesInfo obj)
        {
            // Compared by reference, so only the same FaeriesInfo object triggers a redraw.
            if (gameObject.activeInHierarchy && obj == faeriesInfo)
            {
                RefreshUI();
            }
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
                _icon.isSelect = faeriesInfo.uid == HeroFaeriesGroup.selectUid;
                // The marker shows for any wearer, not only the hero on screen.
                _wear.SetActive(_faeriesInfo.heroUid != 0);
            }
        }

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
