// Stand-in for the client's FightUnitMobile: holds the fields the hot-fix reads.
// Left empty: RefreshInit, Hit (a fight's units on screen).
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Spine.Unity;

namespace Dalnoro.App.Unit
{
    public class FightUnitMobile : FightBaseMobile
    {
        private UnitAnimatorHandler _animatorHandler;
        private FightNameplate _nameplate;
        private List<FightOrderInfo> _rendererOrderList = new List<FightOrderInfo>();
        public int cellIndex;
        public FightUnitState currentState;
        public long hp;
        public int maxHp;
        public byte skinId;
        public bool isMember;
        public void RefreshInit()
        { }
        public SkeletonAnimation animator;
        public FightBuffHandler buffHandler = new FightBuffHandler();
        public void Hit(bool p0, object p1)
        { }
    }
}
