// Stand-in for the client's FightSettingHandler: the heroes set for a fight, by cell; saved as the fight way's formation.
using System.Collections.Generic;
using Dalnoro.App.Property;

namespace Dalnoro.App.Fight
{
    public class FightSettingHandler
    {
        // The heroes set are saved as the formation of the scene type (FormationHandler sends it).
        public bool SaveToServer(int sceneType)
        {
            FightManager.formationHandler.SaveFormation(ParseToFightSettingParams(sceneType));
            return true;
        }
        public void LoadFromFightSettingParams(FightSettingInfo data, FightParam fightParam= null, int sceneType= 0)
        {
            if (data == null)
            {
                return;
            }
            foreach (FightPositionInfo pos in data.list)
            {
                HeroInfo hero = HeroManager.GetInfoByUid(pos.uid);
                if (hero != null && (fightParam == null || fightParam.OnHeroCanFight == null || fightParam.OnHeroCanFight(hero, false)))
                {
                    InsertUnit(sceneType != 0 ? sceneType : data.fightWayType, pos.cellIndex, hero, false, false);
                }
            }
        }
        // The saved formation of the fight's way type, within the fight's limits.
        public void LoadFromServer(FightParam fightParam)
        {
            Clear();
            _limitNum = fightParam.limitNum;
            _limitPosition = fightParam.limitPosition;
            _maxNum = fightParam.maxNum;
            LoadFromFightSettingParams(FightManager.formationHandler.GetFormation(fightParam.fightWayType), fightParam, fightParam.fightWayType);
        }
        private FightSettingInfo ParseToFightSettingParams(int sceneType)
        {
            FightSettingInfo info = new FightSettingInfo { fightWayType = sceneType };
            foreach (HeroInfo hero in _heroList)
            {
                info.list.Add(new FightPositionInfo { uid = hero.uid, cellIndex = hero.cellIndex, unitId = hero.unitId, userId = hero.userId });
            }
            return info;
        }
        private List<HeroInfo> _heroList = new List<HeroInfo>();
        private object _limitNum;
        private object _limitPosition;
        private object _maxNum;
        public void Clear()
        {
            _heroList.Clear();
            _limitNum = null;
            _limitPosition = null;
            _maxNum = null;
        }
        public int GetAllFightPower()
        {
            int power = 0;
            _heroList.ForEach(p => power += p.fightPower);
            return power;
        }
        public List<HeroInfo> heroList
        {
            get { return _heroList; }
        }
        // The hero takes the cell; a hero already there, or this hero elsewhere, leaves it.
        public void InsertUnit(int sceneType, int cellIndex, HeroInfo info, bool isShowTips = true, bool isDispatchEvent = true)
        {
            _heroList.RemoveAll(p => p == info || p.cellIndex == cellIndex);
            info.cellIndex = cellIndex;
            _heroList.Add(info);
        }
        public int GetHeroCount()
        {
            return _heroList.Count;
        }
        public List<HeroInfo> GetHeroList()
        { return heroList; }
    }
}
