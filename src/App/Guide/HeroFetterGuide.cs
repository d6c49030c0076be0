/*
 * Hero fetter guide. It may start only when the fetter feature is open, its guide award definition
 * exists and both gonghuiDating and heroFetter are unlocked by level. It counts as passed by the
 * base rule, by having received the guide award at least once, or by having any fetter info.
 */
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Award;
using Dalnoro.App.User;
using Dalnoro.Defined;

namespace Dalnoro.App.Guide
{
    /// <summary>
    /// 羁绊引导
    /// </summary>
    public class HeroFetterGuide : CommonFuncGuide
    {
        public HeroFetterGuide(uint id) : base(id)
        {
        }

        public override bool IsCanPass()
        {
            if (base.IsCanPass()) { return true; }
            // The award path needs the definition to exist, a nonzero GuidAward and a grant count
            // above zero; otherwise any entry in infos still passes.
            if (AwardDefined.GetInstance().GetAwardDefinition(HeroFetterManager.GuidAward) != null && HeroFetterManager.GuidAward != 0 && AwardManager.GetTimes(HeroFetterManager.GuidAward) > 0)
            {
                return true;
            }
            else if (HeroFetterManager.infos.Count > 0)
            {
                return true;
            }
            return false;
        }

        public override bool IsCheckCanStart()
        {
            if (!HeroFetterManager.isOpen) { return false; }
            if (AwardDefined.GetInstance().GetAwardDefinition(HeroFetterManager.GuidAward) == null)
            {
                return false;
            }
            if (!LevelOpenVerify.IsOpen(FuncFixedId.gonghuiDating)) { return false; }
            if (!LevelOpenVerify.IsOpen(FuncFixedId.heroFetter)) { return false; }
            return base.IsCheckCanStart();
        }
    }
}
