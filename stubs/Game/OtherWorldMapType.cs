// Stand-in for the client's OtherWorldMapType enum: the members the hot-fix names.
public enum OtherWorldMapType
{
    Start,
    Boss,
    Pagoda,
    Difficulty,
    Evil,
    Potential
}
