/*
 * Extension methods that format a number as a percentage string by scaling it by 100 and appending
 * a percent sign.
 */
using Dalnoro.App.Property;
using Dalnoro.Defined;
namespace Dalnoro.App
{
    /// <summary>
    /// 通用函数集
    /// </summary>
    public static class HotfixStringUtil
    {

        #region Percentage Tools
        /// <summary>
        /// 转成百分比
        /// </summary>
        public static string GetPercentage(this double num)
        {
            // Input is a fraction, so 0.25 becomes "25%"; default ToString formatting is used,
            // with no fixed number of decimals.
            return (num * 100).ToString() + "%";
        }

        /// <summary>
        /// 转成百分比
        /// </summary>
        public static string GetPercentage(this float num)
        {
            return (num * 100).ToString() + "%";
        }

        /// <summary>
        /// 转成百分比
        /// </summary>
        public static string GetPercentage(this int num)
        {
            // Integer input scales the same way: 3 becomes "300%".
            return (num * 100).ToString() + "%";
        }

        /// <summary>
        /// 转成百分比
        /// </summary>
        public static string GetPercentage(this long num)
        {
            return (num * 100).ToString() + "%";
        }
        #endregion

    }
}
