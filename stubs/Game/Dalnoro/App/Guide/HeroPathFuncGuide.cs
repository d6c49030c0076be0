// Stand-in for the client's HeroPathFuncGuide: a function guide built on CommonFuncGuide.

namespace Dalnoro.App.Guide
{
    public class HeroPathFuncGuide : CommonFuncGuide
    {
        public HeroPathFuncGuide(uint id) : base(id)
        {
        }
    }
}
