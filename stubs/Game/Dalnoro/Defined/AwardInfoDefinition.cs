// Stand-in for the client's AwardInfoDefinition: one award (kind, id and count).
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AwardInfoDefinition
    {
        public byte type;
        public uint id;
        public int count;

        public AwardInfoDefinition()
        {
        }

        public AwardInfoDefinition(byte type, uint id, int count)
        {
            this.type = type;
            this.id = id;
            this.count = count;
        }
    }
}
