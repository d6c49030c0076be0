// Stand-in for the client's GearMapPointDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class GearMapPointDefinition
    {
        public byte boxId;
        public int[] boxPos;
        public object param;
        public byte patrolId;
        public int patrolStep;
        public int type;
    }
}
