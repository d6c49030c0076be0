/*
 * Flags the hero legend mode while the player can still fight in it. HeroLegendManager's init,
 * fight-end, revive and next-day events each call DispatchNotify, and GetCount delegates to
 * GetCurGount, which returns 0 or 1.
 */
using Qingame;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    public class HeroLegendNotifyHandler : BaseNotifyHandle
    {
        public HeroLegendNotifyHandler(int type) : base(type, 0)
        {
        }

        public override void Reset()
        {
            base.Reset();
        }
        public override void Init()
        {
            base.Init();
            HeroLegendManager.OnInit += OnInitInfoBack;
            HeroLegendManager.OnFightEnd += OnFightEndBack;
            HeroLegendManager.OnReqRevive += OnReqRevive;
            HeroLegendManager.NextDay += NextDayCallback;
        }
        public override void Destroy()
        {
            base.Destroy();
            HeroLegendManager.OnInit -= OnInitInfoBack;
            HeroLegendManager.OnFightEnd -= OnFightEndBack;
            HeroLegendManager.OnReqRevive -= OnReqRevive;
            HeroLegendManager.NextDay -= NextDayCallback;
        }
        public override int GetCount()
        {
            return GetCurGount();
        }

        /// <summary>
        /// The checks run in order and the first failure returns 0: current data must exist, the
        /// feature must be open, curDiffcut must not exceed the definition's difficulty, and fight
        /// time must remain. When otherData.isCover is false the method returns 1 at once;
        /// otherwise some node must be fightable and have usable heroes.
        /// </summary>
        private static int GetCurGount()
        {
            if (HeroLegendManager.GetCurData() == null)
            {
                return 0;
            }
            if (!LevelOpenVerify.IsOpen(FuncFixedId.HeroLegend, false))
            {
                return 0;
            }

            var data = HeroLegendManager.GetCurData();
            var diffcultDef = data.diffcultDef;
            // Example: with a definition difficulty of 3, a curDiffcut of 4 returns 0, while a
            // curDiffcut of 3 continues to the next check.
            if (diffcultDef.difficulty < data.curDiffcut)
            {
                return 0;
            }
            if (data.GetFightTime() <= 0)
            {
                return 0;
            }
            if (!data.otherData.isCover)
            {
                return 1;
            }
            for (int i = 0; i < diffcultDef.nodes.Count; i++)
            {
                var item = diffcultDef.nodes[i];
                if (HeroLegendManager.CanFightLevel(item, false))
                {
                    var heros = HeroLegendManager.GetAllCanFightHero(item);
                    // More than one candidate hero is enough. With exactly one, a non-zero uid
                    // counts directly, while a zero uid falls back to GetAddHeroIsLive for this
                    // node and data.
                    if (heros.Count > 1)
                    {
                        return 1;
                    }
                    else if (heros.Count == 1)
                    {
                        if (heros[0].uid != 0)
                        {
                            return 1;
                        }
                        else
                        {
                            if (HeroLegendManager.GetAddHeroIsLive(item, data))
                            {
                                return 1;
                            }
                        }
                    }
                }
            }
            return 0;
        }

        private void OnReqRevive()
        {
            DispatchNotify();
        }
        private void NextDayCallback()
        {
            DispatchNotify();
        }
        private void OnInitInfoBack()
        {
            DispatchNotify();
        }
        private void OnFightEndBack(bool obj)
        {
            DispatchNotify();
        }
    }
}
