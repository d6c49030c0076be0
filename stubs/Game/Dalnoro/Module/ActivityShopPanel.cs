// Stand-in for the client's ActivityShopPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityShopPanel : BaseActivityPanel
    {
        private UILabel _timeLabel;
        private ActivityShopScrollView _scrollView;

        public List<ActivityShopDefinition> InitInfo(ActivityInfo info)
        {
            return default;
        }

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(ActivityInfo info)
        {
        }

        public void RefreshUI()
        {
        }

        public void SecondsInvoke()
        {
        }

        public void SetBarItemList()
        {
        }
    }
}
