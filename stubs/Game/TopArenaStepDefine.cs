// Stand-in for the client's TopArenaStepDefine enum: the members the hot-fix names.
public enum TopArenaStepDefine
{
    ContestScore,
    ChampionsLeague
}
