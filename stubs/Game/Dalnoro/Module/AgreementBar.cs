// Stand-in for the client's AgreementBar: a UI part that keeps what it is given; drawing does nothing.
// Left empty: OnEnable, OnDisable (the client's own event hooks: src's patch reads nothing they set); OnAccountClick (src's patch replaces it whole).
using UnityEngine;

namespace Dalnoro.Module
{
    public class AgreementBar : MonoBehaviour
    {
        private GameObject _accountButton;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }

        public void OnAccountClick(GameObject go)
        {
        }
    }
}
