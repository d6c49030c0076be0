// Stand-in for the client's HeroSelectSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (src's patch replaces it whole); RefreshItem (drawing: the hero's item in the list).
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroSelectSubPanel : MonoBehaviour
    {
        private HeroChooseList _heroListPanel;
        private HeroFilterSubPanel _filterContainer;
        private HeroSelectPassInfo _info;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(HeroSelectPassInfo info)
        {
        }

        public void RefreshItem(HeroInfo info)
        {
        }
    }
}
