/*
 * Holds pay-type bit values (8, 16, 32) exposed to Lua, a lazily built list of the two app types,
 * and a mapping from pay type to SDK code.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

namespace Dalnoro.Enums
{
	[LuaCallCSharp]
    public class HotfixPayType
    {
		public static int Pay = (1 << 3);
		public static int AliPay_App = (1 << 4);
		public static int WeixinPay_App = (1 << 5);

        private static List<int> _list;
        /// <summary>
        /// The list is built on the first call, and the same instance is returned after that, so
        /// any change a caller makes to it persists.
        /// </summary>
        public static List<int> GetList()
        {
            if (_list == null)
            {
                _list = new List<int>();
                _list.Add(AliPay_App);
                _list.Add(WeixinPay_App);
            }
            return _list;
        }

        /// <summary>
        /// AliPay_App maps to 1, WeixinPay_App maps to 2, and anything else, including Pay (8),
        /// maps to 0.
        /// </summary>
        public static int GetSdkType(int type)
        {
            if (type == AliPay_App)
            {
                return 1;
            }
            else if (type == WeixinPay_App)
            {
                return 2;
            }
            return 0;
        }
    }
}
