// Stand-in for the client's DialogPlaybackDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using Qingame.Utils;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DialogPlaybackDefinition : BaseGameHotfixBsDefineExtend
    {
        public List<uint> unlockParams = new List<uint>();
        public uint id;
        public uint unlockType;
        public string storyName;
        public uint chapter;
        public uint dialogId;
        public string chapterName;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
    }
}
