// Stand-in for the client's config table GuildWorkShopDefined: kept to what the hot-fix uses.
// Left empty: InitializeOrder, Initialize (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuildWorkShopDefined
    {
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
