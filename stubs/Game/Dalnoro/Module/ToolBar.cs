// Stand-in for the client's main tool bar, the module "ToolBar": whether it shows the fight side; its parts (the corner bars) are filled on Awake; nothing is drawn.
// Left empty: Init (setting up the corner bars on screen; src's patch reads only prefab parts after it).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolBar : BasePanel
    {
        public bool isShowFight;
        private ToolBottomLeftBar _bottomLeftBar;
        private ToolTopRightBar _topRightBar;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnSwitchBack(bool isShowFight)
        {
            this.isShowFight = isShowFight;
        }
    }
}
