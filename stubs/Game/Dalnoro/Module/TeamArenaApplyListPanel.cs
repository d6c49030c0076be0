// Stand-in for the client's TeamArenaApplyListPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Its delete-all button refuses every applicant (DelAll).
// The button's name (_delAllBtn) is the stand-in's own; src names none.
// Left empty: DelAll (src's patch replaces it whole).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TeamArenaApplyListPanel : BasePanel
    {
        private GameObject _delAllBtn;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_delAllBtn).onClick += DelAll;
        }

        public void DelAll(UnityEngine.GameObject go)
        {
        }
    }
}
