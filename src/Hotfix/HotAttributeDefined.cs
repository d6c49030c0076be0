/*
 * Formats an attribute value with two decimals, one decimal or none, chosen by comparing it
 * against the definition's accuracy2 and accuracy1 thresholds.
 */
using Qingame.Collections;
using Qingame.Utils;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(AttributeDefined))]
    class HotAttributeDefined
    {
        //去掉部分toString规则
        [ReplaceFunction]
        static string ValueTOString(AttributeDefinition attrDef, double value)
        {
            // Up to two decimals, with trailing zeros dropped: 0.125 becomes 0.1251 and prints
            // 0.13.
            if (value < attrDef.accuracy2)
            {
                return (value + 0.0001).ToString("0.##");
            }
            else if (value < attrDef.accuracy1)
            {
                // 12.96 becomes 12.961 and prints 13.
                return (value + 0.001).ToString("0.#");
            }
            else
            {
                // The cast truncates after a small nudge: 2.995 becomes 3.005 and prints 3, while
                // 2.98 prints 2.
                return ((long)(value + 0.01)).ToString();
            }
        }
    }
}
