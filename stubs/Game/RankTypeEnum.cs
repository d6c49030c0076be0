// Stand-in for the client's RankTypeEnum constants: the ones the hot-fix names.
public static class RankTypeEnum
{
    public const uint RankTypeDemons = 0;
    public const uint RankTypeMonsters = 1;
    public const uint RankTypeGhosts = 2;
    public const uint RankTypeStrangeHeads = 3;
    public const uint RankTypeGod = 4;
    public const uint RankTypeMeditation = 5;
    public const uint RankTypeFightPower = 6;
    public const uint RankTypeWushuLeague = 7;
    public const uint RankTypeWushuTrial = 8;
    public const uint RankTypeWushuChamption = 9;
    public const uint RankTypeVoidSmt = 10;
    public const uint RankTypeSichuan = 11;
    public const uint RankTypeProtectNewFirstRank = 12;
    public const uint RankTypeProtectNewSecondRank = 13;
    public const uint RankTypeVoidSmtNew = 14;
    public const uint RankTypePartTimeJob = 15;
    public const uint RankTypeAtk = 16;
    public const uint RankTypeSch = 17;
}
