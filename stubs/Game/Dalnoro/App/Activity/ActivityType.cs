// Stand-in for the client's ActivityType: activity type names and ids the client uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Activity
{
    public static class ActivityType
    {
        public const string pilePrize = "pilePrize";
        public const string shop = "shop";
        public const int DOCTOR_TASK = 1;

        // The panel of the first activity of that type.
        public static string GetTypePanelName(string type)
        {
            ActivityInfo info = ActivityManager.GetActivityInfoByteType(type);
            return info == null ? string.Empty : info.definition.panelName;
        }
    }
}
