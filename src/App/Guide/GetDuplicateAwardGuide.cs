/*
 * Guide that starts only when the current cleared level's section is no later than
 * duplicate_main_minSection and the first boss extra award not yet collected is on a level already
 * reached.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.App.Award;
using Dalnoro.Enums;

namespace Dalnoro.App.Guide
{
    public class GetDuplicateAwardGuide : CommonFuncGuide
    {
        public GetDuplicateAwardGuide(uint id) : base(id)
        {
        }

        public override bool IsCheckCanStart()
        {
            LevelDefinition curDef = HotAdventureHandler.GetPassCurDef();
            if (curDef != null && curDef.sectionId <= DuplicateSubDefined.duplicate_main_minSection)
            {
                DuplicateBossExAwardSubInfo info = HotAdventureHandler.bossExAward.GetFirstNotGet();
                if (info != null)
                {
                    // Reached means an earlier section, or the same section with an id not above
                    // the current one; for example, with the current level at section 2, id 205,
                    // an award at section 2, id 203 qualifies and one at id 207 does not.
                    if (info.def.sectionId < curDef.sectionId || (info.def.sectionId == curDef.sectionId && info.def.id <= curDef.id))
                    {
                        return base.IsCheckCanStart();
                    }
                }
            }

            return false;
        }

    }
}
