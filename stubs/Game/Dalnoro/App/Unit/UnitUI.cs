// Stand-in for the client's UnitUI: holds the fields the hot-fix reads.
// Left empty: RefreshUI, Start (drawing).
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace Dalnoro.App.Unit
{
    public class UnitUI : MonoBehaviour
    {
        public void RefreshUI()
        { }
        public void Start()
        { }
        private UIPanel _panel;
        private Renderer _render;
        private SkeletonRenderer _skeletonRenderer;
    }
}
