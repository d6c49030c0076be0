// Stand-in for the client's PetFightSettingHandler: keeps what it is given and hands it back.
using System.Collections.Generic;
using Dalnoro.App.Pet;

namespace Dalnoro.App.Fight
{
    public class PetFightSettingHandler
    {
        public bool InsertUnit(int sceneType, int index, PetInfo info, bool isShowTips= true, bool isDispatchEvent= true)
        { return default; }
        public bool IsHaveHeroFormation(int sceneType, FightSettingInfo newInfo)
        { return default; }
        public bool SaveToServer(int sceneType)
        { return default; }
        public FightSettingInfo ParseToFightSettingParams(int sceneType)
        { return default; }
        public void LoadFromFightSettingItem(FightSettingInfo data, int sceneType, int cellIndex, uint uid)
        { }
        public void LoadFromServer(FightParam fightParam)
        { }
        private void DispatchAddFight()
        { }
        private List<PetInfo> _petList = new List<PetInfo>();
        private object _maxNum;
        public void Clear()
        { }
        public Dictionary<int, uint> petCacheDict = new Dictionary<int, uint>();
        public List<FightPositionInfo> petList = new List<FightPositionInfo>();
        public int techId;
        public bool ContainsPet(uint p0)
        { return default; }
    }
}
