// Stand-in for the client's PayDefined: the paid-offer config table (which award each offer gives, at what price). Its config
// file name appears nowhere in src: Table is the stand-in's own.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class PayDefined
    {
        private static readonly PayDefined _instance = new PayDefined();

        public const string Table = "pay";

        public List<PayDefinition> payList = new List<PayDefinition>();

        public static PayDefined GetInstance()
        {
            return _instance;
        }

        public List<PayDefinition> GetAllPayList()
        {
            return payList;
        }

        public PayDefinition GetPayDefinitionByAwardId(uint awardId)
        {
            return payList.Find(p => p.awardId == awardId);
        }

        public uint GetGroupIdByAwardId(uint awardId)
        {
            PayDefinition def = GetPayDefinitionByAwardId(awardId);
            return def == null ? 0 : def.groupId;
        }

        // Prices are kept in hundredths: 1299 shows as 12.99.
        public string GetPriceDesByNum(int num, bool useSymbolPrefix = true)
        {
            return (num / 100.0f).ToString();
        }

        public string GetPayConvertShow(string countryId, PayDefinition def)
        {
            return def == null ? string.Empty : GetPriceDesByNum(def.price);
        }

        public string GetPayCue(string countryId, PayDefinition def, string format = null)
        {
            string price = GetPayConvertShow(countryId, def);
            return string.IsNullOrEmpty(format) ? price : string.Format(format, price);
        }
    }
}
