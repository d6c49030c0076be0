// Stand-in for the client's DuplicateDropPreviewBasePanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: AddActivityDropList (the activities' extra drops are the client's activity drop data, which no stand-in holds: the list stays as given).
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DuplicateDropPreviewBasePanel : BasePanel
    {
        private void AddActivityDropList(List<DropDefinition> arg0)
        {
        }

        public class DropItemComparer : IEqualityComparer<DropDefinition>
        {
            public bool Equals(DropDefinition x, DropDefinition y)
            {
                if (x == null || y == null)
                {
                    return x == y;
                }
                return x.id == y.id;
            }

            public int GetHashCode(DropDefinition obj)
            {
                return obj == null ? 0 : obj.id.GetHashCode();
            }
        }
    }
}
