// Stand-in for the client's MainScenePanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class MainScenePanel : BasePanel
    {
        private List<MainSceneFuncItem> _itemList;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public static float forwardWidth = 2048f;
        public static float[] _dragScale = new float[] { 1f, 1f, 1f };
    }
}
