/*
 * Adapts a hero record to the one-click level-up dialog. Calculate asks
 * HotfixHeroUtil.CanOneClickLevelUp for a plan and caches its target, cost list and two int lists.
 * OnClickConfirm then sends those cached lists with the hero's uid to HotfixHeroManager. Calculate
 * has to run first, because confirming only acts on what the last positive Calculate stored.
 */
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Item;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    class HeroOneClickLevelUp : IOneClickLevelUp
    {
        public uint CurLevel
        {
            get
            {
                // With no hero loaded, the dialog shows level 0.
                if (info == null)
                {
                    return 0;
                }
                return info.level;
            }
            
        }

        public uint TargetLevel
        {
            get
            {
                // With no plan target, the target level equals the current one; a level 7 hero
                // with no target shows 7 for both.
                if (target == null)
                {
                    return CurLevel;
                }                    
                return target.level;
            }
        }

        public List<AwardInfoDefinition> Resources
        {
            get;
            private set;
        }
        private HeroInfo info;
        private HeroInfo target;
        private bool canLevelUp;
        List<int> type;
        List<int> levelup;

        public void Calculate(object data)
        {
            canLevelUp = false;
            if (data != null && data is HeroInfo)
            {
                info = data as HeroInfo;
                var levelUpResult = HotfixHeroUtil.CanOneClickLevelUp(info);
                // Only a positive result overwrites the cached plan, and canLevelUp stays false
                // otherwise, which makes OnClickConfirm do nothing.
                if (levelUpResult.canLevelUp)
                {
                    canLevelUp = levelUpResult.canLevelUp;
                    target = levelUpResult.target;
                    Resources = levelUpResult.awardInfos;
                    type = levelUpResult.type;
                    levelup = levelUpResult.levelUp;
                }
            }
            else 
            {
                // Null or non-hero input clears both records, so CurLevel and TargetLevel both
                // read 0.
                info = target = null;
            }
        }
        
        /// <summary>
        /// Returns true only when a request was sent; the panel uses this to decide whether to
        /// close itself.
        /// </summary>
        public bool OnClickConfirm()
        {
            bool hide = false;
            if (canLevelUp)
            {
                hide = true;
                App.HotfixHeroManager.ReqOneClickLevelUp(info.uid, type,levelup);
            }
            return hide;
        }
    }
}
