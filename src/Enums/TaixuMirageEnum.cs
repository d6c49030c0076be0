namespace Dalnoro.Enums
{
    /// <summary>
    /// Building types run 1–10 with no gaps, stored as bytes.
    /// </summary>
    public static class TaixuMirageBuildingType
    {
        /// <summary>
        /// 太虚幻境
        /// </summary>
        public const byte Taixu = 1;
        /// <summary>
        /// 商店
        /// </summary>
        public const byte Store = 2;
        /// <summary>
        /// 建城
        /// </summary>
        public const byte BuildCity = 3;
        /// <summary>
        /// 铸魂
        /// </summary>
        public const byte Soul = 4;
        /// <summary>
        /// 炼金
        /// </summary>
        public const byte CreateMoney = 5;
        /// <summary>
        /// 洗练
        /// </summary>
        public const byte CreateDiamond = 6;
        /// <summary>
        /// 饲育
        /// </summary>
        public const byte PetFeed = 7;
        /// <summary>
        /// 炼化
        /// </summary>
        public const byte Alchemy = 8;
        /// <summary>
        /// 开采
        /// </summary>
        public const byte Mine = 9;
        /// <summary>
        /// 迎战
        /// </summary>
        public const byte Fight = 10;
    }

    /// <summary>
    /// Values 1 and 3 equal the Taixu and BuildCity building values. Values 2 and 4 are unnamed.
    /// </summary>
    public static class TaixuMirageEffectType
    {
        public const byte Taixu = 1;
        public const byte BuildCity = 3;
        public const byte OtherResource = 5;
    }
}
