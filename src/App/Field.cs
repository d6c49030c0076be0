/*
 * Holds one string constant per protocol field, each value equal to the constant's name. A table
 * can then be read with Field.Hp rather than a typed literal. The hero and pet entries that
 * ImmortalArrayManager builds use the same strings (CellIndex, UnitId, Id, Uid, HeroList, PetList)
 * as literals.
 */
namespace Dalnoro.App
{
    /// <summary>
    /// Field names of the mystery-path protocol tables: each constant is the field's own name,
    /// as the sibling managers write them ("Buff", "MyHpList", "Uid", ...).
    /// </summary>
    public static class Field
    {
        public const string BanHeroList = "BanHeroList";
        public const string Buff = "Buff";
        public const string CardList = "CardList";
        public const string Cards = "Cards";
        public const string CellIndex = "CellIndex";
        public const string EnemyList = "EnemyList";
        public const string FightHero = "FightHero";
        public const string GetId = "GetId";
        public const string HeroList = "HeroList";
        public const string HistoryGet = "HistoryGet";
        public const string HistoryId = "HistoryId";
        public const string Hp = "Hp";
        public const string HpMax = "HpMax";
        public const string Id = "Id";
        public const string IsBan = "IsBan";
        public const string IsBanHero = "IsBanHero";
        public const string IsGot = "IsGot";
        public const string IsSelf = "IsSelf";
        public const string Level = "Level";
        public const string LevelId = "LevelId";
        public const string MyHpList = "MyHpList";
        public const string PetList = "PetList";
        public const string Point = "Point";
        public const string Pos = "Pos";
        public const string Rank = "Rank";
        public const string SelfCardList = "SelfCardList";
        public const string Uid = "Uid";
        public const string UnitId = "UnitId";
        public const string Win = "Win";
    }
}
