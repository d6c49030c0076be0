// Stand-in for the client's UserOtherInfoPanelExtend: holds the fields the hot-fix reads.

namespace Dalnoro.App.User
{
    public class UserOtherInfoPanelExtend
    {
    }
}
