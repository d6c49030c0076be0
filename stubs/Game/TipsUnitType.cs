// Stand-in for the client's TipsUnitType enum: the members the hot-fix names.
public enum TipsUnitType
{
    Prop = 1,
    Activation,
}
