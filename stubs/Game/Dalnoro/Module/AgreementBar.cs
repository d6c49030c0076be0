// Stand-in for the client's AgreementBar, a part of the login bar (LoginBar): its parts (and its buttons' grid) are filled on
// Awake; OnEnable wires its account button's click (OnAccountClick), OnDisable takes it off; drawing does nothing.
// Left empty: OnAccountClick (src's patch replaces it whole).
using UnityEngine;

namespace Dalnoro.Module
{
    public class AgreementBar : MonoBehaviour
    {
        private GameObject _accountButton;
        // The grid that lays out its buttons (src's "GridContainer").
        private UIGrid _grid;

        private void Awake()
        {
            _grid = transform.Find("GridContainer").GetComponent<UIGrid>();
            ViewParts.Fill(this);
        }

        public void OnEnable()
        {
            UIEventListener.Get(_accountButton).onClick += OnAccountClick;
        }

        public void OnDisable()
        {
            UIEventListener.Get(_accountButton).onClick -= OnAccountClick;
        }

        public void OnAccountClick(GameObject go)
        {
        }
    }
}
