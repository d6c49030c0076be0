// Stand-in for the client's TextUtil: number and link text for labels.
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Utils
{
    public static class TextUtil
    {
        // Large counts are shortened: 10000 and up in "K", 100000000 and up in "M".
        private static string Short(long num)
        {
            if (num >= 100000000)
            {
                return (num / 1000000) + "M";
            }
            if (num >= 100000)
            {
                return (num / 1000) + "K";
            }
            return num.ToString();
        }

        public static string ShowCostNum(this long num)
        {
            return Short(num);
        }

        public static string ShowCostNum(this int num)
        {
            return Short(num);
        }

        public static string ShowGetNum(long num)
        {
            return Short(num);
        }

        public static string GetLinkStr(long have, long need, bool color)
        {
            string text = Short(have) + "/" + Short(need);
            return color && have < need ? "[ff0000]" + text + "[-]" : text;
        }

        public static string OnLabelAsCountenance(UILabel uilabel, string str, List<Vector3> eList, int interval, int cSize)
        {
            return str;
        }
    }
}
