// Stand-in for the client's BaseRankInfo: holds what it is given.
using Dalnoro.Hotfix;

namespace Dalnoro.App.Rank
{
    public class BaseRankInfo : BaseGameHotFixInfoExtend
    {

    }
}
