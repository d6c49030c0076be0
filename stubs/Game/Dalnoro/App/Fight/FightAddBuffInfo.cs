// Stand-in for the client's step of a fight's log that adds a buff (its record 23; the class name is the stand-in's own):
// the added buff, and the definition the log gives it in place of its table's (FightAddBuffUid.GetOtherBuff, src's: its
// duration).
using Dalnoro;

namespace Dalnoro.App.Fight
{
    public class FightAddBuffInfo : BaseFightInfo
    {
        public FightAddBuffUid buffUid;
        public SkillBuffDefinition otherBuff;
    }
}
