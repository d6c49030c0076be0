// Stand-in for the client's GeneRecomGroup: a UI part; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: RefreshUI, TryCreateIconList (drawing), OnCancelClick (click handler).
using UnityEngine;

namespace Dalnoro.Module
{
    public class GeneRecomGroup : MonoBehaviour
    {
        private HeroFilterInfo _filterInfo = new HeroFilterInfo();
        private GeneRecomScrollView _scrollView;
        private UIModelView _selectModel;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void RefreshUI()
        {
        }

        private void TryCreateIconList()
        {
        }

        private void OnCancelClick(GameObject go)
        {
        }
    }
}
