/*
 * Extends the battle info panel. Awake attaches two HotfixItem sub panels that Init refreshes each
 * time. RefreshArua recomputes active auras from the fighting units. The start effect is shown
 * once and hidden by a Tick timeout, and the pause, speed and skip buttons get their own handling.
 * _panel tracks the enabled panel between OnEnable and OnDisable, so the argument-less timeout
 * callback can reach it. Several replacements here never call the original, so their behavior
 * comes only from this code.
 */
using wxb;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using System.Collections.Generic;
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.App.Scene;
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.Enums;
using System;
using Dalnoro.App.Duplicate;

namespace Dalnoro.Hotfix
{
   [AutoInitAndRelease]
   [ReplaceType(typeof(Dalnoro.Module.BattleInfoPanel))]
   class HotBattleInfoPanel
   {
      /// <summary>
      /// This is set in OnEnable and cleared in OnDisable, and it is read only by AddTimeoutInvoke.
      /// </summary>
      static BattleInfoPanel _panel;
      static wxb.Hotfix __Hotfix_Awake;
      static wxb.Hotfix __Hotfix_Init;
      static wxb.Hotfix __Hotfix_OnTimeScaleChange;
      static wxb.Hotfix __Hotfix_RefreshStop;
      static wxb.Hotfix __Hotfix_OnEnable;
      static wxb.Hotfix __Hotfix_OnDisable;
      static wxb.Hotfix __Hotfix_OnSkipBtnClick;

      [ReplaceFunction]
      static void Awake(BattleInfoPanel source)
      {
         __Hotfix_Awake.Invoke(source);

         //英雄循路技能图标
         var heroPathSkill = source.transform.Find("TopLeftContainer/Grid/HeroPathSkill").AddComponent<HotfixItem>();
         // hotfixName must name HeroPathRoadSubPanelSkill, because RefreshHeroPathSkillIcon casts
         // the item's panel to that type.
         heroPathSkill.hotfixName = nameof(HeroPathRoadSubPanelSkill);
         heroPathSkill.InitAwake();

         //怪物和波次信息
         var extend = source.transform.Find("TopRightContainer/Ex").AddComponent<HotfixItem>();
         extend.InitWithHotfixName(nameof(BattleInfoPanelEx));
      }

      /// <summary>
      /// 激活光环排除过时的光环
      /// </summary>
      /// <param name="source"></param>
      /// <param name="auraItem"></param>
      /// <param name="unitList"></param>
      [ReplaceFunction]
      static void RefreshArua(BattleInfoPanel source, BattleAuraItem auraItem, List<Dalnoro.App.Fight.FightUnitInfo> unitList)
      {
         int group = -1;
         List<AuraDefinition> defList = new List<AuraDefinition>();
         List<int> groupList = new List<int>(); // 重复的光环组。
         List<HeroInfo> hList = new List<HeroInfo>();
         // With fewer units than AuraDefined's minHeroNum, no aura is active, but the hero list is
         // still passed to the item.
         if (unitList.Count >= AuraDefined.GetInstance().minHeroNum)
         {
            // csdic counts heroes per camp, and camp counts distinct camps. Units without heroInfo
            // are skipped here but still count toward unitList.Count for allNum.
            var csdic = new Dictionary<byte, int>();
            int camp = 0;
            for (int i = 0; i < unitList.Count; i++)
            {
               var heroInfo = unitList[i].heroInfo;
               if (heroInfo != null)
               {
                  hList.Add(heroInfo);
                  if (csdic.ContainsKey(heroInfo.definition.camp))
                  {
                     csdic[heroInfo.definition.camp]++;
                  }
                  else
                  {
                     csdic[heroInfo.definition.camp] = 1;
                     camp++;
                  }
               }
            }

            var auraDefs = AuraDefined.GetInstance().list;
            List<AuraDefinition> glist = new List<AuraDefinition>();
            for (int j = 0; j < auraDefs.Count; j++)
            {
               var aDef = auraDefs[j];
               bool all = false;
               // An aura qualifies when it needs no more camps than are present, the unit count
               // reaches allNum, and each needed camp has at least its needNum heroes. Example:
               // needCamp [1, 2] with needNum [2, 1] qualifies when there are 3 heroes of camp 1
               // and 1 of camp 2.
               if (aDef.needCamp.Length <= camp && aDef.allNum <= unitList.Count)
               {
                  all = true;
                  for (int k = 0; k < aDef.needCamp.Length; k++)
                  {
                     if (!csdic.ContainsKey(aDef.needCamp[k]) || csdic[aDef.needCamp[k]] < aDef.needNum[k])
                     {
                        all = false;
                        break;
                     }
                  }
               }
               if (group != aDef.group)
               {
                  group = aDef.group;
               }

               // Only one aura per group is kept. A qualifying aura replaces a kept one of the
               // same group only if its id is higher, so ids 5 and 8 in one group leave 8.
               if (all)
               {
                  bool addBool = false;
                  if (defList.Count == 0)
                  {
                     addBool = true;
                  }
                  else
                  {
                     var def = defList.Find((AuraDefinition def1) =>
                     {
                        return def1.group == aDef.group;
                     });

                     if (def != null)
                     {
                        if (def.id < aDef.id)
                        {
                           defList.Remove(def);
                           addBool = true;
                        }
                     }
                     else
                     {
                        addBool = true;
                     }
                  }
                  if (addBool)
                  {
                     defList.Add(aDef);
                  }
               }
            }
            auraItem.Init(defList, hList);
         }
         else
            auraItem.Init(null, hList);
      }

      /// <summary>
      /// 开始动画也要播放
      /// </summary>
      /// <param name="source"></param>
      [ReplaceFunction]
      static void OnFightSetStartFirst(BattleInfoPanel source)
      {
         // The _isShowEffect flag makes the start effect show once, and AddTimeoutInvoke hides it
         // when the Tick timeout fires.
         if (!(bool)ClassPrivateTool.GetPrivateField(source, "_isShowEffect"))
         {
            ClassPrivateTool.SetPrivateField(source, "_isShowEffect", true);
            var _startEffect = ClassPrivateTool.GetPrivateField(source, "_startEffect") as GameObject;
            _startEffect.SetActive(true);
            Qingame.Utils.Tick.AddTimeoutInvoke(AddTimeoutInvoke, 1);
         }

         GameObject _skipButton = ClassPrivateTool.GetPrivateField(source, "_skipButton") as GameObject;
         var _fightInfo = ClassPrivateTool.GetPrivateField(source, "_fightInfo") as SceneFightInfo;
         // The skip button shows when the fight info allows skipping or the scene is an ordeal
         // fight.
         if ((_fightInfo != null && _fightInfo.isShowSkip) || SceneManager.currentType == SceneType.OrdealFight)
         {
            _skipButton.SetActive(true);
            return;
         }
         _skipButton.SetActive(false);
      }

      private static void AddTimeoutInvoke()
      {
         // This goes through _panel because the timeout callback carries no panel. It does nothing
         // once the panel is disabled or inactive.
         if (_panel != null && _panel.gameObject != null && _panel.gameObject.activeInHierarchy)
         {
            var _startEffect = ClassPrivateTool.GetPrivateField(_panel, "_startEffect") as GameObject;
            _startEffect.SetActive(false);
         }
      }

      /// <summary>
      /// 跳过特效
      /// </summary>
      /// <param name="source"></param>
      [ReplaceFunction]
      static void SetAllEffect(BattleInfoPanel source)
      {

      }

      [ReplaceFunction]
      public static void Init(BattleInfoPanel source, object obj = null, bool isResume = false)
      {
         // After the original Init, the speed button and hero path icon are refreshed.
         __Hotfix_Init.Invoke(source, obj, isResume);
         RefreshSpeedBtn(source);
         RefreshHeroPathSkillIcon(source);

         var _skipButton = ClassPrivateTool.GetPrivateField(source, "_skipButton") as GameObject;
         // The skip button is hidden here, and OnFightSetStartFirst later decides whether to show
         // it.
         _skipButton.SetActive(false);
         HotfixItem extend = source.transform.Find("TopRightContainer/Ex").GetComponent<HotfixItem>();
         // The extension is refreshed only when its HotfixItem holds a BattleInfoPanelEx.
         if (extend.panel is BattleInfoPanelEx)
         {
            (extend.panel as BattleInfoPanelEx).Init();
         }
      }

      [ReplaceFunction]
      static void OnTimeScaleChange(BattleInfoPanel source, float obj)
      {
         __Hotfix_OnTimeScaleChange.Invoke(source, obj);
         RefreshSpeedBtn(source);
      }

      /// <summary>
      /// Shows the Erbei child while double speed is on and Yibei otherwise. A missing child is
      /// skipped.
      /// </summary>
      public static void RefreshSpeedBtn(BattleInfoPanel source)
      {
         GameObject _speedButton = ClassPrivateTool.GetPrivateField(source, "_speedButton") as GameObject;
         _speedButton.transform.Find("Erbei")?.gameObject.SetActive(TimeScaleManager.isFightSpeed2);
         _speedButton.transform.Find("Yibei")?.gameObject.SetActive(!TimeScaleManager.isFightSpeed2);
      }

      /// <summary>
      /// 设置停止状态
      /// </summary>
      /// <param name="source"></param>
      [ReplaceFunction]
      public static void RefreshStop(BattleInfoPanel source)
      {
      }

      [ReplaceFunction]
      public static void OnStopButton(BattleInfoPanel source, GameObject go)
      {
         // The original stop handler does not run; instead the battle is paused and the pause
         // panel opens.
         TimeScaleManager.Pause();
         UIManager.ShowModule(HotfixUIModuleName.BattlePausePanel);

      }

      [ReplaceFunction]
      static void OnEnable(BattleInfoPanel panel)
      {
         __Hotfix_OnEnable.Invoke(panel);
         _panel = panel;
      }

      [ReplaceFunction]
      static void OnDisable(BattleInfoPanel panel)
      {
         __Hotfix_OnDisable.Invoke(panel);
         _panel = null;
         // Cancelling the pending timeout keeps it from firing after the panel is disabled.
         Qingame.Utils.Tick.RemoveTimeoutInvoke(AddTimeoutInvoke);
      }

      /// <summary>
      /// 英雄路技能图标刷新
      /// </summary>
      /// <param name="source"></param>
      private static void RefreshHeroPathSkillIcon(BattleInfoPanel source)
      {
         var _fightInfo = ClassPrivateTool.GetPrivateField(source, "_fightInfo") as SceneFightInfo;
         var heroPathSkill = source.transform.Find("TopLeftContainer/Grid/HeroPathSkill").GetComponent<HotfixItem>();
         heroPathSkill.gameObject.SetActive(false);
         // The skill icon shows only for fights whose fightWayType is 16, and its sub panel is
         // initialized then.
         if (_fightInfo != null && _fightInfo.fightWayType == 16)
         {
            heroPathSkill.gameObject.SetActive(true);
            (heroPathSkill.panel as HeroPathRoadSubPanelSkill).Init();
         }
      }

      [ReplaceFunction]
      private static void OnConfirm(BattleInfoPanel source, object obj)
      {
         // Confirming dispatches the fight skip directly.
         FightManager.DispatchFightSkip();
      }

      /// <summary>
      /// 提示要求级别
      /// </summary>
      /// <param name="source"></param>
      /// <param name="go"></param>
      [ReplaceFunction]
      static void OnSkipBtnClick(BattleInfoPanel source, GameObject go)
      {
         __Hotfix_OnSkipBtnClick.Invoke(source, go);
         // After the original handler, a tip naming both thresholds appears when all of these
         // hold: the scene is not an ordeal fight, there is no time skip, and both the user's
         // level and VIP level are below their settings.
         if (SceneManager.currentType != SceneType.OrdealFight && !FightManager.isTimeSkip && Dalnoro.App.User.UserManager.level < ProjectDefined.GetInstance().fightSkipLevel
            && Dalnoro.App.User.UserManager.vipLevel < HotProjectDefined.fightSkipVip) //这里跟策划确认是可以寄生单个vip的权限
         {
            UIManager.ShowFloatTips(string.Format(LangDefined.GetText("战斗跳过需{0}级或VIP{1}开启"), ProjectDefined.GetInstance().fightSkipLevel, HotProjectDefined.fightSkipVip), 1);
         }
      }
   }
}
