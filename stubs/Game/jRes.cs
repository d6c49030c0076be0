// Stand-in for the client's jRes: the key names of the server's reply tables.
public static class jRes
{
    public const string Attr = "Attr";
    public const string BagList = "BagList";
    public const string BuffList = "BuffList";
    public const string BuffRandom = "BuffRandom";
    public const string CellIndex = "CellIndex";
    public const string CurrLevelId = "CurrLevelId";
    public const string CurrMonsterList = "CurrMonsterList";
    public const string Floating = "Floating";
    public const string FloatingId = "FloatingId";
    public const string FloatingName = "FloatingName";
    public const string FloatingTimes = "FloatingTimes";
    public const string GetFirstLevel = "GetFirstLevel";
    public const string GetLevelId = "GetLevelId";
    public const string GetReward = "GetReward";
    public const string Hero = "Hero";
    public const string HeroList = "HeroList";
    public const string HistoryTopLevel = "HistoryTopLevel";
    public const string Hp = "Hp";
    public const string HpMax = "HpMax";
    public const string Id = "Id";
    public const string IsWin = "IsWin";
    public const string LevelId = "LevelId";
    public const string MirrorData = "MirrorData";
    public const string MonsterList = "MonsterList";
    public const string PetId = "PetId";
    public const string Pos = "Pos";
    public const string RandomList = "RandomList";
    public const string TopLevelId = "TopLevelId";
    public const string Type = "Type";
    public const string Uid = "Uid";
}
