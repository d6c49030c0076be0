/*
 * Parses a fostering sub-activity that embeds a pile-prize definition read from the same node,
 * plus a unit, an award, a star rank and a localized award text. IsHaveAward delegates to that
 * inner definition and is false without one. limitTimes reads the first entry of GetLimit, which
 * reports a configured limit of 0 as 1.
 */
using UnityEngine;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityFosteringDefinition : BaseChildActivityDefinition
    {
        public ActivityPilePrizeDefinition def;

        public uint unitId;

        public uint awardId;

        public byte rank;

        public string awardDes;

        public int limitTimes
        {
            get
            {
                return GetLimit()[0];
            }
        }


        public override int[] GetLimit()
        {
            _limitParams[1] = 1;       // 点击立即领取，消耗活动
            if (_limit == 0)           // 0 表示不限次数，使用通用逻辑可以走，但为了使用通用逻辑，不限制次数时进入计算修改为 1
            {
                _limitParams[0] = 1;
            }
            else
            {
                _limitParams[0] = _limit;
            }
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            if (def == null)
            {
                return false;
            }
            return def.IsHaveAward(type, id);
        }



        public static ActivityFosteringDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityFosteringDefinition definition = new ActivityFosteringDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(definition, bS2Info, node);
            definition.def = ActivityPilePrizeDefinition.Create(bS2Info, node);

            string content = null;
            // unitId, awardId and rank fall back to 0 when missing; rank is read from the star
            // key.
            definition.unitId = bS2Info.TryGetValue(node, "unitId", out content) ? content.ToUInt32() : 0;
            definition.awardId = bS2Info.TryGetValue(node, "awardId", out content) ? content.ToUInt32() : 0;
            definition.rank = bS2Info.TryGetValue(node, "star", out content) ? content.ToByte() : (byte)0;

            // A group of 0 is replaced by subId, so group 0 with subId 7 becomes 7; a nonzero
            // group is kept.
            if (definition.def.group == 0)
            {
                definition.def.group = definition.subId;
            }
            definition.awardDes = bS2Info.TryGetValue(node, "awardDes", out content) ? LangDefined.GetText(content) : string.Empty;
            return definition;
        }
    }
}
