// Stand-in for the client's HeroCommentPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.

namespace Dalnoro.Module
{
    public class HeroCommentPanel : HeroCommentInputPanel
    {
        public override void Init(object obj = null, bool isResume = false)
        {
            base.Init(obj, isResume);
        }
    }
}
