/*
 * Formats pay amounts and reads the currency prefix from the special-function config's
 * passHotData.
 */
using Qingame;
using Dalnoro.App.FriendTeam;

using Dalnoro.Enums;
using Dalnoro.Util;
using XLua;
using wxb;
namespace Dalnoro.Hotfix
{
    //模块特殊数据配表
    public class HotFuncSpecialDefined
    {
        //Payrmb
        public static string TransferPayNumToRealMoney(uint payNum, byte showType = 0)
        {
            // showType 0 gives "6元", 1 gives "¥6", and any other value gives just "6".
            if(showType == 0)
            {
                return payNum.ToString() + "元";
            }
            else if(showType == 1)
            {
                return "¥" + payNum.ToString();
            }
            else
            {
                return payNum.ToString();
            }
        }

        public static string GetPayDes()
        {
            var defined = Dalnoro.Defined.FuncSpecialDefined.GetInstance();
            string payDes = string.Empty;
            if (defined.passHotData.ContainsKey("payDes"))
            {
                payDes = defined.passHotData["payDes"];
            }
            // A missing key and an empty value both fall back to "¥".
            if (string.IsNullOrEmpty(payDes))
            {
                payDes = "¥";
            }
            return payDes;
        }

    }
}
