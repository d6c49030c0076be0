// Stand-in for the client's duplicate section definition: its levels by difficulty and its looks.
// Left empty: ParseExtend (src's hook for its own columns, which src does not patch here).
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class SectionDefinition
    {
        public uint id;
        public string name;
        public byte difficulty;
        public uint openLevel;
        public uint bgPreview;
        public uint smallBg;
        public uint spaceShipOpen;
        public Dictionary<byte, List<LevelDefinition>> difficultyMap = new Dictionary<byte, List<LevelDefinition>>();

        public void ParseExtend(BS2Info info, int[] node)
        {
        }
    }
}
