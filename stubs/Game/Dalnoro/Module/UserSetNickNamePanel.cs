// Stand-in for the client's UserSetNickNamePanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class UserSetNickNamePanel : BasePanel
    {
        private UIInput _nameLabel;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnRandomClick(UnityEngine.GameObject go)
        {
        }
    }
}
