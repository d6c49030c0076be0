/*
 * Adds a batch count with a slider to the equipment synthesis panel, then shows the equipment and
 * item costs for that count. Awake hides the nested count module and keeps the slider and
 * BatchCounter of the top-level one in static fields. RefreshUI sets the counter's range from how
 * many equipment pieces the player owns. OnEnable subscribes onChangeBack and records the panel,
 * and OnDisable undoes both. onChangeBack moves the slider and calls RefreshNum, which colors the
 * cost labels and grays the icon. The static _panel, _counter and _slider are one set shared by
 * every panel instance.
 */
namespace Dalnoro.Hotfix
{
    using Defined;
    using hot;
    using Module;
    using Qingame.Utils;
    using UnityEngine;
    using wxb;

    /// <summary>
    /// 修改物品数量:客户端表现优化，最小为0，为0时数字及锤子材料暗色显示
    /// </summary>
    [AutoInitAndRelease, ReplaceType(typeof(EquipSynthesisPanel))]
    class HotEquipSynthesisPanel
    {
        /// <summary>
        /// The replacements below call these handles through Invoke to run the replaced
        /// EquipSynthesisPanel methods, before or after the added behavior.
        /// </summary>
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_RefreshUI;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_OnSynthesisClick;

        [ReplaceFunction]
        static void Awake(EquipSynthesisPanel panel)
        {
            // The original Awake runs first, so the panel's own setup is in place before the count
            // modules are changed.
            __Hotfix_Awake.Invoke(panel);
            Transform t = panel.transform.Find("EquipSynthesis/CountOperModule");
            if (t != null)
                t.gameObject.SetActive(false);
            t = panel.transform.Find("CountOperModule");
            if (t != null)
            {
                // A BatchCounter is added to the module when it has none, so the later code that
                // reads _counter has a component to use.
                _slider = t.Find("CountSliderBar").GetComponent<UISlider>();
                _counter = t.GetComponent<BatchCounter>();
                if (_counter == null)
                {
                    _counter = t.AddComponent<BatchCounter>();
                }
            }
        }

        [ReplaceFunction]
        static void RefreshUI(EquipSynthesisPanel panel)
        {
            __Hotfix_RefreshUI.Invoke(panel);
            // A definition with fusionNums of 0 is skipped, which also keeps the division below
            // from dividing by zero.
            EquipDefinition def = panel.GetPrivateField("_selectDef") as EquipDefinition;
            if (def != null && def.fusionNums != 0u)
            {
                _counter.minCount = 1;
                // The maximum is the number of whole synthesis batches the owned equipment covers,
                // for example 7 owned with fusionNums 3 gives 2.
                _counter.maxCount = Dalnoro.App.Property.EquipManager.GetEquipCount(def.fusionNeedId) / (int)def.fusionNums;
                // When the player cannot afford even one batch, the minimum and the current value
                // both drop to 0 instead of 1.
                if (_counter.maxCount == 0)
                {
                    _counter.minCount = 0;
                    _counter.CurrentValue = 0;
                }
                else
                {
                    // The counter starts at the maximum, capped at 999, so a maxCount of 1500
                    // starts at 999.
                    _counter.CurrentValue = System.Math.Min(999, _counter.maxCount);
                }
                // Called directly so the slider and the cost labels match the values just set.
                onChangeBack();
            }
        }

        [ReplaceFunction]
        static void OnEnable(EquipSynthesisPanel panel)
        {
            // Fills the two icon fields from the pool cache when they are null, so the original
            // OnEnable finds both icons present.
            object fieldValue = panel.GetPrivateField("_resultIcon");
            Dalnoro.App.UI.CommonIcon resultIcon = fieldValue as Dalnoro.App.UI.CommonIcon;
            if (resultIcon == null)
            {
                resultIcon = Dalnoro.App.Cache.GameObjectPoolManager.iconCache.AddOrGetComponent(panel.transform.Find("EquipSynthesis/resultIcon").gameObject, resultIcon);
                panel.SetPrivateField("_resultIcon", resultIcon);
            }
            fieldValue = panel.GetPrivateField("_costEquipIcon");
            Dalnoro.App.UI.CommonIcon costEquipIcon = fieldValue as Dalnoro.App.UI.CommonIcon;
            if (costEquipIcon == null)
            {
                costEquipIcon = Dalnoro.App.Cache.GameObjectPoolManager.iconCache.AddOrGetComponent(panel.transform.Find("EquipSynthesis/CostEquipIcon").gameObject, costEquipIcon);
                panel.SetPrivateField("_costEquipIcon", costEquipIcon);
            }
            __Hotfix_OnEnable.Invoke(panel);
            // Subscribed only while the panel is enabled. _panel is set after the subscription and
            // cleared in OnDisable.
            _counter.onChangeBack += onChangeBack;
            _panel = panel;
        }

        [ReplaceFunction]
        static void OnDisable(EquipSynthesisPanel panel)
        {
            // Resolves the icons the same way as OnEnable so that both fields hold an icon when
            // they are released below.
            object fieldValue = panel.GetPrivateField("_resultIcon");
            Dalnoro.App.UI.CommonIcon resultIcon = fieldValue as Dalnoro.App.UI.CommonIcon;
            if (resultIcon == null)
            {
                resultIcon = Dalnoro.App.Cache.GameObjectPoolManager.iconCache.AddOrGetComponent(panel.transform.Find("EquipSynthesis/resultIcon").gameObject, resultIcon);
                panel.SetPrivateField("_resultIcon", resultIcon);
            }
            fieldValue = panel.GetPrivateField("_costEquipIcon");
            Dalnoro.App.UI.CommonIcon costEquipIcon = fieldValue as Dalnoro.App.UI.CommonIcon;
            if (costEquipIcon == null)
            {
                costEquipIcon = Dalnoro.App.Cache.GameObjectPoolManager.iconCache.AddOrGetComponent(panel.transform.Find("EquipSynthesis/CostEquipIcon").gameObject, costEquipIcon);
                panel.SetPrivateField("_costEquipIcon", costEquipIcon);
            }
            __Hotfix_OnDisable.Invoke(panel);
            if (resultIcon != null)
            {
                // Each icon goes back to the cache and its field is set to null, so the next
                // OnEnable fetches a fresh icon.
                Dalnoro.App.Cache.GameObjectPoolManager.ManualDropToCache(resultIcon, true);
                resultIcon = null;
                panel.SetPrivateField("_resultIcon", resultIcon);
            }
            if (costEquipIcon != null)
            {
                Dalnoro.App.Cache.GameObjectPoolManager.ManualDropToCache(costEquipIcon, true);
                costEquipIcon = null;
                panel.SetPrivateField("_costEquipIcon", costEquipIcon);
            }
            _counter.onChangeBack -= onChangeBack;
            _panel = null;
        }

        static void onChangeBack()
        {
            // Does nothing until all three statics are set, which means Awake has bound the module
            // and OnEnable has recorded the panel.
            if (_panel != null && _counter != null && _slider != null)
            {
                if (_counter.maxCount == 0)
                {
                    // A maximum of 0 leaves the slider at 0 and avoids dividing by zero. Otherwise
                    // the slider shows the fraction of the maximum, for example 3 of 12 gives
                    // 0.25.
                    _slider.value = 0f;
                }
                else
                {
                    _slider.value = (float)_counter.CurrentValue / (float)_counter.maxCount;
                }
                RefreshNum(_panel, _counter.CurrentValue);
            }
        }

        [ReplaceFunction]
        static void OnSynthesisClick(EquipSynthesisPanel panel, GameObject go)
        {
            // Copies the counter value into _cntLabel before the original click handler runs, so
            // the original sees the batch count.
            UIInput lbl = panel.GetPrivateField("_cntLabel") as UIInput;
            if (lbl != null)
            {
                lbl.value = _counter.CurrentValue.ToString();
            }
            __Hotfix_OnSynthesisClick.Invoke(panel, go);
        }

        [ReplaceFunction]
        static void RefreshNum(EquipSynthesisPanel panel, int num)
        {
            // A count of 0 is shown as 1, so an unaffordable state still displays the cost of a
            // single synthesis.
            if (num == 0)
            {
                num = 1;
            }
            object fieldValue = panel.GetPrivateField("_selectDef");
            EquipDefinition def = fieldValue as EquipDefinition;
            if (def == null)
            {
                return;
            }
            int haveNum = (int)panel.GetPrivateField("_haveNum");
            // The equipment needed is fusionNums times the count, for example 3 times 4 gives 12,
            // checked against _haveNum. The label uses GetWhilte when there is enough and GetRed
            // when there is not.
            long needEquipNum = def.fusionNums * num;
            fieldValue = panel.GetPrivateField("_costEquipNumLabel");
            UILabel costEquipNumLabel = fieldValue as UILabel;
            if (haveNum >= needEquipNum)
                costEquipNumLabel.text = Dalnoro.Utils.TextColorUtil.GetWhilte(needEquipNum.ToString());
            else
                costEquipNumLabel.text = Dalnoro.Utils.TextColorUtil.GetRed(needEquipNum.ToString());
            fieldValue = panel.GetPrivateField("_costEquipIcon");
            Dalnoro.App.UI.CommonIcon costEquipIcon = fieldValue as Dalnoro.App.UI.CommonIcon;
            // The icon is grayed only when none of the equipment is owned, whatever the selected
            // count.
            if (haveNum == 0)
            {
                costEquipIcon.SetGray(true);
            }
            else
            {
                costEquipIcon.SetGray(false);
            }
            // The item cost is the count times fusionItemNums, compared with the owned count of
            // fusionId and formatted by ShowCostNum.
            long haveItemNum = App.Property.ItemManager.GetItemCount(def.fusionId);
            long cost = num * def.fusionItemNums;
            fieldValue = panel.GetPrivateField("_costItemLabel");
            UILabel costItemLabel = fieldValue as UILabel;
            if (haveItemNum >= cost)
                costItemLabel.text = Dalnoro.Utils.TextColorUtil.GetWhilte(App.Utils.TextUtil.ShowCostNum(cost));
            else
                costItemLabel.text = Dalnoro.Utils.TextColorUtil.GetRed(App.Utils.TextUtil.ShowCostNum(cost));
        }

        static EquipSynthesisPanel _panel;
        static BatchCounter _counter;
        static UISlider _slider;
    }

}
