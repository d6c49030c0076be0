// Stand-in for the client's UI component HelpItemGetItem: kept to what the hot-fix uses.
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
