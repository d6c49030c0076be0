// Stand-in for the client's UI component HelpItemGetItem: kept to what the hot-fix uses.
// Left empty: Open, Close (drawing: the entry's unfolded part).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HelpItemGetItem : MonoBehaviour
    {
        public int addHight;
        public int dataIndex;

        public void Close()
        {
        }

        public void Open()
        {
        }
    }
}
