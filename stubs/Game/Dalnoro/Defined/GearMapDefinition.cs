// Stand-in for the client's GearMapDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GearMapDefinition
    {
        // The point whose box sits at that row and column (boxPos: row, column).
        public GearMapPointDefinition GetBox(int row, int col)
        {
            return points.Find(p => p.boxPos != null && p.boxPos.Length > 1 && p.boxPos[0] == row && p.boxPos[1] == col);
        }
        public GearMapPointDefinition GetPoint(uint boxId)
        {
            return points.Find(p => p.boxId == boxId);
        }
        public List<GearMapPointDefinition> GetStartPoint()
        { return points; }
        public List<int> mapSize = new List<int>();
        public List<GearMapPointDefinition> points = new List<GearMapPointDefinition>();
        public Dictionary<uint, List<GearMapPointDefinition>> routeDict = new Dictionary<uint, List<GearMapPointDefinition>>();
    }
}
