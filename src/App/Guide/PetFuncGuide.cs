/*
 * Pet guide. It starts only when the pet fight setting list is empty and an arena defence has been
 * set. It is passed once the first pet in PetNewManager.petList is above level 1, with the base
 * rule as fallback.
 */
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.App.Fight;

namespace Dalnoro.App.Guide
{
    public class PetFuncGuide : CommonFuncGuide
    {
        public PetFuncGuide(uint id) : base(id)
        {
        }

        public override bool IsCanPass()
        {
            // Any exception while reading the pet list is swallowed, so the result falls through
            // to the base check.
            try
            {
                if (PetNewManager.petList.Count > 0)
                {
                    if (PetNewManager.petList[0] != null)
                    {
                        if (PetNewManager.petList[0].level > 1)
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }
            return base.IsCanPass();
        }

        public override bool IsCheckCanStart()
        {
            if (FightManager.petFightSettingHandler.petList.Count != 0)
            {
                return false;
            }

            if (!Arena.ArenaManager.arenaHandler.HasSetDefence()) { return false; }

            return base.IsCheckCanStart();
        }
    }
}
