/*
 * Replaces both GuildWorkShopDefined loaders, Initialize and InitializeOrder, with empty bodies,
 * so the bytes given to either are ignored.
 */
using wxb;
using Dalnoro.Defined;
using Dalnoro.Util;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(GuildWorkShopDefined))]
    [AutoInitAndRelease]
    internal class HotGuildWorkShopDefined
    {
        [ReplaceFunction]
        static void Initialize(GuildWorkShopDefined def, byte[] bytes)
        {

        }

        [ReplaceFunction]
        static void InitializeOrder(GuildWorkShopDefined def, byte[] bytes)
        {
           
        }
    }
}
