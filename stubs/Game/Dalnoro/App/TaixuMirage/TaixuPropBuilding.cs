// Stand-in for the client's mirage prop log of one building: the props it produced.
using System.Collections.Generic;
using Dalnoro.App.UI;

namespace Dalnoro.App.TaixuMirage
{
    public class TaixuPropBuilding
    {
        public uint type;
        public List<PropInfo> propInfos = new List<PropInfo>();
    }
}
