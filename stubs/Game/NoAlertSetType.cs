// Stand-in for the client's NoAlertSetType enum: the members the hot-fix names.
public enum NoAlertSetType
{
    TaiXuMine
}
