/*
 * Parses a delimited date string into a DateTime, and formats a duration in seconds as localized
 * day, hour and minute text.
 */
using System;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Utils
{
    public static class HotfixTimeUtil
    {
        /// <summary>
        /// Expects at least six numbers in the order year, month, day, hour, minute, second; any
        /// extra parts are ignored. Empty input or fewer than six parts returns DateTime.MinValue.
        /// </summary>
        public static DateTime ToDateTime(string dateString, char split = ',')
        {
            if(!string.IsNullOrEmpty(dateString))
            {
                var ints = dateString.ToIntArray(split);
                if(ints.Length >= 6) return new DateTime(ints[0], ints[1], ints[2], ints[3], ints[4], ints[5]);
                return DateTime.MinValue;
            }
            return DateTime.MinValue;
        }
        /// <summary>
        /// 资源找回获取时间字符串
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static string GetTimeOffestString2(long seconds)
        {
            if (seconds >= 86400)
            {
                long day = seconds / 86400;
                seconds %= 86400;
                long hour = seconds / (60 * 60);
                seconds %= (60 * 60);
                long m = seconds / 60;
                return string.Format(LangDefined.GetText("{0}天{1}小时{2}分"), day, hour, m);
            }
            else
            {
                if (seconds < 0)
                {
                    seconds = 0;
                }
                long hour = seconds / (60 * 60);
                seconds %= (60 * 60);
                long m = seconds / 60;
                return string.Format(LangDefined.GetText("{0}小时{1}分"), hour, m);
            }
        }
    }
}
