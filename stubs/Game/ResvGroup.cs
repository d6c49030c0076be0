// Stand-in for the client's ResvGroup enum: the groups of resources downloaded on demand.
public enum ResvGroup
{
    GetActivityIconRes = 1,
    Shop = 2,
}
