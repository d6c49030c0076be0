// Stand-in for the client's LoadingSceneImageHander: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.App.Loader
{
    public class LoadingSceneImageHander : MonoBehaviour
    {
        // The loading image shown, by its number.
        private uint _imgIndex;

        public void LoadNext()
        {
            _imgIndex++;
        }
    }
}
