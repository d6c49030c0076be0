// Stand-in for the client's bottom-right tool bar: its fight switch state and callback; nothing is drawn.
using System;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolBottomRightBar : MonoBehaviour
    {
        public bool isShowFight;
        public Action<bool> goCallBack;

        private void Awake()
        {
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        private void OnAdventureButtonClick(GameObject go)
        {
            isShowFight = !isShowFight;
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
