// Stand-in for the client's LabPanelList: the list of lab tasks shown; Init makes an item (a LabItem prefab's copy) per task.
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
            foreach (LabItem item in GetComponentsInChildren<LabItem>(true))
            {
                DestroyImmediate(item.gameObject);
            }
            foreach (LabItemInfo info in list)
            {
                GameObject go = GameObject.CreatePlaceholder("LabItem");
                go.transform.SetParent(transform, false);
                go.AddComponent<LabItem>();
            }
        }

        public void ChangeListNoInit(List<LabItemInfo> list)
        {
            this.list = list;
        }
    }
}
