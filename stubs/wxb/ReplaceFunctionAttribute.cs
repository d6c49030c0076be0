// Stand-in for wxb's ReplaceFunction attribute: marks a method that replaces the client's method of the same name.
// Left empty: ReplaceFunctionAttribute (the attribute with no field name).
using System;

namespace wxb
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public class ReplaceFunctionAttribute : Attribute
    {
        // The static wxb.Hotfix field that receives the original; null means "__Hotfix_" + the method's name.
        public readonly string fieldName;

        public ReplaceFunctionAttribute()
        {
        }

        public ReplaceFunctionAttribute(string fieldName)
        {
            this.fieldName = fieldName;
        }
    }
}
