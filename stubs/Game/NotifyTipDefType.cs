// Stand-in for the client's NotifyTipDefType enum: the members the hot-fix names.
public enum NotifyTipDefType
{
    PetIllustratedBook
}
