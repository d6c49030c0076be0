/*
 * Icon type codes as byte constants; the values skip 11, so no name here maps to it.
 */
using System;

namespace Dalnoro.Enum
{
    public static class HotfixUIIconType
    {
        public const byte Skin = 8;
        public const byte Furnitrue = 9;
        public const byte Fetter = 10;
        public const byte Faeries = 12;
        public const byte PetSkin = 13;
    }
}
