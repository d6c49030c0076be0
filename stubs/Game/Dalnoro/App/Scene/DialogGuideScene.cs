// Stand-in for the client's DialogGuideScene: a UI part that keeps what it is given; drawing does nothing.
// Left empty: Awake (the dialog scene's drawing; src's patch reads nothing it sets).
using UnityEngine;

namespace Dalnoro.App.Scene
{
    public class DialogGuideScene : MonoBehaviour
    {
        // A Unity message; the guide's dialog scene draws nothing here.
        private void Awake()
        {
        }
    }
}
