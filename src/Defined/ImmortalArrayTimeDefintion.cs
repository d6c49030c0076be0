/*
 * Reads one schedule row: an id and four calendar dates for the preview, sign-up, fight-start and
 * fight-end phases, each taken from an integer list in its config field.
 */
using Qingame.Utils;
using System;

namespace Dalnoro.Defined
{
    public class ImmortalArrayTimeDefintion
    {
        public uint id;
        public DateTime previewStartTime;//预览开始时间
        public DateTime signUpStartTime;//报名开始时间
        public DateTime FightStartTime;//战斗开始时间
        public DateTime FightEndTime;//战斗结束时间

        public static ImmortalArrayTimeDefintion Create(BS2Info bS2Info, int[] node)
        {
            ImmortalArrayTimeDefintion definition = new ImmortalArrayTimeDefintion();
            bS2Info.TryGetValue(node, "previewStartTime", out string aux);
            // Only the first three integers are used, as year, month and day, giving midnight of
            // that date. Extra values are ignored, a list shorter than three leaves the field at
            // default(DateTime), and out-of-range parts make the DateTime constructor throw.
            int[] time = aux.ToIntArray();
            if (time.Length >= 3)
            {
                definition.previewStartTime = new DateTime(time[0], time[1], time[2]);
            }

            bS2Info.TryGetValue(node, "id", out aux);
            definition.id = aux.ToUInt32();

            bS2Info.TryGetValue(node, "signUpStartTime", out aux);
            time = aux.ToIntArray();
            if (time.Length >= 3)
            {
                definition.signUpStartTime = new DateTime(time[0], time[1], time[2]);
            }

            bS2Info.TryGetValue(node, "fightStartTime", out aux);
            time = aux.ToIntArray();
            if (time.Length >= 3)
            {
                definition.FightStartTime = new DateTime(time[0], time[1], time[2]);
            }

            bS2Info.TryGetValue(node, "fightEndTime", out aux);
            time = aux.ToIntArray();
            if (time.Length >= 3)
            {
                definition.FightEndTime = new DateTime(time[0], time[1], time[2]);
            }
            return definition;
        }
    }
}
