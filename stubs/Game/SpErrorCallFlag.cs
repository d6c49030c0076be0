// Stand-in for the client's request error flags: the ones the hot-fix names.
public enum SpErrorCallFlag
{
    CD = 1
}
