/*
 * Extends the batch item-use panel for two item sections. Duplicate key items show their projected
 * fight reward in an extra GetNumLabel. Month card items have their use count capped by a limit on
 * banked card days. Awake caches the label, InitUI sets the counter bounds and fills the label,
 * and OnChangeBack refreshes the label as the count changes. OnOkButtonClick either uses duplicate
 * items directly, refuses card uses over the limit, or passes on to the original handler.
 * getItemIcon and getItemNum are static, so they hold the objects of the panel that set them last.
 */
using UnityEngine;
using wxb;
using Dalnoro.App.Property;
using Qingame.Sproto;
using Dalnoro.Module;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using System;
using Dalnoro.App.Utils;
using Dalnoro.App.Cache;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Dalnoro.App.Duplicate;

namespace Dalnoro.Hotfix
{
   [AutoInitAndRelease]
   [ReplaceType(typeof(Dalnoro.Module.BatchUsePanel))]
   public class HotBatchUsePanel
   {
      /// <summary>
      /// These are item definition section values that get special handling below.
      /// </summary>
      const byte DuplicateKeySection = 30;
      const byte CardSection = 23;

      /// <summary>
      /// These are shared by every panel instance. getItemNum must be set by Awake before InitUI or
      /// OnChangeBack uses it.
      /// </summary>
      static CommonIcon getItemIcon = null;
      static UILabel getItemNum = null;
      static wxb.Hotfix __Hotfix_Awake;
      static wxb.Hotfix __Hotfix_InitUI;
      static wxb.Hotfix __Hotfix_OnOkButtonClick;
      static wxb.Hotfix __Hotfix_OnChangeBack;

      [ReplaceFunction]
      protected static void Awake(BatchUsePanel source)
      {
         __Hotfix_Awake.Invoke(source);
         // This runs after the original Awake, and it throws if the panel has no GetNumLabel
         // child.
         getItemNum = source.transform.Find("GetNumLabel").GetComponent<UILabel>();

      }

      [ReplaceFunction]
      static void InitUI(BatchUsePanel source, int maxCount)
      {
         Dalnoro.App.Property.ItemInfo _info = ClassPrivateTool.GetPrivateField(source, "_info") as Dalnoro.App.Property.ItemInfo;
         if (_info != null)
         {
            var _icon = ClassPrivateTool.GetPrivateField(source, "_icon") as CommonIcon;
            var _nameLanel = ClassPrivateTool.GetPrivateField(source, "_nameLanel") as UILabel;
            var _counter = ClassPrivateTool.GetPrivateField(source, "_counter") as BatchCounter;
            bool _isSetMax = (bool)ClassPrivateTool.GetPrivateField(source, "_isSetMax");

            _icon.Init((byte)IconTipsType.Item, _info.itemId);
            _nameLanel.text = _info.definition.name;
            _counter.minCount = 1;
            // The owned count is clamped to int.MaxValue so the int cast below cannot wrap to a
            // negative bound.
            long day = _info.count;
            if (day > int.MaxValue)
            {
               day = (long)int.MaxValue;
            }
            var useTimes = _info.definition.GetUseTimes();
            // The per-use limit is used when maxCount is 0, or when it is below maxCount and
            // _isSetMax is false; otherwise maxCount is used. Example: owning 5 with useTimes 2,
            // maxCount 3 and _isSetMax false gives a max of 2. With _isSetMax true it gives 3.
            if (maxCount == 0 || (useTimes < maxCount && !_isSetMax))
            {
               _counter.maxCount = Mathf.Min((int)day, useTimes);
            }
            else
            {
               _counter.maxCount = Mathf.Min((int)day, maxCount);
            }
            // The counter starts at its maximum.
            _counter.CurrentValue = _counter.maxCount;

            // This runs after the counter is set, so the reward text uses the new value.
            ClassPrivateTool.CallPrivateMethod(source, "OnChangeBack");
            //副本次数道具 显示归属奖励次数
            if (_info.definition.section == DuplicateKeySection)
            {
               // The label is shown before the search, so it stays visible with its earlier text
               // if no income entry of the current fight matches.
               getItemNum.gameObject.SetActive(true);
               var duplicateInfo = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
               // The item's effectNum1 and effectNum2 select the income entry by type and id, and
               // only the first match is used.
               for (int i = 0; i < duplicateInfo.income.Count; i++)
               {
                  if (_info.definition.effectNum1 == duplicateInfo.income[i].type && _info.definition.effectNum2 == duplicateInfo.income[i].id)
                  {
                     long totalMultiple = _info.definition.effectNum3;
                     BatchCounter _counter1 = ClassPrivateTool.GetPrivateField(source, "_counter") as BatchCounter;

                     // The reward per item is the income count times effectNum3, divided by
                     // dropTime and cast to int. Example: count 10, effectNum3 2 and dropTime 4
                     // give 5, so a counter of 3 shows 15.
                     int baseNum = (int)((duplicateInfo.income[i].count * totalMultiple) / duplicateInfo.dropTime);
                     int getNum = baseNum * _counter1.CurrentValue;
                     getItemNum.text = TextUtil.ShowGetNum(getNum);

                     // The icon shows the matched income item with its count label cleared and its
                     // border hidden.
                     getItemIcon = GameObjectPoolManager.iconCache.AddOrGetComponent<Dalnoro.App.UI.CommonIcon>(source.transform.Find("GetNumLabel/icon").gameObject, getItemIcon);
                     UIUtil.UpdateIcon(getItemIcon, (uint)_info.definition.effectNum2, (byte)_info.definition.effectNum1, 0, false, false, 100,
                        null, TipsTriggerType.Begin, (byte)IconTipsType.Item);
                     getItemIcon.numLabel = string.Empty;
                     getItemIcon.isShowBorder = false;
                     break;
                  }                  
               }
               // Duplicate key items return here with the label visible; every other item reaches
               // the hide below.
               return;
            }
            getItemNum.gameObject.SetActive(false);
         }
      }

      [ReplaceFunction]
      static void OnOkButtonClick(BatchUsePanel source, GameObject ob)
      {
         var _info = ClassPrivateTool.GetPrivateField(source, "_info") as Dalnoro.App.Property.ItemInfo;
         var _counter = ClassPrivateTool.GetPrivateField(source, "_counter") as BatchCounter;

         // Items with no info or a zero count go straight to the original handler.
         if (_info != null && _counter.CurrentValue > 0)
         {
            //副本道具
            if (_info.definition.section == DuplicateKeySection)
            {
               // Duplicate key items are consumed through HotItemManager and the panel is hidden;
               // the original handler is not called.
               HotItemManager.UseDuplicateResourceBag(_info, _counter.CurrentValue);
               UIManager.HideModule("BatchUsePanel", true);
               return;
            }

            if (_info.definition.section == CardSection)
            {
               long limitTime = 0;
               uint payid = (uint)_info.definition.effectNum1;
               // limitTime is the day limit, in seconds, of the shopMonthCardId entry equal to
               // effectNum1. It stays 0 when nothing matches.
               for (int i = 0; i < ProjectDefined.GetInstance().shopMonthCardId.Length; i++)
               {
                  if (ProjectDefined.GetInstance().shopMonthCardId[i] == payid)
                  {
                     limitTime = ProjectDefined.GetInstance().shopMonthCardLimit[i] * 24 * 3600;
                     break;
                  }
               }
               uint cardDay = 0;
               //从新服活动获取天数
               var cardActivityList = ActivityManager.GetActivityListByType("card", true);
               for (int i = 0; i < cardActivityList.Count; i++)
               {
                  var aInfo = cardActivityList[i];
                  if (aInfo.definition.childList.Count > 0)
                  {
                     var cardInfo = aInfo.definition.childList[0] as Dalnoro.Defined.ActivityCardDefinition;
                     if (cardInfo.payId == payid)
                     {
                        cardDay = cardInfo.day;
                        break;
                     }
                  }
               }
               if (cardDay == 0)
               {
                  UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("配置错误,不可使用"), 1);
                  return;
               }
               // When no alter date is recorded, the account creation time is used instead.
               var lastDate = Dalnoro.App.Award.AwardManager.GetLastAlterDate(payid);
               if (lastDate == DateTime.MinValue)
               {
                  lastDate = Dalnoro.App.User.UserManager.createdTime;
               }
               // timelong is how many seconds lastDate lies after the server's current time, which
               // is the card time still banked. A value at or over limitTime is refused, and a
               // date already past counts as 0.
               TimeSpan ss3 = lastDate - Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime();
               int timelong = (int)ss3.TotalSeconds;
               if (timelong >= limitTime)
               {
                  UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("累计天数已超过上限,不可使用"), 1);
                  return;
               }
               if (timelong < 0)
               {
                  timelong = 0;
               }

               long maxUseNum = 0;//最大使用数量
               if (limitTime == 0)
               {
                  maxUseNum = 1;
               }
               else
               {
                  // This rounds up. Example: a 30-day limit with 10 days banked leaves 20 days; 20
                  // divided by a cardDay of 7 is 2 with remainder 6, so 3 cards may be used. A
                  // limitTime of 0 allows 1, which is only reachable when lastDate is already
                  // past.
                  maxUseNum = ((limitTime - timelong) / (cardDay * 24 * 3600));
                  if ((limitTime - timelong) % (cardDay * 24 * 3600) != 0)
                  {
                     maxUseNum += 1;
                  }
               }

               // A request over the cap is refused and the cap is shown. Card uses within the cap
               // go on to the original handler.
               if (maxUseNum < _counter.CurrentValue)
               {
                  UIManager.ShowFloatTips(string.Format(Dalnoro.Defined.LangDefined.GetText("累计天数将超过上限,当前最大使用数量:{0}"), maxUseNum), 1);
                  return;
               }
            }
         }

         __Hotfix_OnOkButtonClick.Invoke(source, ob);
      }

      [ReplaceFunction]
      static void OnChangeBack(BatchUsePanel source)
      {
         // After the original runs, the reward label is recomputed with the same formula as InitUI
         // for the current counter value.
         __Hotfix_OnChangeBack.Invoke(source);
         var _info = ClassPrivateTool.GetPrivateField(source, "_info") as Dalnoro.App.Property.ItemInfo;
         if (_info != null && _info.definition.section == DuplicateKeySection)
         {
            var duplicateInfo = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
            for (int i = 0; i < duplicateInfo.income.Count; i++)
            {
               if (_info.definition.effectNum1 == duplicateInfo.income[i].type && _info.definition.effectNum2 == duplicateInfo.income[i].id)
               {
                  long totalMultiple = _info.definition.effectNum3;
                  BatchCounter _counter = ClassPrivateTool.GetPrivateField(source, "_counter") as BatchCounter;
                  int baseNum = (int)((duplicateInfo.income[i].count * totalMultiple) / duplicateInfo.dropTime);
                  int getNum = baseNum * _counter.CurrentValue;

                  getItemNum.text = TextUtil.ShowGetNum(getNum);
                  return;
               }
            }
         }

      }

      [ReplaceFunction]
      static void UseItem(BatchUsePanel source, uint itemId, long count, uint _paramData = 0)
      {
         // Each failed check returns silently without a server call: pre-verification, a known
         // definition, and a count within the definition's use times.
         if (!ItemManager.ItemUseVerify(itemId, count))  //预验证
            return;

         var item = Dalnoro.Defined.ItemDefined.GetInstance().GetItemDefinition(itemId);
         if (item == null)
            return;                                     //道具配置信息为空

         int maxUseCount = item.GetUseTimes();
         if (count > maxUseCount)
            return;                                     //道具使用数量检测
         
         ItemManager.UseItemToServer(itemId, count, _paramData);
      }
   }
}
