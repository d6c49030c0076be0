/*
 * Shows one item cost as the item's icon plus a label of required count over owned count, white
 * when stock covers it and red when it falls short. Awake must run before Init, since it finds the
 * label and adds the ItemIconLoad that Init fills.
 */
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class HomeworldLevelUpCostIcon : IGameHotFixItemInterface
    {
        public ItemIconLoad _itemIcon;
        private UILabel _costLabel;

        public override void Awake()
        {
            _costLabel = transform.Find("_costLabel").GetComponent<UILabel>();
            _itemIcon = transform.AddComponent<ItemIconLoad>();
        }

        public void Init(uint id, int count)
        {
            _itemIcon.Init(id);

            _costLabel.text = string.Format(LangDefined.GetText("x{0}"), count);
            _costLabel.text = string.Format("{0}/{1}",
                TextUtil.ShowCostNum(count),
                TextUtil.ShowGetNum(ItemManager.GetItemCount(id)));

            // Needing 5 with 3 owned gives a red label; needing 3 with exactly 3 owned stays
            // white.
            if (count <= ItemManager.GetItemCount(id))
            {
                _costLabel.color = Color.white;
            }
            else
            {
                _costLabel.color = Color.red;
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }
    }
}
