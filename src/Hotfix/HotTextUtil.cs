/*
 * Replaces TextUtil methods for laying out label text that contains expression tokens and for
 * formatting numbers. OnLabelAsCountenance loads a label's settings into the static NGUIText state
 * and widens its limits through UILabelSet. It then has NGUIText.WrapTextModify rewrite the text,
 * mapping each replace token to an id through GetIdByReplace. ShowCostNum shortens large counts,
 * rounding up, to a unit suffix chosen by a project-wide setting. NumToChinese spells a digit
 * string in Chinese numerals using the three static tables.
 */
using Qingame;
using Qingame.Utils;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using System;
using System.Collections.Generic;
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 2020/7/14
    /// 更新表情处理方法
    /// </summary>

    [AutoInitAndRelease]
    [ReplaceType(typeof(TextUtil))]
    class HotTextUtil
    {
        /// <summary>
        /// Empty input gives an empty string, and a null eList gives the input back unchanged.
        /// Otherwise the result is the text as rewritten by WrapTextModify, which also receives
        /// eList, the doubled interval and size, and the label's overflowWidth.
        /// </summary>
        [ReplaceFunction]
        static string OnLabelAsCountenance(UILabel uilabel, string str, List<Vector3> eList, int interval, int cSize)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            // Both spacing values are doubled before the layout call, so a caller passing interval
            // 3 and cSize 20 lays out with 6 and 40.
            interval *= 2;
            cSize *= 2;
            string Old = str;
            if (eList == null)
            {
                return str;
            }
            try
            {
                // Setting a single-space text and calling UpdateNGUIText loads this label's font
                // and size settings into the shared NGUIText statics that WrapTextModify reads.
                // UILabelSet must run after this, or its limits would be overwritten.
                uilabel.text = " ";
                uilabel.UpdateNGUIText();
                UILabelSet(uilabel);
                NGUIText.WrapTextModify(str, out str, false, false, false, eList, interval,
                    cSize, uilabel.overflowWidth, ProjectDefined.GetInstance().chatCountenance, GetIdByReplace);
            }
            catch (System.Exception e)
            {
                // Errors are only logged, together with the original text, so the caller always
                // gets a string back.
                Debugger.LogError("OnLabelAsCountenance:" + e.Message.ToString() + " " + Old);
            }

            return str;
        }

        /// <summary>
        /// 设置NGUIText真实数据
        /// </summary>
        private static void UILabelSet(UILabel uilabel)
        {
            // In ResizeFreely mode, both the width and the height limits take overflowWidth when
            // it is positive. Otherwise they take 1000000, so in practice the text is not limited.
            if (uilabel.overflowMethod == UILabel.Overflow.ResizeFreely)
            {
                if (uilabel.overflowWidth > 0)
                {
                    NGUIText.rectWidth = uilabel.overflowWidth;
                    NGUIText.regionWidth = uilabel.overflowWidth;
                }
                else
                {
                    NGUIText.rectWidth = 1000000;
                    NGUIText.regionWidth = 1000000;
                }
                if (uilabel.overflowWidth > 0)
                {
                    NGUIText.rectHeight = uilabel.overflowWidth;
                    NGUIText.regionHeight = uilabel.overflowWidth;
                }
                else
                {
                    NGUIText.rectHeight = 1000000;
                    NGUIText.regionHeight = 1000000;
                }
            }
            else
            {
                // Only ResizeHeight can match in this branch, and it lifts only the height limit.
                // Other overflow modes keep the sizes that UpdateNGUIText set.
                if (uilabel.overflowMethod == UILabel.Overflow.ResizeFreely || uilabel.overflowMethod == UILabel.Overflow.ResizeHeight)
                {
                    NGUIText.rectHeight = 1000000;
                    NGUIText.regionHeight = 1000000;
                }
            }
        }

        /// <summary>
        /// Passed to WrapTextModify as a callback that resolves a replace token to its uint id
        /// through CountenanceDefined.
        /// </summary>
        static uint GetIdByReplace(string str)
        {
            return CountenanceDefined.GetInstance().GetIdByReplace(str);
        }

        /// <summary>
        /// 展示消耗量
        /// <para>当千制表时:小于100000原样显示,小于100000000以K显示,
        /// 否则以M显示(向上取整)</para>
        /// <para>当不千制表时:小于1000000原样显示,小于10000000000以万显示,
        /// 否则以亿显示(向上取整)</para>
        /// </summary>
        public static string ShowCostNum(long count)
        {
            // Negative counts give an empty string, not a number.
            if (count < 0)
            {
                return string.Empty;
            }
            if (FuncSpecialDefined.GetInstance().isThousandNum)
            {
                if (count < 100000)
                {
                    return count.ToString();
                }

                //100000~100 000 000转化为K
                else if (count < 100000000)
                {
                    // Example: 123456 becomes 123.456, which rounds up to 124 and gives "124K".
                    // Any fraction always rounds up, so 100001 shows as "101K".
                    float value = count / 1000f;
                    value = (float)Math.Ceiling(value); //一位小数没有意义 全部进1
                    return string.Format("{0}K", value.ToString());
                }
                //大于100 000 000转化为M
                else
                {
                    float value = count / 1000000f;
                    value = (float)Math.Ceiling(value);
                    return string.Format("{0}M", value.ToString());
                }
            }
            else
            {
                // Without the thousand setting, counts below one million show as they are. Larger
                // counts are divided by ten thousand or by one hundred million, rounded up, and
                // formatted through LangDefined.GetText, so the suffix follows the current
                // language text.
                if (count < 1000000)
                {
                    return count.ToString();
                }
                else if (count < 10000000000)
                {
                    float value = count / 10000f;
                    value = (float)Math.Ceiling(value);
                    return string.Format(LangDefined.GetText("{0}万"), value.ToString());
                }
                else
                {
                    float value = count / 100000000f;
                    value = (float)Math.Ceiling(value);
                    return string.Format(LangDefined.GetText("{0}亿"), value.ToString());
                }
            }
        }

        /// <summary>
        /// Digit names indexed by digit value, place names indexed by position within a four-digit
        /// group, and group units indexed by group number from the right.
        /// </summary>
        static string[] P_array_num = new string[] { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
        static string[] P_array_digit = new string[] { "", "十", "百", "千" };
        static string[] P_array_units = new string[] { "", "万", "亿", "万亿" };

        /// <summary>
        /// The string is split into groups of four digits from the right, and the shortest group
        /// comes first. Each digit gets its name plus its place name, and each group ends with its
        /// unit. Input must be digits only, or Convert.ToInt32 throws. The units table covers up to
        /// four groups, which is 16 digits. An empty string gives an empty result.
        /// </summary>
        public static string NumToChinese(string x)
        {
            string result = "";
            int start = 0;
            // Example: "10000" has 5 digits, so m is 1 and j is 2. The first pass reads "1" and
            // adds one plus the ten-thousand unit. The second pass reads "0000", adds nothing, and
            // also skips its unit because the group is zero.
            int m = x.Length % 4;
            int j = 0;
            if (m > 0)
                j = x.Length / 4 + 1;
            else
                j = x.Length / 4;

            for (int k = j; k > 0; k--)
            {
                int max = 4;
                if (k == j && m != 0)
                {
                    max = m;
                }
                string s = x.Substring(start, max);
                int l = s.Length;
                for (int i = 0; i < l; i++)
                {
                    int n = Convert.ToInt32(s.Substring(i, 1));
                    if (n == 0)
                    {
                        // A zero is written only when a non-zero digit follows it in the same
                        // group and the result does not already end in a zero. So "105" gives
                        // one-hundred, zero, five, with a single zero.
                        if (i < l - 1 && Convert.ToInt32(s.Substring(i + 1, 1)) > 0 && !result.EndsWith(P_array_num[n]))
                        {
                            result += P_array_num[n];
                        }
                    }
                    else
                    {
                        // A 1 in the tens place drops its digit name when it starts the result or
                        // follows a zero. Example: "12" gives ten-two, not one-ten-two. In either
                        // case the place name is still appended.
                        if (!((n == 1 && (result.EndsWith(P_array_num[0]) | result.Length == 0) && i == l - 2)))
                        {
                            result += P_array_num[n];
                        }
                        result += P_array_digit[l - i - 1];
                    }
                }
                start += max;
                // The leading group always gets its unit. Later groups get a unit only when their
                // value is non-zero, so an all-zero middle group adds nothing.
                if (k < j)
                {
                    if (Convert.ToInt32(s) != 0)
                    {
                        result += P_array_units[k - 1];
                    }
                }
                else
                {
                    result += P_array_units[k - 1];
                }

            }

            return result;
        }

    }
}
