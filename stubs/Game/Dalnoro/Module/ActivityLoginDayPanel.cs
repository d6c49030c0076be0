// Stand-in for the client's ActivityLoginDayPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityLoginDayPanel : BasePanel
    {
        private ActivityLoginDayScrollView _scrollView;
        private PrefabMount _prefabMount;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(ActivityInfo info)
        {
        }
    }
}
