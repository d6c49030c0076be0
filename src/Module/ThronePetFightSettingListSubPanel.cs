/*
 * Scrolling list of candidate pets for the formation panel. Init wraps each pet with the shared
 * setting into a HotfixCurrencyLoopBaseInfo and hands the batch to the
 * HotfixCurrencyLoopScrollView added in Awake. A click toggles a pet through SelectItem, which
 * lets the owner veto via OnItemSelecting, then raises OnItemSelected and redraws the row if it is
 * built. Init must run before any click, since SelectItem searches the list Init stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Object = System.Object;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class ThronePetFightSettingListSubPanel : IGameHotFixItemInterface
    {
        public Action<PetNewInfo> OnItemSelected;
        public Func<PetNewInfo, bool, bool> OnItemSelecting;
        public GameObject itemObject;

        private FormationsSettingOpenParm _setting;
        private readonly List<HotfixCurrencyLoopBaseInfo> _showList = new List<HotfixCurrencyLoopBaseInfo>();
        private HotfixCurrencyLoopScrollView _list;
        private bool _isInitList;
        private List<PetNewInfo> _dataList;

        public override void Awake()
        {
            _isInitList = false;

            // Needs a "Scroll View" child; the scroll view component is added to it here.
            _list = base.transform.Find("Scroll View").gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            _list.isImmediately = true;
            _list.immediatelyNum = 6;
            _list.ConfigScrollView(itemObject, ArrangeDirection.Down, 110, 110, 0, 1);
        }

        public override void OnEnable()
        {
            _list.OnItemSelectEvent += OnListItemClick;
        }

        public override void OnDisable()
        {
            _list.OnItemSelectEvent -= OnListItemClick;
        }

        void OnListItemClick(GameObject go, bool arg2)
        {
            // The clicked object must carry HotfixCurrencyLoopBaseItem; rows whose panel is not a
            // ThronePetFightSettingListItem are ignored, and a pet asks for the opposite of its
            // current selection.
            var item = go.GetComponent<HotfixCurrencyLoopBaseItem>().panel as ThronePetFightSettingListItem;
            if (item != null)
            {
                SelectItem(item.Info, !item.isSelect);
            }
        }


        public void SelectItem(PetNewInfo info, bool value, bool needAlert = true)
        {
            // Pets not in the list given to Init are ignored.
            var index = _dataList.IndexOf(info);
            if (index == -1)
            {
                return;
            }

            // The row is null when it is not currently built, and then only the event is raised.
            var view = _list.GetItem(index);
            if (OnItemSelecting != null)
            {
                // A false answer stops here, with no OnItemSelected and no redraw; needAlert is
                // passed through for the owner.
                if (!OnItemSelecting(info, needAlert))
                {
                    return;
                }
            }

            DispatchPetSelect(info);

            if (view != null)
            {
                var item = view.panel as ThronePetFightSettingListItem;
                if (item != null)
                {
                    item.RefreshUI();
                }
            }
        }


        private void DispatchPetSelect(PetNewInfo item)
        {
            if (OnItemSelected != null)
            {
                OnItemSelected(item);
            }
        }

        public void Init(FormationsSettingOpenParm setting, List<PetNewInfo> list)
        {
            _setting = setting;
            // The scroll view is configured again on the first Init, using the itemObject prefab
            // the owner has set by then.
            if (_isInitList == false)
            {
                _list.ConfigScrollView(itemObject, ArrangeDirection.Down, 110, 110, 0, 1);
                _isInitList = true;
            }

            // The display list is rebuilt on every Init, and all rows share the one setting
            // object, so their selected flags read the same live slot data.
            _showList.Clear();
            _dataList = list;
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, Object>();
                info.hotfixExtendedDict["info"] = item;
                info.hotfixExtendedDict["setting"] = setting;
                _showList.Add(info);
            }

            _list.Init(_showList);
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
