/*
 * Replaces several LabPanel methods. The ticket buttons open a batch-use dialog. The chosen count
 * is stored in the static item and count and spent one ReqRefresh at a time: each OnRefreshEvent
 * calls CheckContineUseItem to send the next until count reaches 0. SetLabListInfo calls are
 * grouped: the first schedules DelayShow after 0.2 seconds, and later calls in that window only
 * set batch, which makes DelayShow rebuild the list with Init instead of ChangeListNoInit.
 * OnEnable hooks the AutoBtn and AutoCompleteBtn clicks, and OnDisable unhooks them and clears the
 * pending state.
 */
using System.Linq;
using Hotfix.src.Dalnoro.Hotfix;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Lab;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(LabPanel))]
    public class HotLabPanel
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_SetLabListInfo_1;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_OnEnable;

        /// <summary>
        /// The held Awake runs first, so the false written to BasePanel's private _isOpenTweenScale
        /// afterwards is the value that stays.
        /// </summary>
        [ReplaceFunction]
        private static void Awake(LabPanel source)
        {
            __Hotfix_Awake.Invoke(source);
            ClassPrivateTool.SetPrivateField(source, "_isOpenTweenScale", false, typeof(BasePanel));
        }

        /// <summary>
        /// Pending batch use: the item id and how many ReqRefresh calls remain. Both ticket buttons
        /// share these values and ignore clicks while both are non-zero.
        /// </summary>
        private static uint item;
        private static int count;

        /// <summary>
        /// Starts a batch by sending the first refresh at once. For example, a number of 3 sends
        /// one refresh now, leaving count at 2, then one per OnRefreshEvent, three in all.
        /// </summary>
        public static void OnUseItem(uint itemId, int num)
        {
            item = itemId;
            count = num;
            CheckContineUseItem();
        }

        /// <summary>
        /// Does nothing once count is 0 or no item is set, so refresh events after a batch send
        /// nothing more.
        /// </summary>
        public static void CheckContineUseItem()
        {
            if (item != 0 && count > 0)
            {
                LabManager.ReqRefresh((int)item);
                count--;
            }
        }

        /// <summary>
        /// With at least one of item 211 owned, this opens BatchUse2Panel with a range from 1 to
        /// the owned count capped at 20. Owning 35 gives a max of 20, and owning 7 gives 7. OK
        /// starts the batch and hides the dialog. With none owned, only a float tip with the item
        /// name is shown.
        /// </summary>
        [ReplaceFunction]
        public static void OnCommonTicketUseBtnClick(LabPanel source, GameObject go)
        {
            if(item != 0 && count != 0)
            {
                return;
            }

            ///改成使用批量使用2弹框
            string name = ItemDefined.GetInstance().GetItemName(211);
            if (ItemManager.GetItemCount(211) > 0)
            {
                int max = 0;
                // The count is clamped before the int cast so that a larger value cannot wrap to a
                // negative max.
                if (ItemManager.GetItemCount(211) > int.MaxValue)
                {
                    max = int.MaxValue;
                }
                else
                {
                    max = (int)(ItemManager.GetItemCount(211));
                }
                System.Action<int> OnClickOk = (int number) =>
                {
                    OnUseItem(211, number);
                    UIManager.HideModule(HotfixUIModuleName.BatchUse2Panel, true);
                };
                string idModule = HotfixUIModuleName.BatchUse2Panel;
                BatchUse2PanelOpenParm openParm = new BatchUse2PanelOpenParm();
                openParm.itemId = 211;
                openParm.min = 1;
                openParm.max = Mathf.Min(max, 20);
                openParm.OnClickOk = OnClickOk;
                UIManager.ShowModule(idModule, openParm);
            }
            else
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), name));
            }
        }

        /// <summary>
        /// Same flow as the common ticket button, for item 212.
        /// </summary>
        [ReplaceFunction]
        public static void OnHighTicketUseBtnBtnClick(LabPanel source, GameObject go)
        {
            if (item != 0 && count != 0)
            {
                return;
            }
            string name = ItemDefined.GetInstance().GetItemName(212);
            if (ItemManager.GetItemCount(212) > 0)
            {
                int max = 0;
                if (ItemManager.GetItemCount(212) > int.MaxValue)
                {
                    max = int.MaxValue;
                }
                else
                {
                    max = (int)(ItemManager.GetItemCount(212));
                }
                System.Action<int> OnClickOk = (int number) =>
                {
                    OnUseItem(212,number);
                    UIManager.HideModule(HotfixUIModuleName.BatchUse2Panel, true);
                };
                string idModule = HotfixUIModuleName.BatchUse2Panel;
                BatchUse2PanelOpenParm openParm = new BatchUse2PanelOpenParm();
                openParm.itemId = 212;
                openParm.min = 1;
                openParm.max = Mathf.Min(max, 20);
                openParm.OnClickOk = OnClickOk;
                UIManager.ShowModule(idModule, openParm);
            }
            else
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), name));
            }
        }

        /// <summary>
        /// The first call in a burst stores the panel and schedules DelayShow. Every further call
        /// before DelayShow runs only sets batch, so one redraw covers the whole burst, and it is a
        /// full Init when more than one call arrived.
        /// </summary>
        [ReplaceFunction("__Hotfix_SetLabListInfo_1")]
        private static void SetLabListInfo(LabPanel source, uint uid, LabItemInfo obj)
        {
            if (!OnSetLabList)
            {
                OnSetLabList = true;
                _source = source;
                Tick.RemoveTimeoutInvoke(DelayShow);
                Tick.AddTimeoutInvoke(DelayShow, 0.2f);
            }
            else
            {
                batch = true;
            }
        }

        /// <summary>
        /// The price label shows the count of tasks whose lock state is false times
        /// labRefreshDiamond, so 4 such tasks at 10 each shows "40". The closing
        /// CheckContineUseItem is what moves a pending batch to its next refresh.
        /// </summary>
        [ReplaceFunction]
        private static void OnRefreshEvent(LabPanel source)
        {
            (ClassPrivateTool.GetPrivateField(source, "_refreshPriceLabel") as UILabel).text =
                (LabManager.GetTaskCountByLockState(false) * ProjectDefined.GetInstance().labRefreshDiamond).ToString();
            (ClassPrivateTool.GetPrivateField(source, "_labPanelList") as LabPanelList).ChangeListNoInit(LabManager.labListInfo);
            CheckContineUseItem();
        }

        /// <summary>
        /// OnSetLabList is true while a DelayShow is pending. batch records extra calls in that
        /// window. _source is the panel that DelayShow redraws.
        /// </summary>
        private static bool batch;
        private static bool OnSetLabList;
        private static LabPanel _source;
        private static void DelayShow()
        {
            // The flag is cleared first so that a SetLabListInfo arriving after this point
            // schedules a new redraw.
            OnSetLabList = false;
            (ClassPrivateTool.GetPrivateField(_source, "_refreshPriceLabel") as UILabel).text =
                (LabManager.GetTaskCountByLockState(false) * ProjectDefined.GetInstance().labRefreshDiamond).ToString();
            var labPanelList = (ClassPrivateTool.GetPrivateField(_source, "_labPanelList") as LabPanelList);
            if (batch)
            {
                labPanelList.Init(LabManager.labListInfo);
            }
            else
            {
                labPanelList.ChangeListNoInit(LabManager.labListInfo);
            }
            batch = false;
        }

        [ReplaceFunction]
        protected static void OnDisable(LabPanel source)
        {
            __Hotfix_OnDisable.Invoke(source);
            //自动完成
            var autoBtnObj = source.transform.Find("AutoBtn");
            if (autoBtnObj != null)
            {
                // The -= mirrors the += in OnEnable, so enable and disable cycles do not pile up
                // handlers.
                UIEventListener.Get(autoBtnObj).onClick -= OnClickAuto;
            }
            var autoCompleteBtnObj = source.transform.Find("AutoCompleteBtn");
            if (autoCompleteBtnObj != null)
            {
                UIEventListener.Get(autoCompleteBtnObj).onClick -= OnClickAutoComplete;
            }
            // Cancelling the pending DelayShow keeps a redraw from running for a disabled panel.
            // Resetting item and count drops any unfinished batch.
            OnSetLabList = false;
            Tick.RemoveTimeoutInvoke(DelayShow);

            item = 0;
            count = 0;
        }

        [ReplaceFunction]
        protected static void OnEnable(LabPanel source)
        {
            __Hotfix_OnEnable.Invoke(source);
            //自动完成
            var autoBtnObj = source.transform.Find("AutoBtn");
            if (autoBtnObj != null)
            {
                UIEventListener.Get(autoBtnObj).onClick += OnClickAuto;
            }

            var autoCompleteBtnObj = source.transform.Find("AutoCompleteBtn");
            if (autoCompleteBtnObj != null)
            {
                UIEventListener.Get(autoCompleteBtnObj).onClick += OnClickAutoComplete;
            }
        }

        private static void OnClickAutoComplete(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.LabTaskAutoPanel, LabTaskAutoPanel.CompleteHandler);
        }

        private static void OnClickAuto(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.LabTaskAutoPanel, LabTaskAutoPanel.StartHandler);
        }
    }
}
