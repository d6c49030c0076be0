// Stand-in for the client's HeroCommentInfo: one comment on a hero.

namespace Dalnoro.App.Comment
{
    public class HeroCommentInfo
    {
        public uint id;
        public string content;
    }
}
