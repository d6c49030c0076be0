/*
 * Shows the reward hero for the selected legend period and how far the player is from the
 * difficulty that grants it. Awake caches the child widgets and attaches a model view. RefreshUI
 * reads the selection from HeroLegendManager and walks the paired unitDifficult and unit arrays to
 * find the threshold to aim for. It then either hides the bar and shows a claimed label, or fills
 * the bar toward that threshold. In both cases it shows the reward unit's model.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class HeroLegendHeroAwardShow : IGameHotFixItemInterface
    {
        public UILabel heroShowLabel;
        public UILabel barLabel;
        public UIProgressBar bar;
        public UIModelView hero;
        public override void Awake()
        {
            bar = transform.Find("bar").GetComponent<UIProgressBar>();
            heroShowLabel = transform.Find("Label").GetComponent<UILabel>();
            barLabel = transform.Find("barlabel").GetComponent<UILabel>();
            hero = transform.Find("heroModel").AddComponent<UIModelView>();
        }

        public void RefreshUI()
        {
            HeroLegendData data = HeroLegendManager.GetSelectData();
            HeroLegendTimeDefintion def = data.timeDef;
            // The current difficulty minus one is treated as the level the player has reached.
            uint currentLevel = data.levelData.curDiffcut-1;

            uint currentDef = 0;
            uint currentAward = 0;

            // unitDifficult[i] and unit[i] are read as a pair. The loop stops at the first
            // threshold above the reached level. If none is above, the last pair is kept. For
            // example, thresholds {5,10}, units {A,B} and level 7 give 10 and B. Level 12 gives 10
            // and B, which then takes the claimed branch.
            for (int i = 0; i < def.unitDifficult.Length;i++)
            {
                currentDef = def.unitDifficult[i];
                currentAward = def.unit[i];
                if (currentLevel < def.unitDifficult[i])
                {
                    break;
                }
            }
            // This is true when the level has reached the last threshold. With an empty array,
            // both values stay 0, so this branch is taken.
            if(currentLevel>= currentDef)
            {
                heroShowLabel.text = LangDefined.GetText("已经领取");
                bar.gameObject.SetActive(false);
                barLabel.gameObject.SetActive(false);
            }
            else
            {
                barLabel.gameObject.SetActive(true);
                bar.gameObject.SetActive(true);
                // Progress is reached level over target, for example 7/10 = 0.7.
                bar.value = (float)currentLevel / (float)currentDef;
                barLabel.text = (string.Format("{0}/{1}", currentLevel, currentDef));
                heroShowLabel.text = string.Format(LangDefined.GetText("通关{0}可获得"),"[c]"+TextColorUtil.GetRed(LangDefined.GetText("难度")+currentDef)+"[/c]");
            }

            // The reward model is shown whether or not the reward is already claimed. It is built
            // as a level 1 hero at the unit definition's rank.
            UnitDefinition unitDef = UnitDefined.GetInstance().GetUnitDefinition(currentAward);
            HeroInfo heroInfo = new HeroInfo()
            {
                unitId = unitDef.id,
                rank= unitDef.rank,
                level=1
            };
            hero.InitNew(heroInfo, 70, "idle");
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
