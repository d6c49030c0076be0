// Stand-in for the client's HeroSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnSaveSuccess (the saved formation's feedback on screen).
using Dalnoro.App.Fight;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroSubPanel : MonoBehaviour
    {
        private TweenPosition _heroTween;
        private FightParam _fightParam;
        private bool _isPetFightSettingPanelOpen;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        private void OnEnable()
        {
            FightManager.formationHandler.OnFormationSave += OnSaveSuccess;
        }

        private void OnDisable()
        {
            FightManager.formationHandler.OnFormationSave -= OnSaveSuccess;
        }

        public void Init(FightParam fightParam)
        {
            _fightParam = fightParam;
        }

        private void OnSaveSuccess(FightSettingInfo info)
        {
        }
    }
}
