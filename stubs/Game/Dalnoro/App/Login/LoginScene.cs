// Stand-in for the client's LoginScene: a UI part that keeps what it is given; drawing does nothing.
using Dalnoro.App;
using UnityEngine;

namespace Dalnoro.App.Login
{
    public class LoginScene : MonoBehaviour
    {
        public void EnterLoginStart(bool isAutoLogin)
        {
        }

        public void OnChannelLoginFailure()
        {
        }

        public void OnChannelLogout()
        {
        }

        public void OnGameLoginComplete()
        {
        }

        public void EnterGame()
        {
        }

        public void ShowLoginBar()
        {
        }
    }
}
