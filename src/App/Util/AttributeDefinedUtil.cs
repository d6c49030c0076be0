/*
 * Picks a numeric format pattern for an attribute value, using fewer decimals as the value passes
 * two thresholds on its definition.
 */
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.App.Duplicate;

namespace Dalnoro.App.Util
{
   public static class AttributeDefinedUtil
    {      
        /// <summary>
        /// Returns a pattern, not formatted text: two decimals below accuracy2, one below
        /// accuracy1, otherwise none. For example, with accuracy2 1 and accuracy1 10, a value of 5
        /// gives "{0:0.#}". Percentage attributes also get a trailing %.
        /// </summary>
        public static string ValueTOString(AttributeDefinition attrDef, double value)
        {
            if(attrDef.isPercentage)
            {
                if (value < attrDef.accuracy2) return "{0:0.##}%";
                else if(value < attrDef.accuracy1) return "{0:0.#}%";
                else return "{0:0.}%";
            }
            if (value < attrDef.accuracy2) return "{0:0.##}";
            else if (value < attrDef.accuracy1) return "{0:0.#}";
            else return "{0:0.}";
        }
    }
}
