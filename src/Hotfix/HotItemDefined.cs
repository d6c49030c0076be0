/*
 * Replaces ItemDefined.IsCanUse. An item whose needLevel exceeds the user's level cannot be used.
 * Otherwise, items of sections 29, 30 and 44 can always be used. Everything else, including a null
 * definition, goes to the original check.
 */
using wxb;
using Dalnoro.App.User;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(Dalnoro.Defined.ItemDefined))]
    class HotItemDefined
    {
        static wxb.Hotfix __Hotfix_IsCanUse;
        [ReplaceFunction]
        public static bool IsCanUse(Dalnoro.Defined.ItemDefined source, ItemDefinition def)
        {
            if (def != null && def.needLevel > UserManager.level)
                return false;
            if(def != null)
            {
                if ((int)def.section == 29 || (int)def.section == 30 || (int)def.section == 44)
                {
                    return true;
                }
            }
            return (bool)__Hotfix_IsCanUse.Invoke(source, def);
        }
    }
}
