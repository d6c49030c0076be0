/*
 * Shows one roulette entry of a treasure activity: a picked box image, a name, the cost item's
 * icon and amount, and a red marker that lights while the player owns enough of the cost item. The
 * owning panel calls Init with the activity and one roulette definition; the handlers read that
 * saved state. OnEnable and OnDisable wire and unwire the button clicks and the item-count event.
 * The open button sends a join request only when the activity is open and the cost can be paid.
 */
using Dalnoro.Enums;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.App.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.UI;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
namespace Dalnoro.Module
{
    public class ActivityWorldTreasuryBox :IGameHotFixItemInterface
    {
        private GameObject _helpButton;
        private ItemSelector _box;
        private UILabel _nameLabel;
        private GameObject _openButton;
        private ItemIconLoad _icon;
        private UILabel _costLabel;
        private GameObject _red;
        ActivityInfo _info;
        ActivityRouletteDefinition _def;
        public override void Awake()
        {
            _helpButton = transform.Find("HelpButton").gameObject;
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _openButton = transform.Find("OpenButton").gameObject;
            _costLabel= transform.Find("Icon/CostLabel").GetComponent<UILabel>();
            _red = transform.Find("Red").gameObject;
        }
        public void Init(ActivityInfo info,ActivityRouletteDefinition def)
        {
            // The components are added only on the first Init, so a pooled box that is set up
            // again reuses them rather than stacking extra components.
            if (_box == null)
            {
                _box = transform.Find("Box").AddComponent<ItemSelector>();
                _box.Init("Item", 1);
            }
            if (_icon == null)
            {
                _icon = transform.Find("Icon").AddComponent<ItemIconLoad>();
            }
            _info = info;
            _def = def;
            // Maps subId onto a 1-based picture index that cycles through the selector's items:
            // with itemNum 3, subId 4 gives 1, while subId 6 gives 0, which becomes 3.
            int index=(int)(_def.subId % _box.itemNum);
            if (index==0){
                index = _box.itemNum;
            }
            _box.SelectItem(index);
            _nameLabel.text = _def.des;
            _icon.Init(_def.costId);
            _costLabel.text = HotActivityRouletteDefinitionUtil.GetCostNum(_def).ToString();
            // The marker is on exactly when the owned count is at least the cost, so it matches
            // the check OnOpenClick makes.
            _red.SetActive(ItemManager.GetItemCount(_def.costId) >= HotActivityRouletteDefinitionUtil.GetCostNum(_def));
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            // Each subscription added in OnEnable is removed here, so disabling and enabling again
            // never leaves a handler attached twice.
            UIEventListener.Get(_openButton).onClick -= OnOpenClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            ItemManager.OnCountChange -= OnCountChange;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_openButton).onClick += OnOpenClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            ItemManager.OnCountChange += OnCountChange;
        }
        void OnCountChange(uint id, long arg2)
        {
            // _def is null until Init runs, and count changes of any other item are ignored.
            if (_def!=null&& _def.costId==id)
                _red.SetActive(ItemManager.GetItemCount(_def.costId) >= HotActivityRouletteDefinitionUtil.GetCostNum(_def));
        }
        void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.DropProbabilityPanel, _def.dropId);
        }
        void OnOpenClick(GameObject go)
        {
            // The open state is checked before the cost, so a closed activity shows its tip even
            // when the player lacks the cost item.
            if (ActivityManager.GetActivityOpenState(_info.id)!=HotfixActivityOpenState.Open)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束！"), 1);
                return;
            }
            // With a costId of 0 a click does nothing: no request is sent and no tip is shown.
            if (_def.costId!=0)
            {
                if (ItemManager.GetItemCount(_def.costId) >= HotActivityRouletteDefinitionUtil.GetCostNum(_def))
                {
                    ActivityManager.ReqJoinActivity(_def.id, _def.subId, 1, null, true);
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("消耗不足"), 1);
                }
            }
           
        }

        public override void Start()
        {
        }
    }

}
