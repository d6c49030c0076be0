// Stand-in for the client's online-time reward bar: the activity and definition it counts for; its parts are filled on Awake; nothing is drawn.
// Left empty: RefreshIcon (src's patch replaces it whole).
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class OnlineTimeBar : MonoBehaviour
    {
        public ActivityInfo activityInfo;
        private ActivityOnlineTimeDefinition _def;
        private CommonIcon _icon;

        public ActivityOnlineTimeDefinition onlineDef
        {
            get { return _def; }
        }

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(ActivityInfo info, ActivityOnlineTimeDefinition def)
        {
            activityInfo = info;
            _def = def;
        }

        public void RefreshIcon()
        {
        }
    }
}
