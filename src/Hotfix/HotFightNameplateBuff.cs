/*
 * Replaces FightNameplateBuff.Init: it stores the definition in the private _buffDef field and
 * hands display to a FightNameplateBuffExtend hosted in a HotfixItem.
 */
using Dalnoro.App.UI;
using Dalnoro.Module;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightNameplateBuff))]
    class HotFightNameplateBuff
    {
        static wxb.Hotfix __Hotfix_Init;

        [wxb.ReplaceFunction]
        static void Init(FightNameplateBuff item, BuffDefinition def, int num)
        {
            item.SetPrivateField("_buffDef", def);
            var hotfix = item.GetComponent<HotfixItem>();
            // The HotfixItem is added on the first call and reused by later calls on the same
            // item.
            if (hotfix == null)
            {
                hotfix = item.transform.AddComponent<HotfixItem>();
                hotfix.InitWithHotfixName(typeof(FightNameplateBuffExtend).Name);
            }
            (hotfix.panel as FightNameplateBuffExtend).Init(def, num);
        }
    }
}
