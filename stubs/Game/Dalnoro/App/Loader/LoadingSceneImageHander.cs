// Stand-in for the client's LoadingSceneImageHander: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.App.Loader
{
    public class LoadingSceneImageHander : MonoBehaviour
    {
        public void LoadNext()
        {
        }
    }
}
