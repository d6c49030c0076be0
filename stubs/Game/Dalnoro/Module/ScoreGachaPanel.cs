// Stand-in for the client's ScoreGachaPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnClickScoreGacha, OnEnable, OnDisable (src's patches replace them whole).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ScoreGachaPanel : BasePanel
    {
        public void Awake()
        {
        }

        public void OnClickScoreGacha(GameObject go)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }
    }
}
