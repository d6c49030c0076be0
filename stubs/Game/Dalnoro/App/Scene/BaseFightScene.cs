// Stand-in for the client's BaseFightScene: a fight scene's behaviour, which keeps the fight (SceneFightInfo) it is for.

namespace Dalnoro.App.Scene
{
    public class BaseFightScene : UnityEngine.MonoBehaviour
    {
        private object _fightInfo;

        private void Awake()
        {
            _fightInfo = SceneManager.currentInfo.extendData;
        }
    }
}
