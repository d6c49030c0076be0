/*
 * PVE guide gated on the HeroPathPVE config being open and tiaozhanBL being unlocked. It counts as
 * passed once the player is past layer 1 with a current node, whatever the base reports.
 */
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.HeroPathPVE;

namespace Dalnoro.App.Guide
{
    /// <summary>
    /// 无牌英雄PVE引导
    /// </summary>
    internal class HeroPathPVEGuide : CommonFuncGuide
    {
        public HeroPathPVEGuide(uint id) : base(id)
        {
        }

        public override bool IsCanPass()
        {
            if ((HeroPathPVEManager.layer > 1) && (HeroPathPVEManager.GetCurrentNode() != null)) { return true; }
            return base.IsCanPass();
        }

        public override bool IsCheckCanStart()
        {
            if (!HeroPathPVEManager.HeroPathPVEConfigOpen()) { return false; }
            if (!LevelOpenVerify.IsOpen(FuncFixedId.tiaozhanBL)) { return false; }
            return base.IsCheckCanStart();
        }
    }
}
