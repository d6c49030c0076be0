// Stand-in for the client's MainFightSceneHandler: keeps what it is given and hands it back.
using System.Collections.Generic;
using Dalnoro;
using UnityEngine;

namespace Dalnoro.App.Fight
{
    public class MainFightSceneHandler
    {
        public void CreateGameObject(FightUnitInfo info, uint resId, Vector2 position, bool isFight)
        { }
        public void CreateUnit(List<FightUnitInfo> unitList, List<FightPetInfo> petList, FightLogInfo logInfo)
        { }
        public void DisableAll()
        { }
        public float delayInterval;
    }
}
