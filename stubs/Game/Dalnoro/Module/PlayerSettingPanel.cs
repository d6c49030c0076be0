// Stand-in for the client's PlayerSettingPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// The sound clicks turn their volume in the saved settings off when it is on and on (full) when it is off.
// OnEnable wires the client's own clicks (the game, back and task sound toggles, the push toggle, the code exchange button, the
// quality tabs' change, and the logout button, "Btns/LogoutButton"; _backSoundBtn, _taskSoundBtn, _exchangeBtn and the logout
// button's path are the stand-in's own names, as src names none); OnDisable takes them off.
// Left empty: Init (setting up the view; src's patch reads only prefab parts after it); OnExchangeClick (opens the client's code exchange screen; src reads nothing after it);
// OnQualitySelect, OnPushSelect, OnLogoutClick (src's patches replace them whole).
using Dalnoro.App.Prefs;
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
        private ToggleButton _backSoundBtn;
        private ToggleButton _taskSoundBtn;
        private GameObject _exchangeBtn;

        private const string LogoutButton = "Btns/LogoutButton";

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init()
        {
        }

        // Opened as a module: it takes no argument.
        public override void Init(object obj = null, bool isResume = false)
        {
            Init();
        }

        public void OnBackSoundClick(GameObject go)
        {
            PrefsManager.musicVolume = Toggled(PrefsManager.musicVolume);
        }

        public void OnDisable()
        {
            UIEventListener.Get(_gameSoundBtn.gameObject).onClick -= OnGameSoundClick;
            UIEventListener.Get(_pushBar.gameObject).onClick -= OnPushSelect;
            UIEventListener.Get(_backSoundBtn.gameObject).onClick -= OnBackSoundClick;
            UIEventListener.Get(_taskSoundBtn.gameObject).onClick -= OnTaskSoundClick;
            UIEventListener.Get(_exchangeBtn).onClick -= OnExchangeClick;
            _qualityBar.OnSelectChanged -= OnQualitySelect;
            UIEventListener.Get(transform.Find(LogoutButton).gameObject).onClick -= OnLogoutClick;
        }

        public void OnEnable()
        {
            UIEventListener.Get(_gameSoundBtn.gameObject).onClick += OnGameSoundClick;
            UIEventListener.Get(_pushBar.gameObject).onClick += OnPushSelect;
            UIEventListener.Get(_backSoundBtn.gameObject).onClick += OnBackSoundClick;
            UIEventListener.Get(_taskSoundBtn.gameObject).onClick += OnTaskSoundClick;
            UIEventListener.Get(_exchangeBtn).onClick += OnExchangeClick;
            _qualityBar.OnSelectChanged += OnQualitySelect;
            UIEventListener.Get(transform.Find(LogoutButton).gameObject).onClick += OnLogoutClick;
        }

        public void OnExchangeClick(GameObject go)
        {
        }

        public void OnGameSoundClick(GameObject go)
        {
            PrefsManager.soundEffectVolume = Toggled(PrefsManager.soundEffectVolume);
            _gameSoundBtn.selected = PrefsManager.soundEffectVolume > 0.001f;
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
            PrefsManager.soundDialogVolume = Toggled(PrefsManager.soundDialogVolume);
        }

        private static float Toggled(float volume)
        {
            return volume > 0.001f ? 0f : 1f;
        }
    }
}
