// Stand-in for the client's UserOtherInfoPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init, OnEnable, OnDisable (src's patches replace them whole); BaseAwake (the panel's mask on screen; src
// sets what it reads after it).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class UserOtherInfoPanel : BaseAdaptiveMaskPanel
    {
        private FriendInfoFormationGroup _formationGroup;

        public void Awake()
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

        private void BaseAwake()
        {
        }
    }
}
