// Stand-in for the client's HeroCommentInfo: holds the fields the hot-fix reads.

namespace Dalnoro.App.Comment
{
    public class HeroCommentInfo
    {
    }
}
