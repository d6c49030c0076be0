// Stand-in for the client's class NewMysteryAppendCardDefintion: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class NewMysteryAppendCardDefintion
    {
        public uint decompose;
        public string Des;
        public uint IconId;
        public uint id;
        public string Name;
        public uint price;
        public uint rarity;
    }
}
