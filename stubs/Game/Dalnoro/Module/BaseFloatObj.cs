// Stand-in for the client's BaseFloatObj: a floating text bubble; drawing does nothing.
using UnityEngine;

namespace Dalnoro.Module
{
    public class BaseFloatObj : MonoBehaviour
    {
        public bool isShowing;

        public void ShowText()
        {
            isShowing = true;
        }

        public void Hide()
        {
            isShowing = false;
        }
    }
}
