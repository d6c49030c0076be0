/*
 * Turns a config node into an event entry with id, description, weight and a list of skill
 * definitions looked up by id.
 */
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class TopArenaEventDefinition
    {
        public uint id;
        public string des;
        public List<SkillDefinition> skill;
        public uint weight;
        public static TopArenaEventDefinition Create(BS2Info bS2Info, int[] node)
        {
            TopArenaEventDefinition definition = new TopArenaEventDefinition();
            definition.id = (uint)(bS2Info.TryGetValue(node, "id", out string value) ? value.ToUInt32() : 0);
            definition.des = bS2Info.TryGetValue(node, "des", out value) ? value : string.Empty;
            definition.weight = (uint)(bS2Info.TryGetValue(node, "weight", out value) ? value.ToUInt32() : 0);
            // skill stays null when the field is absent or yields no ids, so callers must check it
            // before use.
            if (bS2Info.TryGetValue(node, "skill", out value))
            {
                uint[] skillIds = value.ToUintArray();
                if (skillIds != null && skillIds.Length > 0)
                {
                    definition.skill = new List<SkillDefinition>();
                    for (int i = 0; i < skillIds.Length; ++i)
                    {
                        // Each id is resolved through the SkillDefined singleton and whatever it
                        // returns is added, keeping the config order.
                        SkillDefinition skillData = SkillDefined.GetInstance().GetSkillDefinition(skillIds[i], 0);
                        definition.skill.Add(skillData);
                    }
                }
            }
            return definition;
        }
    }
}
