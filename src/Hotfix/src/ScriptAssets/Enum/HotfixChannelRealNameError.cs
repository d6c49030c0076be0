/*
 * One error key as a string constant whose value equals its name.
 */
using System;

namespace Hotfix.src.ScriptAssets.Enum
{
    public static class HotfixChannelRealNameError
    {
        public const string RealNameNoFunc = "RealNameNoFunc";
    }
}
