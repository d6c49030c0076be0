// Stand-in for the client's UI component MailItemSV: the mail list's scroll view, keeping its mails, selection and cell set-up.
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

        public void RemoveInfo(MailItemInfo info)
        {
            datasList?.Remove(info);
        }

        public void SelectIndex(int index)
        {
            selectIndex = index;
        }

        public int immediatelyNum;
        public bool isImmediately;

        public GameObject itemPrefab;

        public void ConfigScrollView(GameObject prefab, ArrangeDirection direction, float cellWidth, float cellHeight)
        {
            itemPrefab = prefab;
            this.cellWidth = cellWidth;
            this.cellHeight = cellHeight;
        }
    }
}
