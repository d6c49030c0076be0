// Stand-in for the client's HeroSelectPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnEnable, OnDisable (the client's listeners of its own view; src's patch adds its own and reads nothing they set).
// _selectButton is the stand-in's own name (src names none).
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroSelectPanel : BasePanel
    {
        private TabBar _tabBar;
        private HeroSelectPassData _data;
        private List<Dalnoro.Module.HeroSelectItemData> _selectList;
        private GameObject _selectButton;

        // The prefab's parts; the select button confirms.
        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_selectButton).onClick += OnselectClick;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            base.Init(obj, isResume);
            _data = obj as HeroSelectPassData;
            _selectList.Clear();
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        // Confirms: the opener's callback gets its data and the chosen heroes, and the panel closes.
        private void OnselectClick(GameObject go)
        {
            _data.callBackList?.Invoke(_data.data, _selectList);
            OnClose();
        }

        // A tap adds the item's hero to the selection, or takes it out when it is in already.
        public void SelectItem(HeroSelectItem item)
        {
            AddSelect(item, GetSecectNum(), !_selectList.Contains(item.Info as HeroSelectItemData));
        }

        private void AddSelect(HeroSelectItem item, long selectNum, bool isAdd)
        {
            HeroSelectItemData data = item.Info as HeroSelectItemData;
            if (!isAdd)
            {
                _selectList.Remove(data);
            }
            else if (selectNum < _data.selectNum)
            {
                _selectList.Add(data);
            }
        }

        private long GetSecectNum()
        {
            return _selectList.Count;
        }
    }
}
