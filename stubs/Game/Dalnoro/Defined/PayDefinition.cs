// Stand-in for the client's PayDefinition: one paid offer (the award it gives and its price in hundredths).
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class PayDefinition
    {
        public uint id;
        public uint awardId;
        public uint groupId;
        public int price;
        public string payId;
        public string iconName;
    }
}
