/*
 * Shows one hero card in the recovery list. Init binds a HeroPathHeroInfo and draws its icon with
 * the level plus an HP bar with a percentage. Select toggles the icon's selected state.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// 恢复卡牌
    /// </summary>
    public class SnowZoneReplyItem : IGameHotFixItemInterface
    {
        private CommonIcon _icon;
        private UISlider _bar;
        private UILabel _stepLabel;
        private HeroPathHeroInfo _info;

        public override void Awake()
        {
            _bar = transform.Find("HpBar").GetComponent<UISlider>();
            _stepLabel = _bar.transform.Find("StepLabel").GetComponent<UILabel>();
        }

        public void Init(HeroPathHeroInfo info)
        {
            _info = info;
            // The icon component is added on the first Init and reused afterwards.
            if(_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon").gameObject);
            }
            _icon.Init(info.info);
            _icon.isSelect = false;
            _icon.numLabel = info.info.level.ToString();
            _icon.SetCommonLabel(true);
            _bar.value = info.hpRatio;
            // hpRatio is shown as a percent with at most one decimal: 0.4567 gives "45.7%", and
            // 0.5 gives "50%".
            _stepLabel.text = string.Format("{0}%", (info.hpRatio * 100).ToString("0.#"));
        }

        public void Select(bool flag)
        {
            // Before the first Init there is no icon, so Select does nothing.
            if(_icon != null)
            {
                _icon.isSelect = flag;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
