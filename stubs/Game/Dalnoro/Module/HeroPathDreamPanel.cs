// Stand-in for the client's HeroPathDreamPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnItemClick (src's patch replaces it whole); OnEnable, OnDisable (drawing: the client's view of the dream levels).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroPathDreamPanel : BasePanel
    {
        private HeroPathDreamRankPanel _rankPanel;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnItemClick(UnityEngine.GameObject go)
        {
        }
    }
}
