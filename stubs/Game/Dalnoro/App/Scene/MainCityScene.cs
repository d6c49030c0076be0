// Stand-in for the client's main-city scene behaviour: nothing is drawn.
using UnityEngine;

namespace Dalnoro.App.Scene
{
    public class MainCityScene : MonoBehaviour
    {
        private void Awake()
        {
        }

        private void Start()
        {
        }
    }
}
