/*
 * Builds the row of camp map items and passes each item's click on to its owner as a camp number.
 * Awake wraps every child of the group in a hotfix item and keeps the panels in order. Init
 * assigns one camp per item, and OnEnable and OnDisable hook and unhook the item callbacks.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.AncientWars;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class AncientWarsMapGroup : IGameHotFixItemInterface
    {
        private List<AncientWarsMapItem> _itemList = new List<AncientWarsMapItem>();

        public Action<byte> OnClickBack;

        public override void Awake()
        {
            // The child name "Gruop" must match the prefab exactly, or Find returns null and Awake
            // fails.
            var tr = transform.Find("Gruop");
            for (int i = 0; i < tr.childCount; i++)
            {
                // Children must be named Item0 to ItemN-1, one for each child counted, or Find
                // returns null for a missing name.
                var item = tr.Find("Item" + i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(AncientWarsMapItem).Name);
                _itemList.Add(item.panel as AncientWarsMapItem);
            }
        }

        public void Init()
        {
            var dict = AncientWarsDefined.GetInstance().dict;
            // The camp the manager reports as new is passed to every item, and each item compares
            // it with its own camp.
            var campNew = AncientWarsManager.GetCampNew(out var _);
            int index = 0;
            // Entries are matched to items by enumeration position: the first entry goes to Item0,
            // and so on. Entries beyond the item count are skipped, and items beyond the entry
            // count are left without Init.
            foreach (var item in dict)
            {
                if (index < _itemList.Count)
                    _itemList[index].Init(item.Key, campNew);
                index++;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].OnClickBack = null;
            }
        }

        public override void OnEnable()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                // Callbacks are set when enabled and cleared when disabled, so a disabled group
                // forwards no clicks.
                _itemList[i].OnClickBack = OnItemClickBack;
            }
        }

        private void OnItemClickBack(byte camp)
        {
            if (OnClickBack != null)
                OnClickBack(camp);
        }

        public override void Start()
        {

        }
    }

}
