// Stand-in for the client's AdventureFightShow: holds the fields the hot-fix reads.
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Fight;

namespace Dalnoro.Module
{
    public class AdventureFightShow : MonoBehaviour
    {
        public void AddMyUnit(int index, uint uid)
        { }
        public void AddPreload()
        { }
        public void OnDisable()
        { }
        public void OnModuleHide(string name, bool arg2)
        { }
        public void OnModuleShow(string name, bool arg2)
        { }
        public void SetPos()
        { }
        private MainFightSceneHandler fightSceneHandler;
        public List<FightUnitInfo> fightUnitList = new List<FightUnitInfo>();
    }
}
