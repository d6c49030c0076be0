/*
 * Holds guess-game sub-activity data: selectable characters, hero ids, selection-chance counts and
 * separate win and lose award lists. It reports a fixed limit of {1, 1} and never matches an
 * award.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityCharGuessDefinition : BaseChildActivityDefinition
    {
        public uint showAwardTime;
        public string[] chars;
        public uint[] heroIds;
        public uint getSelectChance;
        public uint getExtendSelectChance;
        public ActivityItemList winAward;
        public ActivityItemList loseAward;

        public override int[] GetLimit()
        {
            _limitParams[0] = 1;
            _limitParams[1] = 1;
            return _limitParams;
        }
        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }
    }
}
