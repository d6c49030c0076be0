// Stand-in for the client's fight-power and monster-hp calculator: the client's formula is not here, this one is a plain weighted sum.
using System;
using System.Collections.Generic;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Qingame.Collections;

namespace Dalnoro.App.Property
{
    public static class UnitCalculateUtil
    {
        private const string HpKey = "hp";

        // Power = (hp * hpCoef + every other attribute * powCoef) * (1 + level / 100), rounded down.
        public static int GetFightPower(DoubleTable attr, uint level, float hpCoef = 1f, float powCoef = 1f)
        {
            if (attr == null)
            {
                return 0;
            }
            double sum = 0;
            foreach (KeyValuePair<string, double> item in attr.source)
            {
                sum += item.Value * (item.Key == HpKey ? hpCoef : powCoef);
            }
            double power = Math.Floor(sum * (1 + level / 100.0));
            return power >= int.MaxValue ? int.MaxValue : (power <= 0 ? 0 : (int)power);
        }

        // A unit's power is that of the fixed attributes the attribute builder makes for it.
        public static int GetFightPower(UnitParam unitParam)
        {
            return GetFightPower(unitParam, 1f, 1f);
        }

        public static int GetFightPower(UnitInfo info)
        {
            return GetFightPower(ToUnitParam(info), 1f, 1f);
        }

        // A monster's power, from the attributes of its unit at the given level.
        public static int GetFightPower(MonsterDefinition monsterDef, uint level)
        {
            if (monsterDef == null)
            {
                return 0;
            }
            UnitParam param = ToUnitParam(monsterDef);
            param.level = level;
            return GetFightPower(param, 1f, 1f);
        }

        // A team's power is the sum of its units' powers under the same coefficients.
        public static int GetListFightPower(List<UnitInfo> list, float hpCoef, float powCoef)
        {
            if (list == null)
            {
                return 0;
            }
            long sum = 0;
            for (int i = 0; i < list.Count; i++)
            {
                sum += GetFightPower(ToUnitParam(list[i]), hpCoef, powCoef);
            }
            return sum >= int.MaxValue ? int.MaxValue : (int)sum;
        }

        // A monster's hp is the "hp" attribute of its unit at its own level.
        public static double GetMonsterHp(MonsterDefinition monsterDef)
        {
            if (monsterDef == null)
            {
                return 0;
            }
            return UnitAttributeUtil.CreateFixedAttribute(ToUnitParam(monsterDef)).GetValue(HpKey);
        }

        private static int GetFightPower(UnitParam unitParam, float hpCoef, float powCoef)
        {
            if (unitParam == null)
            {
                return 0;
            }
            return GetFightPower(UnitAttributeUtil.CreateFixedAttribute(unitParam), unitParam.level, hpCoef, powCoef);
        }

        private static UnitParam ToUnitParam(UnitInfo info)
        {
            if (info == null)
            {
                return null;
            }
            UnitParam param = new UnitParam();
            param.unitId = info.unitId;
            param.level = info.level;
            param.rank = info.rank;
            HeroInfo hero = info as HeroInfo;
            if (hero != null)
            {
                param.advanced = hero.advanced;
                param.unitDef = hero.definition;
                param.equipList = hero.equipTotalList;
            }
            return param;
        }

        private static UnitParam ToUnitParam(MonsterDefinition monsterDef)
        {
            UnitParam param = new UnitParam();
            param.unitId = monsterDef.unitId;
            param.level = monsterDef.level;
            param.rank = monsterDef.rank;
            param.advanced = monsterDef.advanced;
            param.monsterDataDef = monsterDef.dataDef;
            return param;
        }
    }
}
