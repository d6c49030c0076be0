/*
 * Makes SpaceShipDuplicateDefined's Initialize, InitializeMap and InitializeMonster empty methods,
 * so each ignores the bytes it receives.
 */
using Dalnoro.Defined;
using Dalnoro.App.Item;
using Dalnoro.Enums;

using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(SpaceShipDuplicateDefined))]
    [AutoInitAndRelease]
    class HotSpaceShipDuplicateDefined
    {
        [ReplaceFunction]
        static void Initialize(SpaceShipDuplicateDefined def, byte[] bytes)
        {

        }

        [ReplaceFunction]
        static void InitializeMap(SpaceShipDuplicateDefined def, byte[] bytes)
        {
            
        }

        [ReplaceFunction]
        static void InitializeMonster(SpaceShipDuplicateDefined def, byte[] bytes)
        {
            
        }
    }
}
