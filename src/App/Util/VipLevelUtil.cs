/*
 * Checks whether the current VIP level falls inside a "min,max" setting, with both bounds
 * included; an empty setting always passes.
 */
using Dalnoro.App;
using Dalnoro.App.User;

namespace Dalnoro.App.Util
{
    class VipLevelUtil
    {
        public static bool isVipOpen(string vip)
        {
            if (string.IsNullOrEmpty(vip))
            {
                return true; //策划不加判断===临时处理
            }
            // Fewer than two parts gives false. Bounds that are not numeric make Convert.ToUInt32
            // throw.
            string[] splitedStr = vip.ToStringArray(',');
            if (splitedStr.Length >= 2 && UserManager.vipLevel >= System.Convert.ToUInt32(splitedStr[0]) && UserManager.vipLevel <= System.Convert.ToUInt32(splitedStr[1]))
            {
                return true;
            }
            return false;
        }
    }
}
