// Stand-in for wxb's ReplaceType attribute: marks a hot-fix class whose methods replace those of the client's class.
using System;

namespace wxb
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ReplaceTypeAttribute : Attribute
    {
        public readonly Type type;

        public ReplaceTypeAttribute(Type type)
        {
            this.type = type;
        }
    }
}
