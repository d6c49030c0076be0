// Stand-in for the client's ActivityCarnivalIcon: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (drawing of its award icon); OnClickLock (src's patch replaces it whole); OnDisable (returns its icon: drawing).
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityCarnivalIcon : MonoBehaviour
    {
        private CommonIcon _icon;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(AwardInfoDefinition award, bool isShowLock, bool isReceived)
        {
        }

        public void OnClickLock(GameObject go)
        {
        }

        public void OnDisable()
        {
        }
    }
}
