// Stand-in for the client's main-city scene behaviour: made when the client enters the main city (SceneManager.GotoMain); on its
// Start it opens the main city's screens, MainScenePanel and ToolBar (on its fight side while MainCityManager.isAdventure
// holds), then shows the queued popups (PopupManager.AutoShowNotify); nothing is drawn.
// Left empty: Awake (the main city's drawing, camera and lights; src's patch reads nothing it sets).
using Dalnoro.App.MainCity;
using Dalnoro.App.Popup;
using Dalnoro.App.UI;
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
            UIManager.ShowModule("MainScenePanel");
            UIManager.ShowModule("ToolBar", MainCityManager.isAdventure);
            PopupManager.AutoShowNotify();
        }
    }
}
