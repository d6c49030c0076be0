// Stand-in for the client's GearMapDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GearMapDefinition
    {
        public GearMapPointDefinition GetBox(int p0, int p1)
        { return default; }
        public GearMapPointDefinition GetPoint(uint p0)
        { return default; }
        public List<GearMapPointDefinition> GetStartPoint()
        { return points; }
        public List<int> mapSize = new List<int>();
        public List<GearMapPointDefinition> points = new List<GearMapPointDefinition>();
        public Dictionary<uint, List<GearMapPointDefinition>> routeDict = new Dictionary<uint, List<GearMapPointDefinition>>();
    }
}
