// Stand-in for the client's bottom-right tool bar: its fight switch state and callback (ToolBar's OnSwitchBack); its buttons are
// filled on Awake; OnEnable wires the adventure and back buttons' clicks, OnDisable takes them off; nothing is drawn.
// Left empty: RefreshButton (showing the main or fight side's buttons).
using System;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolBottomRightBar : MonoBehaviour
    {
        public bool isShowFight;
        public Action<bool> goCallBack;

        private GameObject _adventureButton;
        private GameObject _backButton;
        private GameObject _guildButton;
        private GameObject _heroButton;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        private void OnEnable()
        {
            UIEventListener.Get(_adventureButton).onClick += OnAdventureButtonClick;
            UIEventListener.Get(_backButton).onClick += OnBackButtonClick;
        }

        private void OnDisable()
        {
            UIEventListener.Get(_adventureButton).onClick -= OnAdventureButtonClick;
            UIEventListener.Get(_backButton).onClick -= OnBackButtonClick;
        }

        private void OnAdventureButtonClick(GameObject go)
        {
            isShowFight = !isShowFight;
            goCallBack?.Invoke(isShowFight);
        }

        // Back from the fight side to the main side.
        private void OnBackButtonClick(GameObject go)
        {
            isShowFight = false;
            RefreshButton(isShowFight);
            goCallBack?.Invoke(isShowFight);
        }

        private void RefreshButton(bool isShow)
        {
        }

        public void Init(object data, bool isShowFight)
        {
            this.isShowFight = isShowFight;
            RefreshButton(isShowFight);
        }
    }
}
