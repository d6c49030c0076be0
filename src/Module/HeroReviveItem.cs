/*
 * Recycling-list cell for one hero in the revive panel: icon, HP bar and percentage, greyed with a
 * death label when dead. Data comes from the "info" key that HeroRevivePanel.RefreshList writes.
 * The icon is pooled between OnEnable and OnDisable.
 */
using UnityEngine;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class HeroReviveItem :IGameHotFixLoopItemInterface
    {
        

        private CommonIcon icon;

        private Transform transform { get { return gameObject.transform; } }

        private UIProgressBar _hpBar;
        private HeroPathHeroInfo _heroPathHeroInfo;

        private UILabel _dieLabel;

        private UILabel _hpLabel;

        public override void Awake()
        {
            _hpBar = transform.Find("HpBar").GetComponent<UIProgressBar>();
            _dieLabel = transform.Find("Label").GetComponent<UILabel>();
            _hpLabel = gameObject.transform.Find("perLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Init only stores the data; drawing happens in RefreshUI.
        /// </summary>
        public override void Init(object obj)
        {
            var info = obj as HotfixCurrencyLoopBaseInfo;
            _heroPathHeroInfo = info.hotfixExtendedDict["info"] as HeroPathHeroInfo;
        }

        public override void RefreshUI()
        {
            icon.Init(_heroPathHeroInfo.info);
            // The bar is clamped to 0..1, but the label is not. Example: hpRatio 0.456 shows
            // "45.6%"; 1.2 fills the bar and reads "120%"; 0.5 reads "50%", since "0.#" drops a
            // zero decimal.
            _hpBar.value = Mathf.Clamp01(_heroPathHeroInfo.hpRatio);

            _hpLabel.text = (_heroPathHeroInfo.hpRatio*100).ToString("0.#")+"%";
            // Dead heroes are greyed and labelled. The else branch resets both, because cells are
            // reused for other heroes.
            if (_heroPathHeroInfo.isDie)
            {
                icon.SetGray(true);
                _dieLabel.gameObject.SetActive(true);
            }
            else
            {
                icon.SetGray(false);
                _dieLabel.gameObject.SetActive(false);
            }
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        #region 资源管理
        /// <summary>
        /// RefreshUI uses the icon without a check, so it relies on OnEnable having fetched it.
        /// </summary>
        public override void OnEnable()
        {
            if (icon == null)
            {
                icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("icon").gameObject, icon);
            }
        }

        public override void OnDisable()
        {
            if (icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(icon);
                icon = null;
            }
        }
        #endregion
    }
}
