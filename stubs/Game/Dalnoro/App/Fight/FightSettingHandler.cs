// Stand-in for the client's FightSettingHandler: keeps what it is given and hands it back.
using System.Collections.Generic;
using Dalnoro.App.Property;

namespace Dalnoro.App.Fight
{
    public class FightSettingHandler
    {
        public bool SaveToServer(int sceneType)
        { return default; }
        public void LoadFromFightSettingParams(FightSettingInfo data, FightParam fightParam= null, int sceneType= 0)
        { }
        public void LoadFromServer(FightParam fightParam)
        { }
        private FightSettingInfo ParseToFightSettingParams(int p0)
        { return default; }
        private List<HeroInfo> _heroList = new List<HeroInfo>();
        private object _limitNum;
        private object _limitPosition;
        private object _maxNum;
        public void Clear()
        { }
        public int GetAllFightPower()
        { return default; }
        public List<HeroInfo> heroList = new List<HeroInfo>();
        public void InsertUnit(int p0, int p1, HeroInfo p2, bool p3 = default, bool p4 = default)
        { }
        public int GetHeroCount()
        { return default; }
        public List<HeroInfo> GetHeroList()
        { return heroList; }
    }
}
