// Stand-in for the client's MainFightSceneHandler: the main city's fight scene.
// Left empty: CreateGameObject, CreateUnit, DisableAll (a fight's units on screen).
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
