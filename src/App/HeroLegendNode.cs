/*
 * Plain data for one hero legend stage: dungeon id, pass flag, heroes used, enemy hp by position,
 * and the help hero's hp.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.Defined;
namespace Dalnoro.App
{
    public class HeroLegendNode
    {
        public uint dupId;
        public bool isPass;
        public List<uint> fightHeros = new List<uint>();
        public List<HeroLegendEnenmyInfo> heroPathPVEEnenmyInfo;
        public uint helpHeroHp = 0;

    }
    public class HeroLegendEnenmyInfo
    {
        public uint pos;
        public uint id;
        public long hp;
        public long hpMax;
    }
}
