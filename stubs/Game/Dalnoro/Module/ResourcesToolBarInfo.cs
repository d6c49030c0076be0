// Stand-in for the client's ResourcesToolBarInfo: what a resource bar widget shows, and where.
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ResourcesToolBarInfo
    {
        public List<ResourcesBarItemInfo> infoList;
        public GameObject parent;
    }
}
