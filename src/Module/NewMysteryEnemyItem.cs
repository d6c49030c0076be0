/*
 * Shows one enemy in a wave row as an 85x85 icon with its level, an HP slider and a percent label.
 * Awake caches the slider and label. Init creates the icon on first use, fills it from the
 * spawner's monster and resets the bar to full. SetInfo then sets the HP ratio and greys the icon
 * once it reaches zero.
 */
using UnityEngine;

using Dalnoro.App.Loader;
using Dalnoro.App.UI;

using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class NewMysteryEnemyItem : IGameHotFixItemInterface
    {
        private UISlider _bar;
        private UILabel _hpLabel;
        private CommonIcon _icon;

        public override void Awake()
        {
            _bar = transform.Find("HpBar").GetComponent<UISlider>();
            _hpLabel = gameObject.transform.Find("HpBar/perLabel").GetComponent<UILabel>();
        }
        
        public void Init(UnitSpawnerDefinition unitDef)
        {
            // The icon is created only once per item, so reused rows call Init again on the same
            // CommonIcon.
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject);
                _icon.SetSize(85, 85, false);
            }

            _icon.Init(0, unitDef.monsterDef.unitId, unitDef.monsterDef.rank, 0, true);
            // A showLevel of 0 means no display override, so the real level is shown instead.
            _icon.numLabel = unitDef.monsterDef.showLevel == 0 ? unitDef.monsterDef.level.ToString() : unitDef.monsterDef.showLevel.ToString();
            _icon.SetGray(false);
            _bar.value = 1;
            // The format keeps at most one decimal, e.g. a value of 0.456 gives "45.6%" and 1
            // gives "100%".
            _hpLabel.text = (_bar.value * 100).ToString("0.#") + "%";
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

        internal void SetInfo(float hp)
        {
            bool isDead = false ;
            _bar.value = hp;
            _hpLabel.text = (_bar.value * 100).ToString("0.#") + "%";
            // Any ratio at or below zero counts as dead and greys the icon; the bar still shows
            // the raw value.
            if (hp <= 0)
            {
                isDead = true ;
            }
            if (_icon != null)
            {
                _icon.SetGray(isDead);
            }

        }
    }
    
}
