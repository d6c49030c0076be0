// Stand-in for the client's BaseFightEffect: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Replay (effects; src's patch calls it and reads nothing it sets).
using UnityEngine;

namespace Dalnoro.App.Effect
{
    public class BaseFightEffect : MonoBehaviour
    {
        public void Replay()
        {
        }
    }
}
