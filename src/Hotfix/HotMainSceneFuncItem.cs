/*
 * Changes how Module.MainSceneFuncItem entries on the main scene behave by replacing several of
 * its methods with static versions that take the item as their first argument. These versions read
 * the item's private fields (_def, _timeLabel, _stateLabel, _nameLabel, _bgSprite) by name through
 * ClassPrivateTool. Several of them add special cases and then hand off to the replaced method's
 * own behavior through the matching __Hotfix_ handle. Init links an optional "Extend" child to a
 * MainSceneFuncItemExtend panel that SetTime later drives, and then renames two function entries.
 * OnLevelUpgrade chooses between the open, not-open and hidden looks, and the help button handler
 * that OnEnable and OnDisable add and remove opens the definition that RefreshNotOpen stores.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.AncientWars;
using Dalnoro.App.FairArena;
using Dalnoro.App.Notify;
using Dalnoro.App.SnowZone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Each [ReplaceFunction] method below stands in for the same-named method of
    /// Module.MainSceneFuncItem. The string field names passed to GetPrivateField must match that
    /// type's private fields exactly, because the results are cast with "as" or a direct cast.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.MainSceneFuncItem))]
    class HotMainSceneFuncItem
    {
        // MainSceneFunItem
        static wxb.Hotfix __Hotfix_SetTime;
        /// <summary>
        /// These are handles to the replaced methods' own bodies. Invoking one with the same
        /// arguments runs the stock behavior, and that is how the overrides below fall back or
        /// chain.
        /// </summary>
        static wxb.Hotfix __Hotfix_AddRedPoint;
        static wxb.Hotfix __Hotfix_OnItemClick;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnLevelUpgrade;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;

        /// <summary>
        /// When the item has an "Extend" child whose HotfixItem panel is a MainSceneFuncItemExtend,
        /// which Init sets up, the countdown is handed to that panel. Without an Extend child, the
        /// stock time label is hidden instead.
        /// </summary>
        [ReplaceFunction]
        static void SetTime(Module.MainSceneFuncItem item, Dalnoro.Enums.TrialPanelEnum id)
        {
            var ext = item.transform.Find("Extend");
            if (ext != null)
            {
                var hf = ext.GetComponent<Module.HotfixItem>();
                // An Extend child with no HotfixItem, no panel, or a panel of another type does
                // nothing here, so the time label keeps its current state.
                if (hf != null && hf.panel != null)
                {
                    var extend = hf.panel as Module.MainSceneFuncItemExtend;
                    if (extend != null)
                    {
                        extend.SetTime();

                    }
                }
            }
            else
            {
                // This branch only runs for items with no Extend child, so such items never show
                // the stock countdown after SetTime.
                var _timeLabel = ClassPrivateTool.GetPrivateField(item, "_timeLabel") as UILabel;
                _timeLabel.gameObject.SetActive(false);
            }


        }

        /// <summary>
        /// Picks a notify type from the item's definition and shows a NotifyRoundTip widget
        /// attached to obj. The widget key is the type number followed by "MainScenePanel", so
        /// jumpId 89 gives nType 10041 and the key "10041MainScenePanel". The chain stops at the
        /// first match. The first six tests check jumpId and the rest check id, so a definition
        /// that matches a jumpId case never reaches the id tests. Anything unmatched falls back to
        /// the stock AddRedPoint.
        /// </summary>
        [ReplaceFunction]
        static void AddRedPoint(Module.MainSceneFuncItem item, UnityEngine.GameObject obj)
        {
            // This is a direct cast, not "as". A _def of another type throws InvalidCastException
            // here, and a null _def fails at the first jumpId read.
            TrialPanelDefinition _def = (TrialPanelDefinition)ClassPrivateTool.GetPrivateField(item, "_def");

            if (_def.jumpId == 89)//通天塔
            {
                var nType = 10041;
                NotifyInfo nInfo = new NotifyInfo();
                nInfo.attachObject = obj;
                nInfo.type = nType;

                UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
            }
            else if (_def.jumpId == 35)//兽潮
            {
                var nType = 10061;
                NotifyInfo nInfo = new NotifyInfo();
                nInfo.attachObject = obj;
                nInfo.type = nType;

                UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
            }
            else if (_def.jumpId == 91)//壁垒
            {
                var nType = 10045;
                NotifyInfo nInfo = new NotifyInfo();
                nInfo.attachObject = obj;
                nInfo.type = nType;

                UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
            }
            else if (_def.jumpId == 6)//师门
            {
                var nType = 10064;
                NotifyInfo nInfo = new NotifyInfo();
                nInfo.attachObject = obj;
                nInfo.type = nType;

                UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
            }
            else if (_def.jumpId == 63)//修仙副本
            {
                var nType = 10095;
                NotifyInfo nInfo = new NotifyInfo();
                nInfo.attachObject = obj;
                nInfo.type = nType;

                UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
            }
            else if (_def.jumpId == 104)//锻造
            {
                var nType = 10074;
                NotifyInfo nInfo = new NotifyInfo();
                nInfo.attachObject = obj;
                nInfo.type = nType;

                UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
            }
            else if ((uint)_def.id == 31)//公平竞技场
            {
                var nType = 10072;
                NotifyInfo nInfo = new NotifyInfo();
                nInfo.attachObject = obj;
                nInfo.type = nType;

                UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
            }
            else if ((uint)_def.id == 32)//战争学院
            {
                var nType = 10085;
                NotifyInfo nInfo = new NotifyInfo();
                nInfo.attachObject = obj;
                nInfo.type = nType;

                UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
            }
            else if ((uint)_def.id == 33)//雪域仙尘
            {
                var nType = 10110;
                NotifyInfo nInfo = new NotifyInfo();
                nInfo.attachObject = obj;
                nInfo.type = nType;

                UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
            }
            else if ((uint)_def.id == 34)//上古王座(3服分组)
            {
                // For id 34, a red point is shown only when the main-panel handler is
                // ThroneNewManager.SplitServerManager. With any other handler nothing is shown,
                // and unlike unmatched ids it does not fall back to the stock AddRedPoint.
                if (ThroneNewHelper.GetMainPanelShow() == ThroneNewManager.SplitServerManager)
                {
                    var nType = 10108;
                    NotifyInfo nInfo = new NotifyInfo();
                    nInfo.attachObject = obj;
                    nInfo.type = nType;

                    UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
                }
            }
            else if ((uint)_def.id == 27)//星河战场
            {
                var nType = 10117;
                NotifyInfo nInfo = new NotifyInfo();
                nInfo.attachObject = obj;
                nInfo.type = nType;

                UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
            }
            else if ((uint)_def.id == 1)//世界BOSS
            {
                var nType = 10118;
                NotifyInfo nInfo = new NotifyInfo();
                nInfo.attachObject = obj;
                nInfo.type = nType;

                UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
            }
            else if ((uint)_def.id == 4)//竞技场
            {
                var nType = 10120;
                NotifyInfo nInfo = new NotifyInfo();
                nInfo.attachObject = obj;
                nInfo.type = nType;
                UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
            }
            else if ((uint)_def.id == 35)//封妖
            {
                var nType = 10121;
                NotifyInfo nInfo = new NotifyInfo();
                nInfo.attachObject = obj;
                nInfo.type = nType;

                UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
            }
            else if ((uint)_def.id == 36)//界外世界
            {
                var nType = 10125;
                NotifyInfo nInfo = new NotifyInfo();
                nInfo.attachObject = obj;
                nInfo.type = nType;

                UIManager.ShowWidget("NotifyRoundTip", nType.ToString() + "MainScenePanel", nInfo);
            }
            else
            {
                __Hotfix_AddRedPoint.Invoke(item, obj);
            }

        }
        /// <summary>
        /// Gates clicks for ids 31, 32 and 36 before the stock click runs. Each first needs its
        /// function level-open by _def.funcId and then passes its own manager check. A failed check
        /// returns without calling the stock handler, and only id 32 tells the player why with a
        /// float tip. All other ids go straight to the stock click.
        /// </summary>
        [ReplaceFunction]
        static void OnItemClick(Module.MainSceneFuncItem item, GameObject go)
        {
            var _def = ClassPrivateTool.GetPrivateField(item, "_def") as Dalnoro.Defined.TrialPanelDefinition;
            if ((uint)item.id == 31)
            {
                if (!LevelOpenVerify.IsOpen((FuncFixedId)_def.funcId)) //公平竞技场
                {
                    return;
                }
                if (!FairArenaManager.IsOpen())
                {
                    return;
                }
            }
            else if ((uint)item.id == 32)
            {
                if (!LevelOpenVerify.IsOpen((FuncFixedId)_def.funcId))//战争学院
                {
                    return;
                }

                if (!AncientWarsManager.IsOpenTime())
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("当前不在开放期间"), 1.0f);

                    return;
                }
            }
            else if ((uint)item.id == 36)//界外世界
            {
                if (!LevelOpenVerify.IsOpen((FuncFixedId)_def.funcId))
                {
                    return;
                }
                if (!Dalnoro.App.OtherWorld.OtherWorldManager.IsOpen())
                {
                    return;
                }
                // For id 36 this path applies when room data is missing or box data is not enough,
                // the event is not flagged as not started, and server time has reached
                // fightStartTime. The manager is then re-initialised and CheckTime receives a
                // callback that reruns the stock click. If CheckTime returns true, this call ends
                // and the click is left to that callback. Otherwise the click continues below.
                if (Dalnoro.App.OtherWorld.OtherWorldManager.roomInfo == null || !Dalnoro.App.OtherWorld.OtherWorldManager.boxDataEnough)
                {
                    if (!Dalnoro.App.OtherWorld.OtherWorldManager.isNotStart)
                    {
                        var def = Dalnoro.App.OtherWorld.OtherWorldManager.GetNowDef();
                        // A null current definition skips the re-init and lets the stock click run
                        // at once.
                        if (def != null && TimeManager.GetServerLocalDateTime() >= def.fightStartTime)
                        {
                            Dalnoro.App.OtherWorld.OtherWorldManager.Init();
                            if (HotSocketConnection.CheckTime(go.gameObject, () => { __Hotfix_OnItemClick.Invoke(item, go); }, def.fightStartTime))
                            {
                                return;
                            }

                        }
                    }
                }
            }
            __Hotfix_OnItemClick.Invoke(item, go);
        }
        /// <summary>
        /// Before the stock Init, this adds a HotfixItem to the Extend child if one is missing. It
        /// creates the MainSceneFuncItemExtend panel only when none exists yet, so repeat calls
        /// reuse it. It then passes the item's private time and state labels to the panel and
        /// initialises the panel with def.
        /// </summary>
        [ReplaceFunction]
        public static void Init(Module.MainSceneFuncItem item, TrialPanelDefinition def)
        {
            var ext = item.transform.Find("Extend");
            if (ext != null)
            {
                var hf = ext.GetComponent<Module.HotfixItem>();
                if (hf == null)
                {
                    hf = ext.AddComponent<Module.HotfixItem>();
                }
                if (hf.panel == null)
                {
                    hf.InitWithHotfixName(typeof(Module.MainSceneFuncItemExtend).Name);
                }
                var extend = hf.panel as Module.MainSceneFuncItemExtend;
                if (extend != null)
                {
                    extend.timeLabel = ClassPrivateTool.GetPrivateField(item, "_timeLabel") as UILabel;
                    extend.stateLabel = ClassPrivateTool.GetPrivateField(item, "_stateLabel") as UILabel;
                    extend.Init(def);
                }
            }

            // The stock Init runs after the extension is set up and before RefreshSnowShow, so the
            // renaming below is applied last.
            __Hotfix_Init.Invoke(item, def);

            RefreshSnowShow(item);
        }

        /// <summary>
        /// Reruns item.Init with the definition the item already holds, which refreshes the
        /// extension and the name label. It does nothing if no definition has been stored yet.
        /// </summary>
        public static void HotInit(Module.MainSceneFuncItem item)
        {
            var _def = ClassPrivateTool.GetPrivateField(item, "_def") as TrialPanelDefinition;
            if (_def != null)
            {
                item.Init(_def);
            }
        }

        /// <summary>
        /// Renames two entries from live state. funcId 74 gets one of two localized names, chosen
        /// by SnowZoneManager's snow-or-sand mode. funcId 155 takes the tips-definition name for
        /// 155 or 202, depending on the throne handler's type. Any other handler type leaves the
        /// label unchanged.
        /// </summary>
        public static void RefreshSnowShow(Module.MainSceneFuncItem item)
        {
            var _def = ClassPrivateTool.GetPrivateField(item, "_def") as TrialPanelDefinition;
            if (_def != null && _def.funcId == 74)
            {
                var _nameLabel = ClassPrivateTool.GetPrivateField(item, "_nameLabel") as UILabel;
                // Any mode other than ModeType_Snow falls into the second name.
                if (SnowZoneManager.GetSnowOrSand() == Module.SnowZonePanel.ModeType_Snow)
                {
                    _nameLabel.text = Dalnoro.Defined.LangDefined.GetText("雪域迷踪");
                }
                else
                {
                    _nameLabel.text = Dalnoro.Defined.LangDefined.GetText("昆仑仙境");
                }
            }
            if (_def != null && _def.funcId == 155)
            {
                var _nameLabel = ClassPrivateTool.GetPrivateField(item, "_nameLabel") as UILabel;
                var handler = ThroneNewHelper.GetMainPanelShow();
                if (handler is ThreeThroneNewSplitHandler)
                {
                    _nameLabel.text = FuncOpenTipsDefined.GetInstance().GetDefinition(155).name;
                }
                else if (handler is SixThroneNewAreaHandler)
                {
                    _nameLabel.text =FuncOpenTipsDefined.GetInstance().GetDefinition(202).name;
                }

            }
        }

        /// <summary>
        /// Recomputes how the entry looks after a level change. The trial-panel open data is
        /// refreshed first, even if the early return is then taken because _def or _nameLabel is
        /// missing. After the stock handler, the tips label and help button are hidden, so within
        /// this method only RefreshNotOpen can show them again.
        /// </summary>
        [ReplaceFunction]
        public static void OnLevelUpgrade(Module.MainSceneFuncItem item, uint oldLevel, uint newLevel)
        {
            HotTrialPanelDefinedUtil.CheckOpen();
            TrialPanelDefinition _def = ClassPrivateTool.GetPrivateField(item, "_def") as TrialPanelDefinition;
            UILabel _nameLabel = ClassPrivateTool.GetPrivateField(item, "_nameLabel") as UILabel;
            if (_def == null || _nameLabel == null)
                return;
            __Hotfix_OnLevelUpgrade.Invoke(item, oldLevel, newLevel);

            var tips = item.transform.Find("TipsLabel");
            if (tips != null)
            {
                tips.gameObject.SetActive(false);
            }
            var helpButton = item.transform.Find("HelpButton");
            if (helpButton != null)
            {
                helpButton.gameObject.SetActive(false);
            }
            // The tips definition is looked up by funcId. When it exists, its own id, not funcId,
            // decides whether the function counts as level-open.
            FuncOpenTipsDefinition func = FuncOpenTipsDefined.GetInstance().GetDefinition((uint)_def.funcId);
            // funcId 155 is decided separately. The six-server handler swaps in tips definition
            // 202. The entry is open only if the handler's server start time verifies, its state
            // is ready and the function is level-open. A missing definition, or one that IsShow
            // rejects, hides the name label.
            if (_def.funcId == 155)
            {
                var handler = ThroneNewHelper.GetMainPanelShow();

                if (handler is SixThroneNewAreaHandler)
                {
                    func = FuncOpenTipsDefined.GetInstance().GetDefinition(202);
                }
                if (func != null && HotTrialPanelDefinedUtil.IsShow(_def))
                {
                    var serverStartOk = handler.VerifyServerStartTime(false);
                    // stateReady is true only when the state is neither NONE nor INIT.
                    var stateReady = handler.GetState() != ThroneNewState.NONE && !(handler.GetState() == ThroneNewState.INIT);
                    // func is never null here because the enclosing check already required it, so
                    // only the second clause decides funcOpen; it tests the tips definition's id, which
                    // is 202 in the six-server case.
                    var funcOpen = (func == null && LevelOpenVerify.IsOpen((FuncFixedId)_def.funcId, false)) || (func != null && LevelOpenVerify.IsOpen((FuncFixedId)func.id, false));
                    if (serverStartOk && stateReady && funcOpen)
                    {
                        RefreshOpen(item, _nameLabel);
                    }
                    else
                    {
                        RefreshNotOpen(item, _nameLabel, tips, helpButton, func);
                    }
                }
                else
                {
                    _nameLabel.gameObject.SetActive(false);
                }
            }
            else if ((func == null && LevelOpenVerify.IsOpen((FuncFixedId)_def.funcId, false)) || (func != null && LevelOpenVerify.IsOpen((FuncFixedId)func.id, false)))
            {
                RefreshOpen(item, _nameLabel);
            }
            else
            {
                // In the not-open case, the greyed look with tips applies only when a tips
                // definition exists and IsShow allows it. Otherwise only the name label is hidden,
                // and the background is left as the stock handler set it.
                if (func != null && HotTrialPanelDefinedUtil.IsShow(_def))
                {
                    RefreshNotOpen(item, _nameLabel, tips, helpButton, func);
                }
                else
                {
                    _nameLabel.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// In the open look, the name label is shown, the background is ungreyed at full alpha, and
        /// the name takes the colour (0.99, 0.97, 0.61) while keeping its own alpha.
        /// </summary>
        static void RefreshOpen(Module.MainSceneFuncItem item, UILabel _nameLabel)
        {
            _nameLabel.gameObject.SetActive(true);

            var _bgSprite = ClassPrivateTool.GetPrivateField(item, "_bgSprite") as UIWidget;
            _bgSprite.SetGray(false);
            _bgSprite.alpha = 1;
            _bgSprite.alpha = 1;
            _nameLabel.SetColorNoAlpha(new Color(0.99f, 0.97f, 0.61f));
        }

        /// <summary>
        /// In the not-open look, the background is greyed at alpha 0.9 and the name is grey. With a
        /// definition, the tips label shows the open description if it is non-empty. The help
        /// button is shown when isShowInHelp is set, and it carries funcDef as its listener
        /// parameter for OnHelpClick.
        /// </summary>
        static void RefreshNotOpen(Module.MainSceneFuncItem item, UILabel _nameLabel, Transform tips, Transform helpButton, FuncOpenTipsDefinition funcDef)
        {
            _nameLabel.gameObject.SetActive(true);

            var _bgSprite = ClassPrivateTool.GetPrivateField(item, "_bgSprite") as UIWidget;
            _bgSprite.SetGray(true);
            _bgSprite.alpha = 0.9f;
            _bgSprite.alpha = 0.9f;

            _nameLabel.SetColorNoAlpha(new Color(0.65f, 0.65f, 0.65f));
            if (funcDef != null)
            {
                if (tips != null && !string.IsNullOrEmpty(funcDef.GetOpenDes()))
                {
                    tips.gameObject.SetActive(true);
                    // The tips object must carry a UILabel component; GetComponent returns null
                    // otherwise and setting text then throws.
                    tips.GetComponent<UILabel>().text = funcDef.GetOpenDes();
                }
                if (helpButton != null && funcDef.isShowInHelp)
                {
                    UIEventListener.Get(helpButton.gameObject).parameter = funcDef;
                    helpButton.gameObject.SetActive(true);
                }
            }
        }


        /// <summary>
        /// After the stock OnEnable, this subscribes OnHelpClick on the help button. OnDisable
        /// removes it again, so enabling and disabling the item repeatedly does not stack handlers.
        /// </summary>
        [ReplaceFunction]
        static void OnEnable(Module.MainSceneFuncItem item)
        {
            __Hotfix_OnEnable.Invoke(item);
            var helpButton = item.transform.Find("HelpButton");
            if (helpButton != null)
            {
                UIEventListener.Get(helpButton.gameObject).onClick += OnHelpClick;
            }
        }
        [ReplaceFunction]
        static void OnDisable(Module.MainSceneFuncItem item)
        {
            __Hotfix_OnDisable.Invoke(item);
            var helpButton = item.transform.Find("HelpButton");
            if (helpButton != null)
            {
                UIEventListener.Get(helpButton.gameObject).onClick -= OnHelpClick;
            }
        }
        /// <summary>
        /// Opens HelpExplainPanel with the definition that RefreshNotOpen left in the listener
        /// parameter. A click with no parameter, or with a parameter of another type, does nothing.
        /// </summary>
        static void OnHelpClick(GameObject go)
        {
            var def = UIEventListener.Get(go).parameter as FuncOpenTipsDefinition;
            if (def != null)
            {
                UIManager.ShowModule("HelpExplainPanel", def);

            }
        }
    }
}
