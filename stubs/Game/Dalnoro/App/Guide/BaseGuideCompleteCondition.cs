// Stand-in for the client's BaseGuideCompleteCondition: holds what it is given.

namespace Dalnoro.App.Guide
{
    public class BaseGuideCompleteCondition
    {

    }
}
