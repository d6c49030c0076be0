// Stand-in for the client's PetFightSettingHandler: the pets set for a fight, by cell.
// Left empty: LoadFromFightSettingItem (src's patch replaces it whole; it looks the pet up in src's PetNewManager).
using System;
using System.Collections.Generic;
using Dalnoro.App.Pet;

namespace Dalnoro.App.Fight
{
    public class PetFightSettingHandler
    {
        public bool InsertUnit(int sceneType, int index, PetInfo info, bool isShowTips= true, bool isDispatchEvent= true)
        {
            if (info == null)
            {
                return false;
            }
            _petList.RemoveAll(p => p.uid == info.uid);
            info.cellIndex = index;
            _petList.Add(info);
            if (isDispatchEvent)
            {
                DispatchAddFight(index, info);
            }
            return true;
        }
        public bool IsHaveHeroFormation(int sceneType, FightSettingInfo newInfo)
        {
            return newInfo != null && newInfo.list.Count > 0;
        }
        // The heroes and pets set are saved as the formation of the scene type (FormationHandler sends it), when it
        // holds a hero.
        public bool SaveToServer(int sceneType)
        {
            FightSettingInfo newInfo = ParseToFightSettingParams(sceneType);
            if (!IsHaveHeroFormation(sceneType, newInfo))
            {
                return false;
            }
            FightManager.formationHandler.SaveFormation(newInfo);
            return true;
        }
        public FightSettingInfo ParseToFightSettingParams(int sceneType)
        {
            FightSettingInfo data = new FightSettingInfo { fightWayType = sceneType, techId = techId };
            foreach (Property.HeroInfo hero in FightManager.fightSetting.heroList)
            {
                data.list.Add(new FightPositionInfo { uid = hero.uid, cellIndex = hero.cellIndex, unitId = hero.unitId, userId = hero.userId });
            }
            foreach (PetInfo pet in _petList)
            {
                data.petList.Add(new FightPositionInfo { uid = pet.uid, cellIndex = pet.cellIndex, unitId = pet.petId });
            }
            return data;
        }
        public void LoadFromFightSettingItem(FightSettingInfo data, int sceneType, int cellIndex, uint uid)
        { }
        // The pets of the fight way type's saved formation.
        public void LoadFromServer(FightParam fightParam)
        {
            Clear();
            _maxNum = fightParam.maxNum;
            FightSettingInfo data = FightManager.formationHandler.GetFormation(fightParam.fightWayType);
            if (data != null)
            {
                data.petList.ForEach(p => LoadFromFightSettingItem(data, fightParam.fightWayType, p.cellIndex, p.uid));
            }
        }
        public event Action<int, PetInfo> OnAddFight;
        private void DispatchAddFight(int index, PetInfo info)
        {
            OnAddFight?.Invoke(index, info);
        }
        private List<PetInfo> _petList = new List<PetInfo>();
        private object _maxNum;
        public void Clear()
        {
            _petList.Clear();
            _maxNum = null;
        }
        public Dictionary<int, uint> petCacheDict = new Dictionary<int, uint>();
        public List<FightPositionInfo> petList = new List<FightPositionInfo>();
        public int techId;
        public bool ContainsPet(uint uid)
        {
            return _petList.Exists(p => p.uid == uid);
        }
    }
}
