// Stand-in for the client's LabPanelList: the list of lab tasks shown.
using System.Collections.Generic;
using Dalnoro.App.Lab;
using UnityEngine;

namespace Dalnoro.Module
{
    public class LabPanelList : MonoBehaviour
    {
        public List<LabItemInfo> list = new List<LabItemInfo>();
        public bool isInit;

        public void Init(List<LabItemInfo> list)
        {
            this.list = list;
            isInit = true;
        }

        public void ChangeListNoInit(List<LabItemInfo> list)
        {
            this.list = list;
        }
    }
}
