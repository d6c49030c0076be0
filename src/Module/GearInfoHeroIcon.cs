/*
 * Draws one lineup slot as an icon with a level number and a progress bar, filled either from a
 * GearFightHero with its ratio or from a MonsterDefinition at a full bar. The CommonIcon is taken
 * from GameObjectPoolManager.iconCache on the first Init after an enable, and OnDisable hands it
 * back and forgets it, so each enable fetches a fresh one. Clear hides the bar and blanks the icon
 * but keeps it.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Gear;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GearInfoHeroIcon : IGameHotFixItemInterface
    {
        private CommonIcon _icon;
        private UIProgressBar _bar;
        private UILabel _proLabel;

        public override void Awake()
        {
            _bar = transform.Find("Bar").GetComponent<UIProgressBar>();
            _proLabel = _bar.transform.Find("ProLabel").GetComponent<UILabel>();

        }


        public void Init(GearFightHero hero)
        {
            if (_icon == null)
            {
                // Reuses the icon while it is held; after OnDisable has set it to null, the pool
                // supplies one for the Icon child again.
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Icon").gameObject, _icon);
            }
            _icon.SetSize(70, 70);
            _icon.Init(hero.heroInfo);
            _icon.numLabel = hero.heroInfo.level.ToString();
            _bar.gameObject.SetActive(true);
            _bar.value = hero.ratio;
            // The ratio is shown as a percentage with up to two decimals and no trailing zeros:
            // 0.456 gives "45.6%" and 0.5 gives "50%".
            _proLabel.text = string.Format("{0}%", (hero.ratio * 100).ToString("0.##"));
        }

        public void Init(MonsterDefinition monster)
        {
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Icon").gameObject, _icon);
            }
            _icon.SetSize(70, 70);
            _icon.Init(0, monster.unitId, monster.rank);
            _icon.numLabel = monster.level.ToString();
            _bar.gameObject.SetActive(true);
            // A monster definition carries no ratio, so its bar is always full.
            _bar.value = 1;
            _proLabel.text ="100%";
        }

        public void Clear()
        {
            _bar.gameObject.SetActive(false);
            if (_icon != null)
            {
                _icon.Clear();
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            if (_icon != null)
            {
                // Hands the icon back to the pool and drops the reference, so the next Init
                // fetches one again.
                GameObjectPoolManager.ManualDropToCache<CommonIcon>(_icon);
                _icon = null;
            }
        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }
    }
}
