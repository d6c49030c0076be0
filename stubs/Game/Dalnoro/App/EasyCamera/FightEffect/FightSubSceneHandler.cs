// Stand-in for the client's FightSubSceneHandler: keeps what it is given and hands it back.
using Dalnoro.App.Scene;

namespace Dalnoro.App.EasyCamera.FightEffect
{
    public class FightSubSceneHandler
    {
        public void Show(object panelData)
        { }
        private bool _isShow;
        public FightScene fightScene;
    }
}
