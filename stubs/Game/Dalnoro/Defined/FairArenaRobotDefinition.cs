// Stand-in for the client's FairArenaRobotDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class FairArenaRobotDefinition : BaseGameHotfixBsDefineExtend
    {
        public string name;
        public byte[] advanced = new byte[0];
        public uint[] heroLevel = new uint[0];
        public byte[] rank = new byte[0];
        public uint[] unitList = new uint[0];
        public uint headBorder;
        public uint headImg;
        public int level;
    }
}
