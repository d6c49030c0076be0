/*
 * Adapts a pet record to the one-click level-up dialog, mirroring the hero adapter. Calculate runs
 * PetUtil.CanOneClickLevelUp and caches the target, costs and two int lists when the result allows
 * a level-up. OnClickConfirm sends the pet's uid with those lists to PetNewManager. Confirm acts
 * only after a Calculate whose result was positive.
 */
using System.Collections.Generic;
using Dalnoro.App.Item;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    class PetOneClickLevelUp : IOneClickLevelUp
    {
        public uint CurLevel
        {
            get
            {
                // With no pet loaded, the dialog shows level 0.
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
                // With no plan target, the current level is shown as the target too.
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
        private App.PetNewInfo info;
        private App.PetNewInfo target;
        private bool canLevelUp;
        List<int> type;
        List<int> levelup;

        public void Calculate(object data)
        {
            canLevelUp = false;
            if (data != null && data is App.PetNewInfo)
            {
                info = data as App.PetNewInfo;
                var result = PetUtil.CanOneClickLevelUp(info);
                // A negative result leaves the cached plan untouched and canLevelUp false, so
                // confirm sends nothing.
                if (result.canLevelUp)
                {
                    canLevelUp = result.canLevelUp;
                    target = result.target;
                    Resources = result.awardInfos;
                    type = result.type;
                    levelup = result.levelUp;
                }
            }
            else
            {
                // Null or non-pet input clears both records, so both levels read 0.
                info = target = null;
            }
        }

        public bool OnClickConfirm()
        {
            bool hide = false;
            // A true return tells the panel a request was sent and it may close.
            if (canLevelUp)
            {
                hide = true;
                App.PetNewManager.ReqOneClickLevelUp(info.uid, type, levelup);
            }
            return hide;
        }
    }
}
