// Stand-in for the client's main-city scene behaviour: nothing is drawn.
// Left empty: Awake, Start (the main city's drawing, camera and lights; src's patches read nothing they set).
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
