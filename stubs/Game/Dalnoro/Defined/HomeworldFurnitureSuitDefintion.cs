// Stand-in for the client's HomeworldFurnitureSuitDefintion: one row of its config table, as loaded.
using Dalnoro.Hotfix;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HomeworldFurnitureSuitDefintion : BaseGameHotfixBsDefineExtend
    {
        public List<HomeworldFurnitureSuitEffectDefintion> effects = new List<HomeworldFurnitureSuitEffectDefintion>();
        public uint suitGroup;
        public string name;
        public uint id;
        public byte quality;
    }
}
