/*
 * Bundles one award with the pairing definition and activity it belongs to, so a RewardPairItem
 * can draw it and decide whether it is claimable.
 */
using Dalnoro.App.Activity;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    class HeorPairInfo
    {
        public ActivityHeroMarryDefintion def;
        public ActivityInfo activityInfo;
        public AwardInfoDefinition awardInfoDef;

        public HeorPairInfo(ActivityHeroMarryDefintion marryDef,ActivityInfo aInfo,AwardInfoDefinition awardIDef)
        {
            def = marryDef;
            activityInfo = aInfo;
            awardInfoDef = awardIDef;
        }
    }
}
