// Stand-in for the client's ArenaShowAwardPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: RefreshAward (drawing of the award icons: src's patch only lays out the grid after it).
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ArenaShowAwardPanel : BasePanel
    {
        private UIGrid _grid;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void RefreshAward(Defined.ArenaPrize prize)
        {
        }
    }
}
