// Stand-in for the client's FightFuncGuide: a function guide built on CommonFuncGuide.
using Dalnoro.App.Guide;

namespace Dalnoro.App.Fight
{
    public class FightFuncGuide : CommonFuncGuide
    {
        public FightFuncGuide(uint id) : base(id)
        {
        }
    }
}
