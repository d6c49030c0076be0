/*
 * Tracks how many distinct heroes have ever been activated. It recounts from
 * HeroManager.heroStateList at Init and on each activation event that carries a non-null hero.
 */
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.App.Quest
{
    //收集英雄
    public class HeroCollectQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            InitStep();
            HeroManager.OnActivateEvent += OnActivateEvent;
        }
        private void InitStep()
        {
            //先获取收集进度
            Dictionary<uint, int> dicId = new Dictionary<uint, int>();
            List<HeroInfo> heroes = HeroManager.heroStateList;
            for (int i = 0; i < heroes.Count; i++)
            {
                HeroInfo heroInfo = heroes[i];
                if (heroInfo.isEverActived)
                {
                    dicId[heroInfo.unitId] = 1;
                }
            }
            // Taking the max with CurrentStep means the value passed is never below the current
            // step, even if the list shrinks.
            SetProcessComplete((long)Mathf.Max(Info.CurrentStep, dicId.Count));
        }
        private void OnActivateEvent(HeroInfo newInfo, bool isReset)
        {
            if (newInfo != null)
            {
                InitCurrentStep();
            }
        }
        private void InitCurrentStep()
        {
            InitStep();
        }

        public override void Destroy()
        {
            base.Destroy();
            HeroManager.OnActivateEvent -= OnActivateEvent;
        }
    }
}
