// Stand-in for the client's HotfixPanel attribute: names the module a hot-fix panel class is opened for, and its prefab.
using System;

namespace Dalnoro.Hotfix
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class HotfixPanelAttribute : Attribute
    {
        public string ModuleName;
        public string HotfixPath;
    }
}
