/*
 * Makes all six SpaceShipDefined loaders shown do nothing: spaceship, bag, battle cabin, exchange,
 * source cabin and adventure. Each takes the same bytes parameter and ignores it, so none of these
 * initializers fills any data from it.
 */
using Dalnoro.App.Notify;
using Dalnoro.Defined;
using Dalnoro.App.Item;
using Dalnoro.Enums;
using Dalnoro.App.User;

using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(SpaceShipDefined))]
    [AutoInitAndRelease]
    class HotSpaceShipDefined
    {
        [ReplaceFunction]
        static void InitializeSpaceShip(SpaceShipDefined def, byte[] bytes)
        {
            
        }

        [ReplaceFunction]
        static void InitializeBag(SpaceShipDefined def, byte[] bytes)
        {
            
        }

        [ReplaceFunction]
        static void InitializeBattleCabin(SpaceShipDefined def, byte[] bytes)
        {
            
        }

        [ReplaceFunction]
        static void InitializeExchange(SpaceShipDefined def, byte[] bytes)
        {
            
        }

        [ReplaceFunction]
        static void InitializeSourceCabin(SpaceShipDefined def, byte[] bytes)
        {
            
        }

        [ReplaceFunction]
        static void InitializeAdventure(SpaceShipDefined def, byte[] bytes)
        {
            
        }
    }
}
