// Stand-in for the client's TimeResetType: which daily reset a time-reset listener is told about.
namespace Dalnoro.Enums
{
    public enum TimeResetType
    {
        Zero = 0,
    }
}
