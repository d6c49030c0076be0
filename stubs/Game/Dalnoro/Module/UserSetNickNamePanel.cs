// Stand-in for the client's UserSetNickNamePanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Init shows the player's current name in the input.
// The random button's name (_randomButton) is the stand-in's own; src names none.
// Left empty: OnEnable, OnDisable (the client's own listeners; src's patches read only prefab parts after them);
// OnRandomClick (the client's own random-name request: src's patch sends that request itself after it), which the random
// button is wired to.
using Dalnoro.App.UI;
using Dalnoro.App.User;
using UnityEngine;

namespace Dalnoro.Module
{
    public class UserSetNickNamePanel : BasePanel
    {
        private UIInput _nameLabel;
        private GameObject _randomButton;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_randomButton).onClick += OnRandomClick;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _nameLabel.value = UserManager.nickname;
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
