// Stand-in for the client's online-time reward bar: the activity it counts for; nothing is drawn.
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class OnlineTimeBar : MonoBehaviour
    {
        public ActivityInfo activityInfo;
        public ActivityOnlineTimeDefinition onlineDef;

        public void Init(ActivityInfo info, ActivityOnlineTimeDefinition def)
        {
            activityInfo = info;
            onlineDef = def;
        }

        public void RefreshIcon()
        {
        }
    }
}
