/*
 * A loop scroll cell showing one hero's icon, level, remaining HP and a marker flag. Init reads
 * the hero from the "hero" entry of the base info's extended dictionary. RefreshUI then looks that
 * hero up by uid in HeroPathPVEManager.heros to show its stored HP ratio.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class HeroPathPVEHeroListItem : IGameHotFixLoopItemInterface
    {
        CommonIcon _icon;
        GameObject _flag;
        UIProgressBar _hpBar;
        UILabel _hpLabel;

        HotfixCurrencyLoopBaseInfo _baseInfo;
        HeroInfo _heroInfo;
        public HeroInfo heroInfo { get { return _heroInfo; } }
        public override void Awake()
        {
            _flag = gameObject.transform.Find("Flag").gameObject;
            _hpBar = gameObject.transform.Find("HpBar").GetComponent<UIProgressBar>();
            _hpLabel = gameObject.transform.Find("perLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            // The icon component is added only once and kept across later Init calls on this cell.
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject);
            }
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            if (_baseInfo.hotfixExtendedDict != null)
            {
                object heroObj;
                // If the "hero" key is missing, the cell keeps whatever hero it showed before.
                if (_baseInfo.hotfixExtendedDict.TryGetValue("hero", out heroObj))
                {
                    _heroInfo = heroObj as HeroInfo;
                }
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

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        public override void RefreshUI()
        {
            _icon.Init(_heroInfo);
            _icon.numLabel = _heroInfo.level.ToString();
            HeroPathHeroInfo heroInfo = HeroPathPVEManager.heros.Find(p => p.info.uid == this.heroInfo.uid);
            if (heroInfo != null)
            {
                _hpBar.value = heroInfo.hpRatio;
                // A hpRatio of 0.456 shows as "45.6%", and 1 shows as "100%".
                _hpLabel.text = (heroInfo.hpRatio * 100f).ToString("0.#") + "%";
                // At zero or below, the icon is grayed.
                if (heroInfo.hpRatio <= 0f)
                {
                    _icon.SetGray(true);
                }
                else
                {
                    _icon.SetGray(false);
                }
            }
            else
            {
                // A hero not found in the manager's list is shown at full HP.
                _hpBar.value = 1;
                _hpLabel.text = "100%";
                _icon.SetGray(false);
            }

            string isAdd2;
            // The flag shows only when passHotData has "IsAdd2" set to exactly "1".
            if (this.heroInfo.passHotData.TryGetValue("IsAdd2", out isAdd2) && isAdd2 == "1")
            {
                _flag.SetActive(true);
            }
            else
            {
                _flag.SetActive(false);
            }
        }

        public override void Start()
        {

        }
    }
}
