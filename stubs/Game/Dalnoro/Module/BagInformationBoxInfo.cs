// Stand-in for the client's class BagInformationBoxInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.Module
{
    public class BagInformationBoxInfo
    {
        public BagInformationBoxInfo()
        {
        }

        public BagInformationBoxInfo(byte type, uint id, long count)
        {
            this.type = type;
            this.id = id;
            this.count = count;
        }

        public long count;
        public string des;
        public uint id;
        public byte type;
    }
}
