/*
 * A list item that shows one reward for reaching a number of accumulated days. Awake builds a
 * 100×100 icon on the item's own object and finds the label. Init takes the
 * ActivityCardDayIconInfo from the extended dictionary under key "Info". RefreshUI draws the award
 * and the day count. Init must run before RefreshUI, which reads Info without a null check.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.Loader;
using Dalnoro.Hotfix;
using Dalnoro.App.Notify;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class ActivityCardDayPreviewItem : IGameHotFixLoopItemInterface
    {
        CommonIcon icon;
        UILabel _label;

        ActivityCardDayIconInfo Info;

        public override void Awake()
        {
            icon = AssetManager.AddUIComponent<CommonIcon>(gameObject);
            icon.SetSize(100, 100);
            // UIDragScrollView passes drags that start on the icon on to the enclosing NGUI scroll
            // view, so the list still scrolls.
            icon.AddComponent<UIDragScrollView>();

            _label = gameObject.transform.Find("Label").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            // Precondition: obj must be a HotfixCurrencyLoopBaseInfo whose dictionary holds
            // "Info". If the stored value is another type, the `as` cast leaves Info null.
            Info = (obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict["Info"] as ActivityCardDayIconInfo;
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {
            if (icon != null)
            {
                // Clears any tip registration left on the icon from its last use; RefreshUI hands
                // icon.gameObject to UpdateIconShow again.
                TipsManager.UnRegister(icon.gameObject);
            }
        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        public override void RefreshUI()
        {
            UIUtil.UpdateIconShow(icon, Info.award.id, Info.award.type, Info.award.count, false, icon.gameObject, TipsTriggerType.ReactAddButton);
            icon.isTrigger = true;
            // The day count fills the {0} slot, e.g. def.day = 7 puts 7 into the localized text.
            _label.text = string.Format(LangDefined.GetText("累计{0}天获得"), Info.def.day);
        }

        public override void Start()
        {

        }

    }


}
