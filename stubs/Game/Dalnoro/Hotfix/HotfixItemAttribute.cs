// Stand-in for the client's HotfixItem attribute: lists the panel types a hot-fix item class belongs to.
using System;

namespace Dalnoro.Hotfix
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class HotfixItemAttribute : Attribute
    {
        public Type[] OwnerTypeList;
    }
}
