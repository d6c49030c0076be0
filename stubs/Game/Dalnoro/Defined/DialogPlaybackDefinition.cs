// Stand-in for the client's DialogPlaybackDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;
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
    }
}
