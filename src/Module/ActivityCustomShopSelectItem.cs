/*
 * Shows one option inside a custom gift group and lets the player mark it as the temporary choice.
 * Init binds the item to a definition, a group and an option index, and draws its award. A click
 * stores that option index through SetCustomItemSelectTemp. Every item of the same id, subId and
 * group redraws its selected flag when OnSelectCustomItemTemp reports that group. Items are reused
 * across groups, so Init resets state left over from the previous award.
 */
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App;


namespace Dalnoro.Module
{
    /// <summary>
    /// 自选礼包界面的选择框
    /// </summary> 
    public class ActivityCustomShopSelectItem : IGameHotFixItemInterface
    {
        private CommonIcon _icon;
        private GameObject _select;
       
        private BaseChildActivityDefinition _customDef;
        private int _customIndex;
        private int _idx;
        private GameObject clickArea;
        public override void Awake()
        {
            clickArea = this.transform.Find("icon").gameObject;
        }
        /// <summary>
        /// 初始化一个item 
        /// </summary>
        /// <param name="customDef">自选的属性定义</param>
        /// <param name="customIndex">自选的序号</param>
        /// <param name="idx">item所在的索引</param>
        /// <param name="content">自选item的内容</param>
        public void Init(BaseChildActivityDefinition customDef, int customIndex, int idx , AwardInfoDefinition content)
        {
            _customDef = customDef;
            _customIndex = customIndex;
            _idx = idx;
            // Cleared on every Init, because the item may earlier have shown a clothes award with
            // its own preview handler.
            UIEventListener.Get(clickArea).onLongPress = null;
            if (_icon == null)
            {
                // The icon is created once on this object; UIDragScrollView lets a drag that
                // starts on the icon still scroll the option list.
                _icon = AssetManager.AddUIComponent<CommonIcon>(this.gameObject);
                _icon.SetSize(100, 100, false);
                _icon.gameObject.AddComponent<UIDragScrollView>();

            }
            AwardInfoDefinition awardInfo = content;
            if (awardInfo != null)
            {
                UIUtil.UpdateIconShow(_icon, awardInfo.id, awardInfo.type, awardInfo.count, false, clickArea, TipsTriggerType.Press, 2);
                _icon.nameLabel = HotfixUIUtil.GetPropertyName(awardInfo.id, awardInfo.type);
                // Type 15 awards whose id resolves to a ClothesDefined entry open
                // SkinBookDetailsPanel on long press.
                if (awardInfo.type == 15)
                {
                    var clothesDef = ClothesDefined.GetInstance().GetDefinition(awardInfo.id);
                    if (clothesDef != null)
                    {
                        UIEventListener.Get(clickArea).onLongPress = (GameObject go, bool isPress) => {
                            if (isPress)
                            {
                                UIManager.ShowModule(HotfixUIModuleName.SkinBookDetailsPanel, clothesDef);
                            }
                        };
                    }
                }
            }
            SetSelectFlag();
        }
        private void SetSelectFlag()
        {
            // Selected exactly when the stored choice for this group equals this item's index.
            // With no choice the lookup gives -1, which no item index (counted from 0) matches.
            // Needs Init to have created _icon first.
            _icon.isSelect = ActivitySelectGiftManager.
                GetCustomItemSelet(_customDef.id, _customDef.subId, _customIndex, true) == _idx;
        }
        private void OnCustomSelectItem(uint activityId, uint activitySubId, int customIndex)
        {
            if (_customDef != null && _customDef.id == activityId && _customDef.subId == activitySubId &&
                    _customIndex == customIndex)
            {
                SetSelectFlag();
                
            }
        }
        public override void OnDisable()
        {
            ActivitySelectGiftManager.OnSelectCustomItemTemp -= OnCustomSelectItem;
            TipsManager.UnRegister(this.gameObject);

            // Clearing the definition makes OnClickItem and OnCustomSelectItem ignore input until
            // Init runs again.
            _customDef = null;
            UIEventListener.Get(clickArea).onClick -= OnClickItem;
            UIEventListener.Get(clickArea).onLongPress = null;
        }
        public override void OnEnable()
        {
            ActivitySelectGiftManager.OnSelectCustomItemTemp += OnCustomSelectItem;
            UIEventListener.Get(clickArea).onClick += OnClickItem;
        }
        private void OnClickItem(GameObject go)
        {
            // Writes only the temporary choice; the panel commits it later through ConfirmSelect.
            if (_customDef != null)
            {
                ActivitySelectGiftManager.SetCustomItemSelectTemp(_customDef.id, _customDef.subId, _customIndex, _idx);
               
            }
        }
        public override void OnDestory()
        {

        }

        public override void Start()
        {

        }
    }
}
