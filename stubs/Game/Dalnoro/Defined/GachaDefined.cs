// Stand-in for the client's config table GachaDefined: kept to what the hot-fix uses.
// The config file names of the gacha table and its drop table appear nowhere in src: Table and DropTable are the stand-in's own. The client reads it with its
// other tables (GlobalLogic.ReadTables). Left empty: InitialzieDrop (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GachaDefined
    {
        private static readonly GachaDefined _instance = new GachaDefined();

        public const string Table = "gacha";
        public const string DropTable = "gachaDrop";

        public static GachaDefined GetInstance()
        {
            return _instance;
        }

        public virtual void InitialzieDrop(byte[] bytes)
        {
        }

        public GachaDefinition GetGachaDefinition(byte type)
        {
            return list.Find(p => p.gachaType == type);
        }

        public List<GachaDefinition> list = new List<GachaDefinition>();

        private List<GachaDropDefinition> _gachaDropList = new List<GachaDropDefinition>();

        public GachaDropDefinition GetGachaDropDefinition(uint id)
        {
            return _gachaDropList.Find(p => p.id == id);
        }
    }
}
