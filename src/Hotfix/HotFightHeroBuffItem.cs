/*
 * Extends the buff item's Init. After the original body runs through the hotfix handle, a buff of
 * definition type 11 shows the total buffCoef of its effects beside its name.
 */
using Dalnoro.App.Effect;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightHeroBuffItem))]
    class HotFightHeroBuffItem
    {
        static wxb.Hotfix __Hotfix_Init;

        [wxb.ReplaceFunction]
        static void Init(FightHeroBuffItem source, BuffDefinition buffDefinition, System.Collections.Generic.List<BuffFightEffect> buffList)
        {
            __Hotfix_Init.Invoke(source, buffDefinition, buffList);
            if (buffDefinition != null && buffList != null && buffDefinition.type == 11)
            {
                var nameLabel = ClassPrivateTool.GetPrivateField(source, "_nameLabel") as UILabel;
                long coefSum = 0;
                for (int i = 0; i < buffList.Count; i++)
                {
                    coefSum += buffList[i].buffCoef.Value;
                }
                if (coefSum > 0)
                {
                    // The sum is shown divided by 100 with integer division, so 250 plus 130 shows
                    // as (3). A sum of zero or less keeps the label the original Init set.
                    nameLabel.text = string.Format("{0}[65E542]({1})[-]", buffDefinition.name, coefSum / 100);
                }
            }
        }
    }
}
