// Stand-in for the client's PlayerSettingPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class PlayerSettingPanel : BasePanel
    {
        private TabBar _qualityBar;
        private ToggleButton _gameSoundBtn;
        private GameObject _accountBtn;
        private ToggleButton _pushBar;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init()
        {
        }

        public void OnBackSoundClick(GameObject go)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnExchangeClick(GameObject go)
        {
        }

        public void OnGameSoundClick(GameObject go)
        {
        }

        public static void OnLogoutClick(GameObject go)
        {
        }

        public void OnPushSelect(GameObject go)
        {
        }

        public void OnQualitySelect(int index)
        {
        }

        public void OnTaskSoundClick(GameObject go)
        {
        }
    }
}
