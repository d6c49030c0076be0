// Stand-in for the client's BaseRankInfo: holds what it is given.

namespace Dalnoro.App.Rank
{
    public class BaseRankInfo
    {

    }
}
