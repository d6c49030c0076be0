// Stand-in for the client's AgreementBar: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.Module
{
    public class AgreementBar : MonoBehaviour
    {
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
