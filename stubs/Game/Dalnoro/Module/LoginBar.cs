// Stand-in for the client's LoginBar: a UI part that keeps what it is given; drawing does nothing.
// Left empty: Init, OnEnable, OnDisable (drawing: the bar's server and account); OnEnterClick, OnCheckServerResult (sign-in: the
// stand-ins sign no one in).
using UnityEngine;

namespace Dalnoro.Module
{
    public class LoginBar : MonoBehaviour
    {
        public void Init(object obj, bool isResume)
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnterClick(GameObject go)
        {
        }

        public void OnCheckServerResult(string token)
        {
        }
    }
}
