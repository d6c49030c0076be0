// Stand-in for the client's UI component MailItemSV: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App.Mail
{
    public class MailItemSV : MonoBehaviour
    {
        public float cellHeight;
        public float cellWidth;
        public List<MailItemInfo> datasList;
        public int selectIndex = -1;

        public void Init(List<MailItemInfo> list, int selectIndex = -1, bool keepPosition = false)
        {
            datasList = list ?? new List<MailItemInfo>();
            this.selectIndex = selectIndex;
        }
        public UIScrollView scrollView;

        private readonly List<KeyValuePair<MailItemInfo, GameObject>> _items = new List<KeyValuePair<MailItemInfo, GameObject>>();

        public Action<GameObject, bool> OnItemSelectEvent;

        // The cell showing the mail, once one was made for it.
        public GameObject GetItem(MailItemInfo info)
        {
            KeyValuePair<MailItemInfo, GameObject> pair = _items.Find(p => p.Key == info);
            return pair.Value;
        }

        public void RemoveInfo(object p1)
        {
        }

        public void SelectIndex(int p1)
        {
        }

        public int immediatelyNum;
        public bool isImmediately;

        public void ConfigScrollView(GameObject p1, ArrangeDirection p2, float p3, float p4)
        {
        }
    }
}
