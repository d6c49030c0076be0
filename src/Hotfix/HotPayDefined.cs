/*
 * Formats pay prices and discounts for display.
 */
using wxb;
using Dalnoro.App.Misc;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(PayDefined))]
    [AutoInitAndRelease]
    internal class HotPayDefined
    {
        public static string GetPriceByNum(int num, bool useSymbolPrefix = true)
        {
            // Prices are held in hundredths, so num 648 gives 6.48.
            return (num / 100.0f).ToString();
        }

        public static string GetPayDiscountDes(float discount)
        {
            if(LangManager.systemLang == "en")
            {
                // English shows the share taken off, so discount 0.5 gives "50% off". Other
                // languages pass discount times 10 to the localized key.
                return string.Format("{0}% off", (int)((1 - discount) * 100));
            }

            return string.Format(LangDefined.GetText("{0}折"), discount * 10);
        }

        public static string GetPayConvertShowWithDiscount(string countryId, PayDefinition payDef, float discount)
        {
            if (payDef == null)
                return string.Empty;

            var awardDef = AwardDefined.GetInstance().GetAwardDefinition(payDef.awardId);
            if (awardDef != null)
            {
                // The first award cost is scaled up by the discount: a cost of 600 at discount 0.5
                // gives 600 / 0.5 / 100 = 12, shown after the GetPayDes prefix.
                return HotFuncSpecialDefined.GetPayDes() + " " + Mathf.Round(awardDef.cost[0].count / discount / 100.0f);
            }

            return string.Empty;
        }
    }
}
