// Stand-in for wxb's hotMgr: routes a client method to a replacement chosen at run time.
using System;
using System.Reflection;

namespace wxb
{
    public static class hotMgr
    {
        // The routing ReplaceFunc hands on to: HotfixLoader sets it when it loads a hot-fix.
        internal static Func<Type, string, MethodInfo, bool> replace;

        public static bool ReplaceFunc(Type type, string name, MethodInfo replacement)
        {
            return replace != null && replace(type, name, replacement);
        }
    }
}
