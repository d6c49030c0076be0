/*
 * Sets the quest step to the number of heroes wearing at least four equipment pieces whose quality
 * is in the comma-separated list in para2. The count is rebuilt from HeroManager.GetList() at Init
 * and on every hero equip change, hero removal or equipment change event. The value is therefore
 * absolute and can drop when equipment is removed.
 */
using System.Collections.Generic;
using Dalnoro.App.Property;

namespace Dalnoro.App.Quest
{
    /// <summary>
    /// 穿戴装备设计
    /// </summary>
    public class HeroWearEquipQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            InitStep();
            HeroManager.OnHeroEquipChange += OnHeroEquipChange;
            HeroManager.OnHeroRemoveEvent += OnHeroRemoveEvent;
            HeroManager.OnEquipChangeEvent += OnEquipChangeEvent;
        }

        private void InitStep()
        {
            if (Info == null)
                return;
            //遍历所有英雄的所有装备
            int heroTotal = 0;
            List<HeroInfo> heroList = HeroManager.GetList();
            if (heroList != null && heroList.Count > 0)
            {
                for (int i = 0; i < heroList.Count; i++)
                {
                    HeroInfo hero = heroList[i];
                    // Heroes with fewer than four equipment entries are skipped without scanning.
                    if (hero.equipTotalList != null && hero.equipTotalList.Count >= 4)
                    {
                        int count = 0;
                        for (int j = 0; j < hero.equipTotalList.Count; j++)
                        {
                            EquipInfo eqpInfo = hero.equipTotalList[j];
                            // An empty para2 matches no piece, so every hero counts 0.
                            if (string.IsNullOrEmpty(Info.processParam.para2) == false)
                            {
                                string[] qualityList = Info.processParam.para2.ToStringArray(',');
                                // An empty quality list matches nothing, so
                                // the step stays 0.
                                if (qualityList != null && qualityList.Length >= 1)
                                {
                                    for (int k = 0; k < qualityList.Length; k++)
                                    {
                                        // Each listed quality text goes through ToByte and is
                                        // compared with the piece's quality; the break counts a
                                        // piece once even if its quality appears twice in the
                                        // list.
                                        if (eqpInfo.definition.quality == qualityList[k].ToByte())
                                        {
                                            count += 1;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // Example: para2 "4,5" and pieces of quality 5, 4, 5, 3 give count 3, so
                        // the hero is not counted; four quality-5 pieces would count.
                        if (count >= 4)
                        {
                            heroTotal += 1;
                        }
                    }
                }
            }
            // Written even when lower than the current step.
            SetProcessComplete(heroTotal);
        }
        private void OnHeroEquipChange(List<uint> equipList, HeroInfo info)
        {
            InitStep();
        }
        private void OnHeroRemoveEvent(List<HeroInfo> removeList)
        {
            InitStep();
        }
        private void OnEquipChangeEvent(EquipInfo eqpInfo, HeroInfo info)
        {
            InitStep();
        }
        public override void Destroy()
        {
            base.Destroy();
            HeroManager.OnHeroEquipChange -= OnHeroEquipChange;
            HeroManager.OnHeroRemoveEvent -= OnHeroRemoveEvent;
            HeroManager.OnEquipChangeEvent -= OnEquipChangeEvent;
        }
    }
}
