// Stand-in for the client's FightSubSceneHandler: keeps what it is given and hands it back.
using Dalnoro.App.Scene;

namespace Dalnoro.App.EasyCamera.FightEffect
{
    public class FightSubSceneHandler
    {
        // The fight sub-scene shows (its drawing is the scene's own).
        public void Show(object panelData)
        {
            if (fightScene != null)
            {
                fightScene.gameObject.SetActive(true);
            }
            _isShow = true;
        }
        private bool _isShow;
        public FightScene fightScene;
    }
}
