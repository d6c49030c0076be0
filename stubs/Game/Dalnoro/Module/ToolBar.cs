// Stand-in for the client's main tool bar, the module "ToolBar", shown in the main city on its main side or, opened with true, on
// its fight side; its parts (the corner bars and the chat bar) are filled on Awake, and Init sets up the top-left and chat bars
// and shows the side. The bottom-right bar (src's "BOTTOM_RIGHT") switches the side through OnSwitchBack, which keeps the
// main city's adventure view (MainCityManager.isAdventure) on the side shown. The fight side's bar, ToolFightBar (src's
// "Centre/Fight"), shows only on the fight side and is set up each time it shows. Nothing is drawn.
// The top-left and chat bars' names (_topLeftBar, _chatBar) are the stand-in's own; src names neither.
using Dalnoro.App.MainCity;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolBar : BasePanel
    {
        public bool isShowFight;
        private ToolBottomLeftBar _bottomLeftBar;
        private ToolTopRightBar _topRightBar;
        private ToolTopLeftBar _topLeftBar;
        private ToolChatBar _chatBar;

        private void Awake()
        {
            ViewParts.Fill(this);
            transform.Find("BOTTOM_RIGHT").GetComponent<ToolBottomRightBar>().goCallBack = OnSwitchBack;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            isShowFight = obj is bool && (bool)obj;
            _topLeftBar.Init(obj);
            _chatBar.Init();
            ShowSide();
        }

        public void OnSwitchBack(bool isShowFight)
        {
            this.isShowFight = isShowFight;
            MainCityManager.isAdventure = isShowFight;
            ShowSide();
        }

        private void ShowSide()
        {
            GameObject fight = transform.Find("Centre/Fight").gameObject;
            fight.SetActive(isShowFight);
            if (isShowFight)
            {
                fight.GetComponent<ToolFightBar>().Init();
            }
        }
    }
}
