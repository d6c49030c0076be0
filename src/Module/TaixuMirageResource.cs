/*
 * Shows one resource item's owned count and, while the count is below a cap set by a building, its
 * gain per minute. Init stores the item id and two building infos, the first supplying the cap and
 * the second the rate, and then draws the label. While enabled, OnCountChange redraws it whenever
 * that item's count changes.
 */
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.App.Utils;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.App.TaixuMirage;
using Dalnoro.UI;

namespace Dalnoro.Module {
    public class TaixuMirageResource : IGameHotFixItemInterface {

        UILabel _resourceLabel;

        ItemIconLoad _itemIcon;

        Transform _button;

        uint _id;

        TaixuMirageBuildInfo _info;

        TaixuMirageBuildInfo _info2;


        public override void Awake() {
            _resourceLabel = transform.GetComponent<UILabel>();
            _itemIcon = transform.Find("ReourceTexture").AddComponent<ItemIconLoad>();
            _button = transform.Find("AddButton");
        }

        public void Init(uint id, TaixuMirageBuildInfo info, TaixuMirageBuildInfo info2) {
            _id = id;
            _info = info;
            _info2 = info2;
            _itemIcon.Init(_id);
            RefreshUI();
        }

        /// <summary>
        /// For the cap, param1 and param2 of the first info's level definition are parallel arrays
        /// of item ids and caps. For example, ids [x, id] with caps [500, 800] give a cap of 800,
        /// and a count of 800 or more shows a zero rate. An id missing from param1 leaves the cap
        /// at 0, so any non-negative count shows the zero rate.
        /// </summary>
        public void RefreshUI() {
            var count = ItemManager.GetItemCount(_id);

            if (_info == null || _info.levelDef == null) {
                _resourceLabel.text = TextUtil.ShowGetNum(count);
                return;
            }

            var levelDef1 = _info.levelDef;
            var resourceArr = levelDef1.param1.ToUintArray();
            var limitArr = levelDef1.param2.ToUintArray();
            uint limit = 0;
            for (int n = 0; n < resourceArr.Length; n++) {
                if (resourceArr[n] == _id && n < limitArr.Length) {
                    limit = limitArr[n];
                    break;
                }
            }

            if (count >= limit || _info2 == null || _info2.levelDef == null) {
                _resourceLabel.text = TextUtil.ShowGetNum(count) + " [66FF3B]0/m[-]";
                return;
            }

            // For the rate, the second info's definition gives parallel arrays of item ids and
            // rates, with each rate kept as text. If the id is not listed, the label falls through
            // to the count alone, with no rate.
            var levelDef2 = _info2.levelDef;
            var addResourceArr2 = levelDef2.param1.ToUintArray();
            var addValueArr2 = levelDef2.param2.ToStringArray();
            for (int n = 0; n < addResourceArr2.Length; n++) {
                if (addResourceArr2[n] == _id) {
                    if (n < addValueArr2.Length) {
                        _resourceLabel.text = TextUtil.ShowGetNum(count) + $" [66FF3B]{addValueArr2[n]}/m[-]";
                        return;
                    }
                }
            }
            _resourceLabel.text = TextUtil.ShowGetNum(count);

        }

        void OnAddClick(GameObject go) {

        }

        public override void OnDestory() {
        }

        public override void OnDisable() {
            if (_button != null) {
                UIEventListener.Get(_button.gameObject).onClick -= OnAddClick;
            }
            ItemManager.OnCountChange -= OnCountChange;
        }

        public override void OnEnable() {
            if (_button != null) {
                UIEventListener.Get(_button.gameObject).onClick += OnAddClick;
            }
            ItemManager.OnCountChange += OnCountChange;
        }

        void OnCountChange(uint id, long arg2) {
            if(_id == id) {
                RefreshUI();
            }
        }

        public override void Start() {
        }

    }
}
