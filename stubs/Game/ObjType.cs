// Stand-in for the client's ObjType enum: the members the hot-fix names.
public enum ObjType
{
    Equip,
    Item
}
