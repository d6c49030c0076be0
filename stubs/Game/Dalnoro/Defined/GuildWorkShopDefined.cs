// Stand-in for the client's config table GuildWorkShopDefined: kept to what the hot-fix uses.
// Its config file names (Table "guildWorkShop", OrderTable "guildWorkShopOrder") appear nowhere in src: the stand-in's own. The client reads them at its start (GlobalLogic.ReadTables).
// Left empty: InitializeOrder, Initialize (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuildWorkShopDefined
    {
        public const string Table = "guildWorkShop";
        public const string OrderTable = "guildWorkShopOrder";

        private static readonly GuildWorkShopDefined _instance = new GuildWorkShopDefined();

        public static GuildWorkShopDefined GetInstance()
        {
            return _instance;
        }

        public virtual void Initialize(byte[] bytes)
        {
        }

        public virtual void InitializeOrder(byte[] bytes)
        {
        }
    }
}
