/*
 * Displays one required item as an icon and a cost count, and colors the count red when the player
 * owns fewer than the required amount.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Utils;
using UnityEngine;

namespace Dalnoro.Module {
    /// <summary>
    /// 需求
    /// </summary>
    public class SnowZoneSkilCostItem : IGameHotFixItemInterface {
        private ItemIconLoad _icon;
        private UILabel _numLabel;

        public override void Awake() {
            _icon = transform.Find("Icon").AddComponent<ItemIconLoad>();
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// The icon loader and label come from Awake, so Awake must run before Init. For example, a
        /// count of 10 with 7 owned shows the number in red, while 10 or more owned shows it plain.
        /// </summary>
        public void Init(uint id , int count) {
            _icon.Init(id);
            if(ItemManager.GetItemCount(id) < count) {
                _numLabel.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(count));
            } else {
                _numLabel.text = TextUtil.ShowCostNum(count);
            }
        }

        public override void OnDestory() {
            
        }

        public override void OnDisable() {
            
        }

        public override void OnEnable() {
            
        }

        public override void Start() {
            
        }
    }
}
