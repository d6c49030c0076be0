// Stand-in for the client's FightUnitMobile: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.App.Fight;

namespace Dalnoro.App.Unit
{
    public class FightUnitMobile : FightBaseMobile
    {
        private UnitAnimatorHandler _animatorHandler;
        private List<FightOrderInfo> _rendererOrderList = new List<FightOrderInfo>();
        public int cellIndex;
        public object currentState;
        public object gameObject;
        public long hp;
        public int maxHp;
        public byte skinId;
        public bool isMember;
        public void RefreshInit()
        { }
    }
}
