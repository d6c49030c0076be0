/*
 * RefreshUI runs the routine in __Hotfix_RefreshUI, then sets the pay button text for selling or
 * buying and moves the grid vertically depending on whether the exchange grants anything.
 * OnBuyClick asks for confirmation when the batch counter is at a maximum above 1 and the owned
 * cost items cover the whole batch. When callBackObj is "noCheck", the count goes straight to
 * onCallBack; otherwise the click is handed to __Hotfix_OnBuyClick. Both methods read the panel's
 * fields by name through ClassPrivateTool.
 */
using Qingame.Collections;
using UnityEngine;
using Dalnoro.Module;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using wxb;
using Dalnoro.Mount;


namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(AwardExchangePanel))]
    class HotAwardExchangePanel
    {
        static wxb.Hotfix __Hotfix_RefreshUI;
        static wxb.Hotfix __Hotfix_OnBuyClick;

        [ReplaceFunction]
        static void RefreshUI(AwardExchangePanel souce)
        {
            // The wrapped refresh runs first, so the label text and grid position set below are
            // applied after it.
            __Hotfix_RefreshUI.Invoke(souce);
            UILabel buyNum = souce.transform.Find("PayBtn/Text").GetComponent<UILabel>();
            AwardExchangeInfo exchangeInfo = (ClassPrivateTool.GetPrivateField(souce, "_exchangeInfo") as AwardExchangeInfo);

            if (exchangeInfo.isSell)
            {
                buyNum.text = LangDefined.GetText("出售");
            }
            else
            {
                buyNum.text = LangDefined.GetText("购买");
            }

            UIGrid grid = ClassPrivateTool.GetPrivateField(souce , "_grid") as UIGrid;
            UIData uiData = grid.GetComponent<UIData>();
            if (uiData != null)
            {
                Vector3 localPosition = grid.transform.localPosition;
                // An exchange with no reward, or a reward of type 0 and id 0, uses GridY2; any
                // other uses GridY1. The grid moves only when it has a UIData component, but
                // Reposition runs either way.
                if (exchangeInfo.get == null || (exchangeInfo.get.type == 0 && exchangeInfo.get.id == 0))
                    localPosition.y = UIData.GetValue(grid.transform, "GridY2", -20);
                else
                    localPosition.y = UIData.GetValue(grid.transform, "GridY1", -55);
                grid.transform.localPosition = localPosition;
            }
            grid.Reposition();
        }

        [ReplaceFunction]
        static void OnBuyClick(AwardExchangePanel source,GameObject go)
        {
            BatchCounter _batchCounter = ClassPrivateTool.GetPrivateField(source , "_batchCounter") as BatchCounter;
            AwardExchangeInfo _exchangeInfo = ClassPrivateTool.GetPrivateField(source , "_exchangeInfo") as AwardExchangeInfo;
            // Example: maxCount 10, counter at 10, cost count 5 and 60 owned gives 5 × 10 = 50 ≤
            // 60, so the alert is shown. With 40 owned, the alert is skipped and the normal path
            // runs.
            if (_exchangeInfo.cost != null && _batchCounter.CurrentValue == _batchCounter.maxCount && _batchCounter.CurrentValue != 1)
            {
                long itemCount = ItemManager.GetItemCount(_exchangeInfo.cost.id);
                if (_exchangeInfo.cost.count * _batchCounter.CurrentValue <= itemCount)
                {
                    AlertInfo itemAlertInfo = new AlertInfo();
                    itemAlertInfo.title = LangDefined.GetText("提示");
                    itemAlertInfo.message = string.Format(LangDefined.GetText("您当前选择数量为最大值：{0}，是否确认"), _batchCounter.maxCount);
                    // The handler reads CurrentValue at confirm time and repeats the same noCheck
                    // branching as the direct path below.
                    itemAlertInfo.OnConfirm += delegate (object obj)
                    {
                        if (_exchangeInfo.callBackObj is string && (string)_exchangeInfo.callBackObj == "noCheck")
                        {
                            if (_exchangeInfo.onCallBack != null)
                            {
                                _exchangeInfo.onCallBack(_batchCounter.CurrentValue, _exchangeInfo, null);
                            }

                            UIManager.HideModule("AwardExchangePanel", true);
                        }
                        else
                        {
                            __Hotfix_OnBuyClick.Invoke(source , go);
                        }
                    };
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", itemAlertInfo);
                    // Nothing is bought unless the user confirms the alert.
                    return;
                }
            }

            // With "noCheck", the chosen count goes to onCallBack if it is set, and the panel
            // closes without calling __Hotfix_OnBuyClick.
            if (_exchangeInfo.callBackObj is string && (string)_exchangeInfo.callBackObj == "noCheck")
            {
                if (_exchangeInfo.onCallBack != null)
                {
                    _exchangeInfo.onCallBack(_batchCounter.CurrentValue, _exchangeInfo, null);
                }

                UIManager.HideModule("AwardExchangePanel", true);
                return;
            }
            
            __Hotfix_OnBuyClick.Invoke(source, go);
        }
    }
}
