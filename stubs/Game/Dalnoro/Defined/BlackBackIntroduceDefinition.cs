// Stand-in for the client's BlackBackIntroduceDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class BlackBackIntroduceDefinition : BaseGameHotfixBsDefineExtend
    {
        public List<IntroduceSequenceDefinition> sequenceList = new List<IntroduceSequenceDefinition>();
    }
}
