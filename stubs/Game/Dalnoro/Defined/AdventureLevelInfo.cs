// Stand-in for the client's AdventureLevelInfo: holds the fields the hot-fix reads.
// Left empty: ParseExtend (a patch of src replaces it).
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
