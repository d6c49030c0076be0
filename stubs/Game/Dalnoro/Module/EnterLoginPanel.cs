// Stand-in for the client's EnterLoginPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (drawing); OnEnable, OnDisable (Unity messages); ParseUserSelect (sign-in: the stand-ins leave the player not signed in).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class EnterLoginPanel : BasePanel
    {
        private UIToggle _userToggle;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(object obj = null)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void ParseUserSelect(string type)
        {
        }
    }
}
