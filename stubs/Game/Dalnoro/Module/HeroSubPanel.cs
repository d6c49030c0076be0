// Stand-in for the client's HeroSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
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
    }
}
