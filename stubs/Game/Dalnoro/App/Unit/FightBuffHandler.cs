// Stand-in for the client's buff holder of a fight unit: the unit's buffs by definition, each with its effects.
using System.Collections.Generic;
using Dalnoro.App.Effect;

namespace Dalnoro.App.Unit
{
    public class FightBuffHandler
    {
        public List<BuffFightEffect.BuffEffectInfo> buffInfoList = new List<BuffFightEffect.BuffEffectInfo>();

        public BuffFightEffect GetByUid(int uid)
        {
            foreach (BuffFightEffect.BuffEffectInfo info in buffInfoList)
            {
                BuffFightEffect effect = info.buffList.Find(p => p != null && p.uid == uid);
                if (effect != null)
                {
                    return effect;
                }
            }
            return null;
        }
    }
}
