/*
 * Replaces the click and refresh handling of HelpItemGetList so that opening or closing one entry
 * shifts every later entry by that entry's addHight. The private _selectItem field records the
 * open entry and _list holds the entries in order, and both are accessed by name through
 * ClassPrivateTool.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(HelpItemGetList))]
    class HotHelpItemGetList
    {
        static wxb.Hotfix __Hotfix_OnItemBack = null;
        [ReplaceFunction]
        static void OnItemBack(HelpItemGetList helpItem, HelpItemGetItem item)
        {
            HelpItemGetItem selectItem = ClassPrivateTool.GetPrivateField(helpItem, "_selectItem") as HelpItemGetItem;
            List<HelpItemGetItem> itemList = ClassPrivateTool.GetPrivateField(helpItem, "_list") as List<HelpItemGetItem>;

            if (item != selectItem)
            {
                // Moving from one open entry to a different one is left to the existing handler.
                if (selectItem != null)
                {
                    __Hotfix_OnItemBack.Invoke(helpItem, item);
                }
                else
                {
                    // With nothing open, the clicked entry opens and later entries move down; for
                    // example, with addHight 120 each entry after dataIndex 2 drops 120 in y.
                    item.Open();
                    int addHight = item.addHight;
                    for (int i = item.dataIndex + 1; i < itemList.Count; i++)
                    {
                        itemList[i].transform.localPosition -= new Vector3(0, addHight);
                    }
                    ClassPrivateTool.SetPrivateField(helpItem, "_selectItem", item as object);
                }
            }
            else
            {
                // Clicking the open entry again clears the selection, closes it and moves later
                // entries back up by the same amount, undoing the earlier shift.
                ClassPrivateTool.SetPrivateField(helpItem, "_selectItem", null as HelpItemGetItem);

                item.Close();
                int addHight = item.addHight;
                for (int i = item.dataIndex + 1; i < itemList.Count; i++)
                {
                    itemList[i].transform.localPosition += new Vector3(0, addHight);
                }
            }
        }

        static wxb.Hotfix __Hotfix_RefreshItem = null;
        [ReplaceFunction]
        static void RefreshItem(HelpItemGetList helpItem)
        {
            HelpItemGetItem selectItem = ClassPrivateTool.GetPrivateField(helpItem, "_selectItem") as HelpItemGetItem;
            // With no open entry, the refresh does nothing.
            if (selectItem != null)
            {
                __Hotfix_RefreshItem.Invoke(helpItem);
            }
        }
    }
}
