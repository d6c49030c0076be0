// Stand-in for the client's AdventureLevelInfo: holds the fields the hot-fix reads.
using Qingame.Sproto;

namespace Dalnoro.Defined
{
    public class AdventureLevelInfo
    {
        public void ParseExtend(SpObject obj, string commandId= null)
        { }
        public byte levelId;
        public byte sectionId;
    }
}
