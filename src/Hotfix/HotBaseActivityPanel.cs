/*
 * Adjusts BaseActivityPanel's resource toolbar and hero model placement around the original
 * methods, and reads the panel's private members by name through ClassPrivateTool. ResInit either
 * skips the original entirely or runs it and then moves the toolbar, depending on the activity
 * definition's type and panel name. SetHeroModel lets the original build the model first, then
 * places its container from an optional "modelOffset" entry in the definition's passHotData.
 */
using UnityEngine;
using wxb;
using Dalnoro.App.Property;
using Dalnoro.App.Activity;
using Dalnoro.Module;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
   [AutoInitAndRelease]
   [ReplaceType(typeof(Dalnoro.Module.BaseActivityPanel))]
   class HotBaseActivityPanel
   {
      static wxb.Hotfix __Hotfix_ResInit;
      static wxb.Hotfix __Hotfix_SetHeroModel;

      [ReplaceFunction]
      static void ResInit(BaseActivityPanel panel)
      {
         // Activities whose type is shop, MonoPoly or GoldenEggs skip the whole body, so the
         // original ResInit never runs for them. A null activityInfo or definition takes the inner
         // path.
         if (null == panel.activityInfo || null == panel.activityInfo.definition
            || (panel.activityInfo.definition.type != "shop" && panel.activityInfo.definition.type != HotfixActivityType.MonoPoly
            && panel.activityInfo.definition.type != HotfixActivityType.GoldenEggs)
            )
         {
            // ActivityDragonPrizePanel activities also get no toolbar setup here.
            if (panel.activityInfo?.definition?.panelName == typeof(ActivityDragonPrizePanel).Name)//龙神宝藏（进阶）
            {
               //dlg 子面板会置空
            }
            else
            {
               __Hotfix_ResInit.Invoke(panel);
               // The toolbar is moved only after the original ResInit has run. If the private
               // field is missing, nothing is moved.
               Transform _resToolBar = ClassPrivateTool.GetPrivateField(panel, "_resToolBar") as Transform;
               if (_resToolBar != null)
               {
                  _resToolBar.localPosition = new Vector3(500, 316);
               }
            }
         }
         
      }

      [ReplaceFunction]
      static void SetHeroModel(BaseActivityPanel panel)
      {
         __Hotfix_SetHeroModel.Invoke(panel);
         UIUnitResView _nullRes = ClassPrivateTool.GetPrivateField(panel, "_nullRes") as UIUnitResView;
         ActivityInfo _activityInfo = ClassPrivateTool.GetPrivateField(panel, "_activityInfo") as ActivityInfo;
         if (_nullRes != null && _activityInfo != null)
         {
            if (_activityInfo.definition.passHotData.ContainsKey("modelOffset"))
            {
               GameObject _modelContainer = ClassPrivateTool.GetPrivateField(_nullRes, "_modelContainer") as GameObject;
               int[] _modelOffset = _activityInfo.definition.passHotData["modelOffset"].ToIntArray();
               if (_modelContainer != null)
               {
                  // Example: modelOffset [100, 50] with a _nullRes scale of (2, 0.5) gives a
                  // container position of (50, 100, 0). An offset with fewer than two values, or a
                  // zero scale on either axis, resets the container to the origin instead of
                  // dividing.
                  if (_modelOffset != null && _modelOffset.Length > 1 && _nullRes.transform.localScale.x != 0 && _nullRes.transform.localScale.y != 0)
                  {
                     float xx = _modelOffset[0] / _nullRes.transform.localScale.x;
                     float yy = _modelOffset[1] / _nullRes.transform.localScale.y;
                     _modelContainer.transform.localPosition = new Vector3(xx, yy, 0f);
                  }
                  else
                  {
                     _modelContainer.transform.localPosition = Vector3.zero;
                  }
               }
            }
            else
            {
               // Without a modelOffset entry, the container always goes back to the origin.
               GameObject _modelContainer = ClassPrivateTool.GetPrivateField(_nullRes, "_modelContainer") as GameObject;
               if (_modelContainer != null)
               {
                  _modelContainer.transform.localPosition = Vector3.zero;
               }
            }
         }
      }

   }
}
