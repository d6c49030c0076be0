/*
 * Builds a six-throne showcase panel made of cards, one per child of the scroll view's TweenPos
 * node. Each card is numbered 1 to N in child order and shows the top three entries of a rank
 * list. That list is keyed by the current six-throne handler's rank type and the card's number.
 * Slots with no rank entry get robot info from OldThroneAdropter. If the list is not cached yet,
 * the card requests it and refills its slots when HotfixRankManager.OnRankListBack fires. The
 * panel also wires a help button and a throne switch button, and refreshes that button's state
 * through Tick while the panel is enabled.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Rank;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Module
{
     public class SixThroneShowPanel : IGameHotFixPanelInterface
     {
          /// <summary>
          /// Filled once in Awake in child order; an item's index plus one becomes the position it
          /// receives in Init.
          /// </summary>
          private List<SixThroneThroneShowItem> itemlist = new List<SixThroneThroneShowItem>();
          public UIScrollView sv;
          public UIPanel titlePanel;
          public GameObject helpBtn;
          
          public SwithThroneBtn throneBtn;
          
          public override void Awake()
          {
               maskClickClose = false;
               sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
               titlePanel = transform.Find("UIPanel").GetComponent<UIPanel>();
               helpBtn = transform.Find("UIPanel/Title/HelpButton").gameObject;
               var tf = transform.Find("Scroll View/borad/TweenPos");
               // Every direct child of TweenPos becomes a card, so the number of cards equals that
               // node's child count.
               for (int i = 0; i < tf.childCount; i++)
               {
                    var item = tf.GetChild(i).GetOrAddHotfixItemComponent<SixThroneThroneShowItem>();
                    itemlist.Add(item);
               }
               throneBtn = transform.Find("UIPanel/_anotherBtn").GetOrAddHotfixItemComponent<SwithThroneBtn>();
               // Gives the scroll view's panel order 3 and the title panel order 5, so the title
               // keeps the higher order of the two.
               sv.GetComponent<UIPanel>().UpdatePanelOrder(3);
               titlePanel.UpdatePanelOrder(5);
          }

          /// <summary>
          /// Depends on Awake having filled itemlist. With four cards, they receive positions 1, 2,
          /// 3 and 4.
          /// </summary>
          public override void Init(object obj = null, bool isResume = false)
          {
               for (int i = 0; i < itemlist.Count; i++)
               {
                    itemlist[i].Init(i + 1);
               }
          }

          public override void Start()
          {
              
          }

          public override void OnDestory()
          {
              
          }

          public override void OnClose(GameObject button = null)
          {
           
          }

          /// <summary>
          /// Each handler added here is removed with the same delegate in OnDisable, so repeated
          /// enable/disable cycles do not stack duplicate handlers or tick callbacks.
          /// </summary>
          public override void OnEnable()
          {
               UIEventListener.Get(helpBtn).onClick += OnClickHelpBtn;
               UIEventListener.Get(throneBtn.gameObject).onClick += OnClickThroneBtn;
               Tick.AddSecondsInvoke(RefreshTime);
          }

          public override void OnDisable()
          {
               UIEventListener.Get(helpBtn).onClick -= OnClickHelpBtn;
               UIEventListener.Get(throneBtn.gameObject).onClick -= OnClickThroneBtn;
               Tick.RemoveSecondsInvoke(RefreshTime);
          }

          private void RefreshTime()
          {
               // Reads ThroneNewManager.curHandler on every call, so the button follows whichever
               // handler is current at that moment.
               ThroneNewHelper.SetBtnStateByCurManager(throneBtn,ThroneNewManager.curHandler);
          }

          void OnClickHelpBtn(GameObject go)
          {
               // The help text id comes from the current handler, is resolved through TextDefined,
               // and the resulting text is passed as DesPanel's argument.
               UIManager.ShowModule("DesPanel",
                    TextDefined.GetInstance().GetDefinition(ThroneNewManager.curHandler.helpTextId));
          }

          void OnClickThroneBtn(GameObject go)
          {
               // Nothing happens when the SixThrone function is not open for the player.
               if (LevelOpenVerify.IsOpen(FuncFixedId.SixThrone, true))
               {
                    // This panel is hidden during the cut-screen transition, and opening the
                    // three-throne split module is deferred to the callback that CutTheScreenPanel
                    // runs.
                    CutTheScreenPanelOpenParam param = new CutTheScreenPanelOpenParam();
                    param.hidePanels = new string[]{HotfixUIModuleName.SixThroneShowPanel};
                    param.OpenPanel = () =>
                    {
                         ThroneNewHelper.TryOpenThreeThroneSplitModule(true);
                    };
                    UIManager.ShowModule(HotfixUIModuleName.CutTheScreenPanel,param);
               }
          }
     }

     /// <summary>
     /// One showcase card: three rank slots plus a button that opens the full score ranking for
     /// this card's position.
     /// </summary>
     public class SixThroneThroneShowItem : IGameHotFixItemInterface
     {
          public List<SixThroneShowRankItem> itemList = new List<SixThroneShowRankItem>();
          public GameObject rankBtn;
          /// <summary>
          /// 1-based position set by Init. It is sent as the extra parameter of rank requests and
          /// compared with exParm in responses.
          /// </summary>
          int pos;
          public override void Awake()
          {
               // Looks up children named Rank1, Rank2 and Rank3, so itemList always holds three
               // slots in that order.
               for (var i = 1; i <= 3; i++)
               {
                    SixThroneShowRankItem rankItem =
                         transform.Find("Rank" + i).GetOrAddHotfixItemComponent<SixThroneShowRankItem>();
                    itemList.Add(rankItem);
               }

               rankBtn = transform.Find("rankBtn").gameObject;
          }

          /// <summary>
          /// When the list is cached, slot i gets list entry i only if the list has more than i
          /// entries; otherwise it gets a robot placeholder. Example: with two entries, slots 0 and
          /// 1 show real players and slot 2 shows a robot.
          /// </summary>
          public void Init(int type)
          {
               pos = type;
               if (HotfixRankManager.HasRankListData((RankType) ThroneNewManager.curSixThroneHandler.RankType, pos))
               {
                    HotfixRankList info = HotfixRankManager.GetList((RankType) ThroneNewManager.curSixThroneHandler.RankType,pos);
                    for (var i = 0; i < itemList.Count; i++)
                    {
                         SixThroneShowRankItem rankItem = itemList[i];
                         if (info != null && info.info != null && info.info.list != null && info.info.list.Count > i)
                         {
                              rankItem.Init(info.info.list[i]);
                         }
                         else
                         {
                              rankItem.Init(OldThroneAdropter.GetRobotInfo(ThroneNewManager.curSixThroneHandler));
                         }
                    }
               }
               else
               {
                    // Until the response arrives, every slot shows the robot placeholder;
                    // OnRankListBack replaces them with the real entries.
                    HotfixRankManager.RequestRankList((RankType) ThroneNewManager.curSixThroneHandler.RankType,pos);
                    for (int i = 0; i < itemList.Count; i++)
                    {
                         itemList[i].Init(OldThroneAdropter.GetRobotInfo(ThroneNewManager.curSixThroneHandler));
                    }
               }
          }

          public override void OnEnable()
          {
               UIEventListener.Get(rankBtn).onClick += OnClickRankBtn;
               // Every enabled card subscribes to the same event, so each one sees every response
               // and must filter for its own.
               HotfixRankManager.OnRankListBack += OnRankListBack;
          }

          public override void OnDisable()
          {
               UIEventListener.Get(rankBtn).onClick -= OnClickRankBtn;
               HotfixRankManager.OnRankListBack -= OnRankListBack;
          }

          public override void OnDestory()
          {
              
          }

          public override void Start()
          {
             
          }
          
           /// <summary>
           /// Accepts only responses whose exParm equals this card's position and whose rank type
           /// equals the six-throne handler's. It then reads the list back from the cache and fills
           /// slots exactly as Init does.
           /// </summary>
           void OnRankListBack(HotfixRankList obj)
          {
               if (obj.exParm == pos && (uint)obj.info.Type == ThroneNewManager.curSixThroneHandler.RankType)
               {
                    if (HotfixRankManager.HasRankListData((RankType) ThroneNewManager.curSixThroneHandler.RankType, pos))
                    {
                         HotfixRankList info = HotfixRankManager.GetList((RankType) ThroneNewManager.curSixThroneHandler.RankType,pos);
                         for (var i = 0; i < itemList.Count; i++)
                         {
                              SixThroneShowRankItem rankItem = itemList[i];
                              if (info != null && info.info != null && info.info.list != null &&
                                  info.info.list.Count > i)
                              {
                                   rankItem.Init(info.info.list[i]);
                              }
                              else
                              {
                                   rankItem.Init(
                                        OldThroneAdropter.GetRobotInfo(ThroneNewManager.curSixThroneHandler));
                              }
                         }
                    }
               }
          }
          /// <summary>
          /// The panel argument is an object array in this order: the current handler's rank type,
          /// a localized title from GetText, and this card's position.
          /// </summary>
          void OnClickRankBtn(GameObject go)
          {
               UIManager.ShowModule(HotfixUIModuleName.ThroneScoreRankPanel,
                    new object[]{ThroneNewManager.curHandler.RankType, "积分排行".GetText(),pos});
          }
     }

     /// <summary>
     /// One rank slot showing a name and a head icon. It can be filled from a server RankInfo or
     /// from a UserInfo, as used for robots.
     /// </summary>
     public class SixThroneShowRankItem : IGameHotFixItemInterface
     {
          IconLoad headIcon;
          private UILabel nickNameLabel;
          /// <summary>
          /// Held only so RefreshUI can redraw it; the UserInfo overload of Init does not change
          /// it.
          /// </summary>
          private RankInfo _info;
        
         

          public override void Awake()
          {
               headIcon = transform.Find("Icon").AddComponent<IconLoad>();
               nickNameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
          }

          public void Init(RankInfo info)
          {
               _info = info;
               RefreshUI();
          }
          
          /// <summary>
          /// Writes the label and icon directly without storing anything, so a later RefreshUI
          /// redraws the last RankInfo, if any.
          /// </summary>
          public void Init(UserInfo userInfo)
          {
               nickNameLabel.text = userInfo.nickName;
               // The head id is mapped to a hero resource id. A non-empty headPath is used as the
               // load path; otherwise "Icon/Unit" is used.
               uint  iconId = CustomizeShowDefined.GetInstance().GetResId(CustomizeShowType.Hero, userInfo.headId);
               var unitDefinition = UnitDefined.GetInstance().GetUnitDefinition(iconId);
               if (!string.IsNullOrEmpty(userInfo.headPath))
               {
                    headIcon.Init(userInfo.headPath, iconId);
               }else{
                    headIcon.Init("Icon/Unit", iconId);
               }
          }

          /// <summary>
          /// After _info is nulled, RefreshUI writes nothing, so the slot keeps whatever name and
          /// icon it last displayed.
          /// </summary>
          public void Clear()
          {
               _info = null;
               RefreshUI();
          }

          public void RefreshUI()
          {
               if (_info != null)
               {
                    nickNameLabel.text = _info.name;
                    // Uses the same icon mapping as the UserInfo overload, but with headImgId.
                    uint iconId = CustomizeShowDefined.GetInstance().GetResId(CustomizeShowType.Hero, _info.headImgId);
                    var unitDefinition = UnitDefined.GetInstance().GetUnitDefinition(iconId);
                    if (!string.IsNullOrEmpty(_info.headPath))
                    {
                         headIcon.Init(_info.headPath, iconId);
                    }else{
                         headIcon.Init("Icon/Unit", iconId);
                    }
               }
          }

          public override void OnEnable()
          {
          }

          public override void OnDisable()
          {
          }

          public override void OnDestory()
          {
          }

          public override void Start()
          {
          }
     }

}
