// Stand-in for the client's HeroPathHeroInfo: holds the fields the hot-fix reads.
// Left empty: ParseExtendHashTable (src's patch replaces it).
using Dalnoro.Hotfix;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Property;

namespace Dalnoro.App
{
    public class HeroPathHeroInfo : BaseGameHotFixInfoExtend
    {
        public void ParseExtendHashTable(Hashtable table, string commandId= null)
        { }
        public int cellIndex;
        public Dictionary<string, object> emptyHotObject = new Dictionary<string, object>();
        public long fightPower;
        public long hpMax;
        public float hpRatio;
        public long hurtHp;
        public HeroInfo info;
        public bool isDie;
        public bool isMy;
    }
}
