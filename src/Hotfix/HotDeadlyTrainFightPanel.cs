/*
 * Replaces several DeadlyTrainFightPanel methods to add a shop popup, a back-level confirmation
 * alert and an enemy entrance effect. While the panel is enabled it is kept in the static _panel,
 * so the manager events subscribed in OnEnable can call RefreshStage on it. OnDisable must remove
 * those handlers again. Private panel members are reached by reflection helpers using their names
 * as strings, so renaming them in DeadlyTrainFightPanel breaks these lookups at run time.
 * HotDeadlyTrainManager.OpenDeadlyTrainPanel sets isShowEffect, and SetBtnState consumes it once.
 */
using System;
using UnityEngine;
using wxb;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(DeadlyTrainFightPanel))]
    class HotDeadlyTrainFightPanel
    {
        /// <summary>
        /// Set in OnEnable and cleared in OnDisable. Because it is static, it holds one panel at a
        /// time, and the event handlers below reach the panel only through it.
        /// </summary>
        private static DeadlyTrainFightPanel _panel;

        /// <summary>
        /// Handles to the replaced methods. Each replacement calls its handle to run the panel's
        /// own behaviour before or after the added steps.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_DispatchGetDropItem;
        private static wxb.Hotfix __Hotfix_OnConfirm;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_SetBtnState;

        [ReplaceFunction]
        static void Awake(DeadlyTrainFightPanel source)
        {
            // The base Awake runs first, so the false written to BasePanel's _isOpenTweenScale
            // afterwards is the value that remains.
            __Hotfix_Awake.Invoke(source);
            source.SetPrivateField("_isOpenTweenScale", false, typeof(BasePanel));
            var shopRedPoint = source.transform.Find("ShopButton/RedPoint").gameObject;
            source.CallPrivateMethod("AddRedPoint", shopRedPoint);
        }

        [ReplaceFunction]
        public static void DispatchGetDropItem(DeadlyTrainFightPanel source, DeadlyTrainBusinessInfo currentDrop)
        {
            // Only a non-null drop whose type is not Space, Hero or Item opens
            // DeadlyTrainShopPanel. Any other drop goes straight to the base method.
            var isShow = false;
            if (currentDrop != null && currentDrop.type != Enums.DeadlyTrainDropType.Space && currentDrop.type != Enums.DeadlyTrainDropType.Hero
                && currentDrop.type != Enums.DeadlyTrainDropType.Item)
            {
                UIManager.ShowModule("DeadlyTrainShopPanel", currentDrop);
                isShow = true;
            }
            
            // The base dispatch runs for every drop, shop drops included. It receives the drop
            // passed in here, even though the manager's copy is cleared just after.
            __Hotfix_DispatchGetDropItem.Invoke(source, currentDrop);
            if (isShow)
            {
                // The manager's currentDrop is reset only when the shop was opened above, and only
                // after the base method has run.
                DeadlyTrainManager.currentDrop = null;
            }
        }

        [ReplaceFunction]
        static void OnConfirm(DeadlyTrainFightPanel source, object obj)
        {
            // The shop panel is hidden before the base confirm logic runs.
            UIManager.HideModule("DeadlyTrainShopPanel", true);
            __Hotfix_OnConfirm.Invoke(source, obj);
        }

        [ReplaceFunction]
        static void OnEnable(DeadlyTrainFightPanel source)
        {
            _panel = source;
            __Hotfix_OnEnable.Invoke(source);
            // A handler is added on every enable and removed in OnDisable. Enable and disable must
            // stay paired; otherwise a handler is added twice and RefreshStage runs twice per
            // event.
            HotDeadlyTrainManager.HotfixOnLastFightBack += HotfixOnLastFightBack;
            DeadlyTrainManager.OnChapterSettlement += OnChapterSettlement;
            App.HotfixPlayerPrefsUtil.SetCLickOnceType("App.DeadlyTrainOpen");
        }

        [ReplaceFunction]
        static void OnDisable(DeadlyTrainFightPanel source)
        {
            // Cleared before the handlers are removed. HotfixOnLastFightBack checks for null, so
            // it does nothing if it fires in that gap.
            _panel = null;
            __Hotfix_OnDisable.Invoke(source);
            HotDeadlyTrainManager.HotfixOnLastFightBack -= HotfixOnLastFightBack;
            DeadlyTrainManager.OnChapterSettlement -= OnChapterSettlement;
        }

        private static void HotfixOnLastFightBack()
        {
            if (_panel != null)
            {
                _panel.RefreshStage();
            }
        }

        [ReplaceFunction]
        public static void RefreshStage(DeadlyTrainFightPanel source)
        {
            // Calls the private RefreshDrug once for each entry of DeadlyTrainDrug.list, in list
            // order.
            for (int i = 0; i < Enums.DeadlyTrainDrug.list.Count; i++)
            {
                source.CallPrivateMethod("RefreshDrug", Enums.DeadlyTrainDrug.list[i]);
            }
            var _title = source.GetPrivateField("_title") as UILabel;
            // The title is the difficulty name followed by the level within its hundred, as built
            // by GetDifficuteName.
            _title.text = DeadlyTrainManager.GetDifficuteName();
            var _enemyModel = source.GetPrivateField("_enemyModel") as UIModelView;
            var _enemyUIPanel = source.GetPrivateField("_enemyUIPanel") as UIPanel;
            // The enemy preview shows only when a level definition exists, at least one monster is
            // recorded and the last level has not been passed. Otherwise both enemy objects are
            // hidden.
            if (DeadlyTrainManager.levelDef != null && DeadlyTrainManager.monsterInfo.Count > 0 && !DeadlyTrainManager.IsPassAll())
            {
                MonsterInfo monsterInfo = null;
                // The loop keeps the last value the dictionary enumerates, so the preview shows
                // that one monster. The count label still reports every entry.
                foreach (var item in DeadlyTrainManager.monsterInfo)
                {
                    monsterInfo = item.Value;
                }

                UnitDefinition unitDef = UnitDefined.GetInstance().GetUnitDefinition(monsterInfo.def.unitId);
                var _enemylevel = source.GetPrivateField("_enemylevel") as UILabel;
                var _enemyNum = source.GetPrivateField("_enemyNum") as UILabel;
                _enemyModel.gameObject.SetActive(true);
                _enemyUIPanel.gameObject.SetActive(true);
                _enemyModel.InitNew(unitDef.id, monsterInfo.def.rank, 105, null, null, "idle");
                _enemylevel.text = monsterInfo.def.level.ToString();
                _enemyNum.text = DeadlyTrainManager.monsterInfo.Count.ToString();
            }
            else
            {
                _enemyUIPanel.gameObject.SetActive(false);
                _enemyModel.gameObject.SetActive(false);
            }

            // isShowBack is the replaced getter in HotDeadlyTrainManager. With a back level set it
            // depends on _starShowBack and isUsedBack; otherwise the base getter decides.
            if (DeadlyTrainManager.isShowBack)
            {
                var alertInfo = new AlertInfo();
                // The DeadlyTrainTips2 text is used when no back level is set, and
                // DeadlyTrainTips3 otherwise. If Tips3 has no definition, the alert keeps its
                // default title and message.
                if (HotDeadlyTrainManager.backLevelId == 0)
                {
                    var def = TextDefined.GetInstance().GetDefinition("DeadlyTrainTips2");
                    alertInfo.title = def.title;
                    alertInfo.message = def.text;
                }
                else
                {
                    var def = TextDefined.GetInstance().GetDefinition("DeadlyTrainTips3");
                    if (def != null)
                    {
                        alertInfo.title = def.title;
                        alertInfo.message = def.text;
                    }
                }
                alertInfo.cancelLabel = LangDefined.GetText("否");
                alertInfo.confirmLabel = LangDefined.GetText("是");
                // Both callbacks are the panel's private OnBackConfirm and OnBackCanel, looked up
                // by name and bound to this panel instance. The alert's buttons therefore run the
                // panel's own back handling.
                var onBackConfirm = ClassPrivateTool.GetDelegate(typeof(Action<object>), "OnBackConfirm", source.GetType(), source) as Action<object>;
                var onBackCancel = ClassPrivateTool.GetDelegate(typeof(Action<object>), "OnBackCanel", source.GetType(), source) as Action<object>;
                alertInfo.OnConfirm += onBackConfirm;
                alertInfo.OnCancel += onBackCancel;
                UIManager.ShowAlert("DefaultConfirmAlertPanel", alertInfo);
            }
        }

        [ReplaceFunction]
        static void SetBtnState(DeadlyTrainFightPanel source)
        {
            var isShow = false;
            var _fightToggle = source.GetPrivateField("_fightToggle") as Mount.ToggleButton;
            // The fight toggle shows only when function-open definition 40 exists and is either
            // visible or passes LevelOpenVerify. Its checked state then comes from
            // GetFightFuncSkip(9); when the toggle is hidden, that state is left untouched.
            var bookPageFunc = FuncOpenTipsDefined.GetInstance().GetDefinition(40);
            if (bookPageFunc != null)
            {
                if (bookPageFunc.isVisible || App.User.LevelOpenVerify.IsOpen(bookPageFunc, false))
                {
                    isShow = true;
                    bool isCheck = App.Prefs.PrefsManager.GetFightFuncSkip(9);
                    _fightToggle.selected = isCheck;
                }
            }
            _fightToggle.gameObject.SetActive(isShow);


            var _enemyModel = source.GetPrivateField("_enemyModel") as UIModelView;
            var _enemyUIPanel = source.GetPrivateField("_enemyUIPanel") as UIPanel;
            var ts = _enemyModel.transform.GetComponent<TweenScale>();
            var ta = _enemyUIPanel.transform.GetComponent<TweenAlpha>();
            var _enemyEffect = source.transform.Find("EnemyModel/Effect");
            // Both tweens are disabled before a branch is chosen. The effect branch resets them
            // and plays them forward; the other branch sets them straight to their end.
            ts.enabled = false;
            ta.enabled = false;
            if (isShowEffect)
            {
                ts.ResetToStart();
                ts.PlayForward();
                ta.ResetToStart();
                ta.PlayForward();
                // Cleared after one playback, so the entrance animation runs only once per
                // OpenDeadlyTrainPanel call.
                isShowEffect = false;
                if (_enemyEffect)
                {
                    // Deactivating and then reactivating the effect object restarts it. When
                    // EnemyModel/Effect is missing, the effect steps are skipped.
                    _enemyEffect.gameObject.SetActive(false);
                    _enemyEffect.gameObject.SetActive(true);
                }
            }
            else
            {
                ts.ResetToEnd();
                ta.ResetToEnd();
                if (_enemyEffect)
                {
                    _enemyEffect.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Set by HotDeadlyTrainManager.OpenDeadlyTrainPanel and reset by SetBtnState after the
        /// entrance tween plays.
        /// </summary>
        public static bool isShowEffect;

        /// <summary>
        /// Runs when the manager raises OnChapterSettlement while the panel is subscribed. It
        /// refreshes the stage and then calls the private RefreshShowTable with false.
        /// </summary>
        private static void OnChapterSettlement()
        {
            _panel.RefreshStage();
            _panel.CallPrivateMethod("RefreshShowTable", false);
        }

    }
}
