/*
 * Builds a challenge sub-activity by wrapping a pile-prize definition parsed from the same config
 * node. It then rewrites that inner definition's private type from its processType and reads a
 * localized title. The type property reads through to def, so it can only be read after Create has
 * set def. GetLimit reports one use per claim, and a configured limit of 0 is reported as 1.
 */
using Qingame.Utils;
using Dalnoro;

namespace Dalnoro.Defined
{
    public class ActivityChallengeDefinition : BaseChildActivityDefinition
    {
        public ActivityPilePrizeDefinition def;
        public string title;
        public int type
        {
            get
            {
                return def.processType;
            }
        }

        public override int[] GetLimit()
        {
            // A configured limit of 0 yields {1, 1}; a limit of 3 yields {3, 1}.
            _limitParams[0] = _limit == 0 ? 1 : _limit;
            _limitParams[1] = 1;
            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        /// <summary>
        /// 创建挑战活动
        /// </summary>
        public static ActivityChallengeDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityChallengeDefinition definition = new ActivityChallengeDefinition();
            definition.def = ActivityPilePrizeDefinition.Create(bS2Info, node);
            // Sets the wrapped definition's private _type by reflection through GetType.
            // processType 1 to 4 map to fixed codes, for example 3 gives 133, and any other value
            // gives 0.
            ClassPrivateTool.SetPrivateField(definition.def, "_type", GetType(definition.def.processType), null);

            string extend;
            bS2Info.TryGetValue(node, "title", out extend);
            definition.title = LangDefined.GetText(extend);

            definition.ParseExtend(bS2Info, node);

            return definition;
        }

        public static int GetType(int type)
        {
            switch (type)
            {
                case 1:
                    return 78;
                case 2:
                    return 86;
                case 3:
                    return 133;
                case 4:
                    return 10001;
            }
            return 0;
        }

        public static string GetDes(int type, long step)
        {
            return step.ToString();
        }
    }
}
