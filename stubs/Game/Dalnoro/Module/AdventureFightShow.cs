// Stand-in for the client's AdventureFightShow: the player's lineup shown in the adventure scene; it keeps the units it is given.
// Left empty: AddPreload (preloading), OnDisable (Unity message), OnModuleHide, OnModuleShow (src's patches replace them), SetPos (units on screen).
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class AdventureFightShow : MonoBehaviour
    {
        // The hero of uid joins the lineup at the cell index.
        public void AddMyUnit(int index, uint uid)
        {
            FightUnitInfo unit = new FightUnitInfo();
            unit.cellIndex = (byte)index;
            unit.heroInfo = HeroManager.GetInfoByUid(uid);
            fightUnitList.Add(unit);
        }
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
        // The show's fight scene handler (src's ToolFightBar patch sets its delay as screens hide and show).
        private MainFightSceneHandler fightSceneHandler = new MainFightSceneHandler();
        public List<FightUnitInfo> fightUnitList = new List<FightUnitInfo>();
    }
}
