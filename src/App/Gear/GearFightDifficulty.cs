/*
 * Builds a difficulty fight node (type 17) from a sproto object; a missing "b" leaves difficulty
 * at 0, and conversion errors are not caught here.
 */
using Qingame.Sproto;

namespace Dalnoro.App.Gear
{
    public class GearFightDifficulty : GearFightBase
    {
        public uint difficulty;

        public override byte type { get { return 17; } }

        public static GearFightDifficulty CreateFromProto(SpObject data)
        {
            GearFightDifficulty node = new GearFightDifficulty();
            if (data["b"] != null)
            {
                node.difficulty = data["b"].AsUint();
            }    

            
            return node;
        }
    }
}
