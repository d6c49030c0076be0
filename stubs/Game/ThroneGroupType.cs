// Stand-in for the client's ThroneGroupType enum: the members the hot-fix names.
public enum ThroneGroupType
{
    Arena,
    QinLongYin,
    Zhangbao
}
