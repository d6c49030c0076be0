/*
 * Wraps GachaNewPanel so extra behaviour runs around its handlers: it throttles single and
 * ten-pull clicks, shows a shop button driven by activity state, shows and spins a score-gacha
 * button based on VIP level and item count, and times the egg animation with panel audio. The
 * panel's private fields and methods are reached by name through ClassPrivateTool, so renaming a
 * field in GachaNewPanel breaks these lookups only at run time. Init stores the panel in the
 * static Source. OnEnable subscribes the VIP and activity handlers, and those handlers reach the
 * panel through Source. OnDisable removes them again. If a second panel runs Init, it takes Source
 * over for both handlers.
 */
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Gacha;
using Dalnoro.App.Loader;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.UI;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Module.GachaNewPanel))]
    class HotGachaNewPanel
    {
        /// <summary>
        /// Each __Hotfix_ field holds the wrapped GachaNewPanel method of the same name. Where a
        /// replacement calls Invoke, that method's body runs, and the code around the call adds
        /// work before or after it.
        /// </summary>
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_OnClickOnce;
        static wxb.Hotfix __Hotfix_OnClickTen;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_OnGachaHeroComplete;
        static wxb.Hotfix __Hotfix_RefreshButtons;
        static wxb.Hotfix __Hotfix_OnChangeIndex;
        static wxb.Hotfix __Hotfix_AniStart;
        static wxb.Hotfix __Hotfix_PlayGachaEffect;
        static wxb.Hotfix __Hotfix_OnClickJumpGacha;
        static wxb.Hotfix __Hotfix_EggAniFinish;
        static wxb.Hotfix __Hotfix_OnClickScoreBtn;

        /// <summary>
        /// This is the panel last passed to Init. The static event handlers have no panel argument
        /// and read it from here.
        /// </summary>
        static GachaNewPanel Source;

        /// <summary>
        /// Minimum number of seconds between two accepted clicks on the same pull button.
        /// </summary>
        static float _chickInterval = 0.3f;
        /// <summary>
        /// Time.time of the last accepted click. Because Time.time is never negative, -1 makes the
        /// first click after Awake pass: for example, 0.1 - (-1) = 1.1, which is not below 0.3.
        /// </summary>
        static float _oneTime = -1f;
        static float _tenTime = -1f;

        /// <summary>
        /// The value IsShowActivity returns for an activity that should be shown; it is compared
        /// after a cast to byte.
        /// </summary>
        const byte ActivityShowStateOpen = 2;
        /// <summary>
        /// Gacha definition id whose costItem, costNum1 and vipLimit decide the score-gacha button.
        /// </summary>
        const byte ScoreGachaType = 4;
        /// <summary>
        /// Used both as NotifyInfo.type and as the prefix of the red-point widget key.
        /// </summary>
        const int GachaShopRedPointType = 10024;
        const int GachaBtnRedPointType = 100;

        [wxb.ReplaceFunction]
        static void Awake(GachaNewPanel source)
        {
            // The wrapped Awake runs first. Afterwards the egg loader's order offset is set to 2
            // and the score gacha UIPanel order is updated with 1.
            __Hotfix_Awake.Invoke(source);
            ((UIDynamicLoader)ClassPrivateTool.GetPrivateField(source, "_eggLoader")).offsetOrder = 2;
            // Resetting both stamps lets the first click after a fresh Awake through.
            _oneTime = -1f;
            _tenTime = -1f;
            ScoreGachaPanel scoreGacha = (ScoreGachaPanel)ClassPrivateTool.GetPrivateField(source, "_scoreGacha");
            UIUtil.UpdatePanelOrder(scoreGacha.GetComponent<UIPanel>(), 1);
        }

        [wxb.ReplaceFunction]
        static void OnClickOnce(GachaNewPanel source, GameObject go)
        {
            // Example: clicks at 10.0s and 10.2s differ by 0.2, which is below 0.3, so the second
            // is refused with a one-second tip and _oneTime stays 10.0. A click at 10.35 then
            // passes.
            if (Time.time - _oneTime < _chickInterval)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("操作频率过快"), 1f);
                return;
            }
            // Only accepted clicks are stamped, so a refused click does not extend the wait.
            _oneTime = Time.time;
            __Hotfix_OnClickOnce.Invoke(source, go);
        }

        [wxb.ReplaceFunction]
        static void OnClickTen(GachaNewPanel source, GameObject go)
        {
            // Same throttle as OnClickOnce, but with its own stamp, so a single pull does not
            // block an immediate ten pull.
            if (Time.time - _tenTime < _chickInterval)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("操作频率过快"), 1f);
                return;
            }
            _tenTime = Time.time;
            __Hotfix_OnClickTen.Invoke(source, go);
        }

        [wxb.ReplaceFunction]
        static void Init(GachaNewPanel source, object obj = null, bool isResume = false)
        {
            // FreeTimeTick(0) is called before the wrapped Init runs.
            HotGachaManager.FreeTimeTick(0f);
            // Source is set here so the VIP and activity handlers reach this panel.
            Source = source;
            __Hotfix_Init.Invoke(source, obj, isResume);
            // This runs after the wrapped Init because it, like RefreshGeneShop's caller order,
            // reads _curSelectTab.
            UpdateScoreGachaButtonState(source);
            ((Animation)ClassPrivateTool.GetPrivateField(source, "_effectAnimation")).gameObject.SetActive(false);
            RefreshGeneShop(source);
        }

        /// <summary>
        /// A null info counts as hidden, so callers may pass a lookup result straight in.
        /// </summary>
        static bool IsActivityShown(ActivityInfo info)
        {
            return info != null && (byte)ActivityManager.IsShowActivity(info) == ActivityShowStateOpen;
        }

        /// <summary>
        /// The shop button follows the first shown activity, gachaShop before newgachaShop, and is
        /// hidden when neither is shown. The icon and label are replaced only when that activity's
        /// definition has at least one titleItemId.
        /// </summary>
        static void RefreshGeneShop(GachaNewPanel source)
        {
            Transform shopButton = source.transform.Find("GachaShopButton");
            // Panels without a GachaShopButton are left untouched.
            if (shopButton == null)
            {
                return;
            }
            ActivityInfo info = ActivityManager.GetActivityInfoByteTypeAndSubType("shop", "gachaShop", true);
            if (!IsActivityShown(info))
            {
                info = ActivityManager.GetActivityInfoByteTypeAndSubType("shop", "newgachaShop", true);
                if (!IsActivityShown(info))
                {
                    shopButton.gameObject.SetActive(false);
                    return;
                }
            }
            shopButton.gameObject.SetActive(true);
            // Without a definition or titleItemId, the button stays visible with whatever icon and
            // label it already had.
            if (info.definition != null && info.definition.titleItemId != null && info.definition.titleItemId.Length != 0)
            {
                Transform iconTrans = shopButton.Find("Icon");
                ItemIconLoad icon = iconTrans.GetComponent<ItemIconLoad>();
                // ItemIconLoad is added on first use and reused after that, so repeated refreshes
                // do not stack components.
                if (icon == null)
                {
                    icon = TransformExtend.AddComponent<ItemIconLoad>(iconTrans);
                }
                // Only the first titleItemId is shown.
                icon.Init(info.definition.titleItemId[0]);
                shopButton.Find("Label").GetComponent<UILabel>().text = info.definition.name;
            }
        }

        [wxb.ReplaceFunction]
        public static void OnEnable(GachaNewPanel source)
        {
            // Handlers are added after the wrapped OnEnable, and OnDisable removes exactly the
            // same three. These pairs keep delegates from piling up across enable cycles.
            __Hotfix_OnEnable.Invoke(source);
            UserManager.OnVipExpUpdate += OnVipExpUpdate;
            ActivityManager.OnActivityStateChange += OnActivityStateChange;
            Transform shopButton = source.transform.Find("GachaShopButton");
            if (shopButton != null)
            {
                UIEventListener.Get(shopButton.gameObject).onClick += OnGachaShopClick;
            }
        }

        [wxb.ReplaceFunction]
        public static void OnDisable(GachaNewPanel source)
        {
            __Hotfix_OnDisable.Invoke(source);
            // These must mirror OnEnable. Otherwise a disabled panel keeps receiving VIP and
            // activity events through Source.
            UserManager.OnVipExpUpdate -= OnVipExpUpdate;
            ActivityManager.OnActivityStateChange -= OnActivityStateChange;
            Transform shopButton = source.transform.Find("GachaShopButton");
            if (shopButton != null)
            {
                UIEventListener.Get(shopButton.gameObject).onClick -= OnGachaShopClick;
            }
        }

        static void OnGachaShopClick(GameObject go)
        {
            // The choice here matches RefreshGeneShop: gachaShop is used only when it is shown.
            ActivityInfo info = ActivityManager.GetActivityInfoByteTypeAndSubType("shop", "gachaShop", true);
            // When gachaShop is shown, it opens the small-window shop panel.
            if (IsActivityShown(info))
            {
                UIManager.ShowModule(HotfixUIModuleName.ActivitySmallWindowShopPanel, info);
                return;
            }
            // The newgachaShop fallback opens the hero shop panel whenever the info exists,
            // without the IsActivityShown check that RefreshGeneShop applies.
            info = ActivityManager.GetActivityInfoByteTypeAndSubType("shop", "newgachaShop", true);
            if (info != null)
            {
                UIManager.ShowModule(HotfixUIModuleName.ActivitySmallWindowHeroShopPanel, info);
            }
        }

        /// <summary>
        /// An activity change re-runs RefreshButtons only. The shop button visibility from
        /// RefreshGeneShop is not recomputed here.
        /// </summary>
        static void OnActivityStateChange()
        {
            // Source stays null until Init has run.
            if (Source != null)
            {
                RefreshButtons(Source);
            }
        }

        [wxb.ReplaceFunction]
        static void OnGachaHeroComplete(GachaNewPanel source, byte type, int times, List<GachaResultItemInfo> getList)
        {
            __Hotfix_OnGachaHeroComplete.Invoke(source, type, times, getList);
            // A pull can change the held score items, so the button's spin is re-evaluated after
            // the wrapped completion.
            UpdateScoreGachaButtonState(source);
        }

        /// <summary>
        /// A VIP level change can cross vipLimit, so the score button visibility is recomputed.
        /// </summary>
        static void OnVipExpUpdate()
        {
            UpdateScoreGachaButtonState(Source);
        }

        [wxb.ReplaceFunction]
        static void RefreshButtons(GachaNewPanel source)
        {
            // After the wrapped refresh, an optional ActivityFree child on the ten-pull button is
            // shown when HotActivityManager.IsFreeGacha accepts the selected tab's info.type. In
            // that case the cost number and icon are hidden.
            __Hotfix_RefreshButtons.Invoke(source);
            ButtonGroup gacha10Btn = ClassPrivateTool.GetPrivateField(source, "_gacha10Btn") as ButtonGroup;
            GachaNewTabIconItem curTab = ClassPrivateTool.GetPrivateField(source, "_curSelectTab") as GachaNewTabIconItem;
            Transform activityFree = gacha10Btn.gameObject.transform.Find("ActivityFree");
            if (activityFree != null)
            {
                // No selected tab, or a tab without info, counts as not free.
                bool isFree = false;
                if (curTab != null && curTab.info != null)
                {
                    isFree = HotActivityManager.IsFreeGacha(curTab.info.type);
                }
                activityFree.gameObject.SetActive(isFree);
                // When the pull is not free, numLabel and commonIcon are not touched here.
                if (isFree)
                {
                    gacha10Btn.numLabel.gameObject.SetActive(false);
                    gacha10Btn.commonIcon.gameObject.SetActive(false);
                }
            }
        }

        [wxb.ReplaceFunction]
        static void OnChangeIndex(GachaNewPanel source, GachaNewTabIconItem nowGachaType)
        {
            // A null tab leaves the selection and all tab visuals unchanged.
            if (nowGachaType == null)
            {
                return;
            }
            // The new tab is stored first because UpdateScoreGachaButtonState,
            // RefreshActivityGacha and Refresh all read _curSelectTab.
            ClassPrivateTool.SetPrivateField(source, "_curSelectTab", nowGachaType);
            List<GachaNewTabIconItem> tabItemList = (List<GachaNewTabIconItem>)ClassPrivateTool.GetPrivateField(source, "_tabItemList");
            // Every tab in _tabItemList is reset to its normal sprite, then only the chosen tab
            // switches to its select sprite.
            for (int i = 0; i < tabItemList.Count; i++)
            {
                tabItemList[i].transform.Find("Tween/NormalSprite").gameObject.SetActive(true);
                tabItemList[i].transform.Find("Tween/SelectSprite").gameObject.SetActive(false);
            }
            nowGachaType.transform.Find("Tween/NormalSprite").gameObject.SetActive(false);
            nowGachaType.transform.Find("Tween/SelectSprite").gameObject.SetActive(true);
            // All center effects are closed before the one for the new gachaType opens, so effects
            // from the previous tab do not linger.
            source.CloseAllCenterEffect();
            source.OpenCenterEffect(nowGachaType.gachaType);
            UpdateScoreGachaButtonState(source);
            // The private Refresh is called by name with false.
            ClassPrivateTool.CallPrivateMethod(source, "Refresh", new object[] { false });
            // The tab's gachaType, cast to byte, decides whether the pull button's red point is
            // shown.
            RefreshBtnRedPoint(source, (byte)nowGachaType.gachaType);
        }

        /// <summary>
        /// IntegrationBtn is shown only when vipLevel reaches the score gacha's vipLimit and the
        /// current tab's info.type is 2. Its child sprite spins while the held costItem count
        /// covers costNum1: with costNum1 10, holding 12 plays the tween forward and holding 9
        /// disables it.
        /// </summary>
        static void UpdateScoreGachaButtonState(GachaNewPanel source)
        {
            // The activity extend panel is refreshed first, even when no tab is selected below.
            RefreshActivityGacha(source);
            GameObject integrationBtn = source.transform.Find("IntegrationBtn").gameObject;
            GachaNewTabIconItem curTab = ClassPrivateTool.GetPrivateField(source, "_curSelectTab") as GachaNewTabIconItem;
            if (curTab == null)
            {
                integrationBtn.SetActive(false);
                return;
            }
            GachaDefinition scoreDef = GachaDefined.GetInstance().GetGachaDefinition(ScoreGachaType);
            // The long count is compared with the float cost, so the count is converted to float
            // for the test.
            long itemCount = ItemManager.GetItemCount(scoreDef.costItem);
            float costNum = scoreDef.costNum1;
            byte vipLimit = scoreDef.vipLimit;
            Transform rotateSprite = integrationBtn.transform.Find("Sprite (1)");
            // Without the rotating child the method returns early, and IntegrationBtn keeps
            // whatever active state it had.
            if (rotateSprite == null)
            {
                return;
            }
            if (UserManager.vipLevel >= vipLimit && curTab.info != null && curTab.info.type == 2)
            {
                integrationBtn.SetActive(true);
                TweenRotation tween = rotateSprite.GetComponent<TweenRotation>();
                if (tween != null)
                {
                    if (itemCount >= costNum)
                    {
                        tween.enabled = true;
                        tween.PlayForward();
                    }
                    else
                    {
                        tween.enabled = false;
                    }
                }
            }
            else
            {
                integrationBtn.SetActive(false);
            }
        }

        [wxb.ReplaceFunction]
        static void AniStart(GachaNewPanel source)
        {
            // The effect starts first. With an egg animator, the egg is delayed by DelayPlayEgg,
            // and EggAniFinish is scheduled by name for _eggAnimTime + 0.7 seconds. That matches
            // the coroutine's 0.7-second wait, so the finish comes _eggAnimTime after the egg
            // starts playing.
            ClassPrivateTool.CallPrivateMethod(source, "PlayGachaEffect", new object[0]);
            UIDynamicLoader eggLoader = (UIDynamicLoader)ClassPrivateTool.GetPrivateField(source, "_eggLoader");
            Animation eggAnimator = (Animation)ClassPrivateTool.GetPrivateField(source, "_eggAnimator");
            eggLoader.gameObject.SetActive(true);
            if (eggAnimator != null)
            {
                source.StartCoroutine(DelayPlayEgg(source));
                source.Invoke("EggAniFinish", GachaResultAniGroup._eggAnimTime + 0.7f);
                return;
            }
            // Without an egg animator, the finish step runs at once, so the pull flow still
            // completes.
            ClassPrivateTool.CallPrivateMethod(source, "EggAniFinish", new object[0]);
        }

        /// <summary>
        /// The egg is hidden while the Gacha clip replaces any panel audio. After 0.7 seconds it is
        /// shown and played.
        /// </summary>
        static IEnumerator DelayPlayEgg(GachaNewPanel source)
        {
            Animation _eggAnimator = (Animation)ClassPrivateTool.GetPrivateField(source, "_eggAnimator");
            if (_eggAnimator != null)
            {
                _eggAnimator.gameObject.SetActive(false);
                SoundManager.StopPanelAudio();
                SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("Gacha"), false, 0.3f);
            }
            yield return new WaitForSeconds(0.7f);
            // This is checked again after the wait because the animator can be destroyed in the
            // meantime, and Unity's null test also catches destroyed objects.
            if (_eggAnimator != null)
            {
                _eggAnimator.gameObject.SetActive(true);
                _eggAnimator.Play();
            }
        }

        [wxb.ReplaceFunction]
        static void PlayGachaEffect(GachaNewPanel source)
        {
            ((Animation)ClassPrivateTool.GetPrivateField(source, "_effectAnimation")).gameObject.SetActive(true);
            // Init deactivated the effect object, so it is activated before the wrapped
            // PlayGachaEffect runs.
            __Hotfix_PlayGachaEffect.Invoke(source);
        }

        [wxb.ReplaceFunction]
        public static void OnClickJumpGacha(GachaNewPanel source, GameObject gameObject = null)
        {
            // Audio is stopped before jumping, which ends the Gacha clip started in DelayPlayEgg.
            SoundManager.StopPanelAudio();
            __Hotfix_OnClickJumpGacha.Invoke(source, gameObject);
        }

        [wxb.ReplaceFunction]
        static void EggAniFinish(GachaNewPanel source)
        {
            // Audio is stopped before the wrapped finish, so the Gacha clip does not run on into
            // the results.
            SoundManager.StopPanelAudio();
            __Hotfix_EggAniFinish.Invoke(source);
        }

        [wxb.ReplaceFunction]
        static void OnClickScoreBtn(GachaNewPanel source, GameObject button)
        {
            // Opens ScoreGachaNewPanel without invoking the wrapped handler; source and button are
            // not used.
            UIManager.ShowModule(HotfixUIModuleName.ScoreGachaNewPanel);
        }

        [wxb.ReplaceFunction]
        static void AddRedPoint(GachaNewPanel source)
        {
            // The red point goes on the Tween child of the tab that GetItem returns for 6. If no
            // such tab exists, no red point is shown.
            GachaNewTabIconItem item = source.GetItem((byte)6);
            if (item != null)
            {
                NotifyInfo ni = new NotifyInfo();
                int type = GachaShopRedPointType;
                ni.attachObject = item.gameObject.transform.Find("Tween").gameObject;
                ni.type = type;
                ni.offsetX = 50;
                ni.offsetY = 32;
                // The widget key is the type followed by GachaNewPanel, for example
                // 10024GachaNewPanel. The same key lets a later call find this widget again.
                UIManager.ShowWidget("NotifyRoundTip", type.ToString() + "GachaNewPanel", ni, "c", 0f, 0f);
            }
        }

        /// <summary>
        /// For index 2 a red point is shown on _gachaBtn under the key 100GachaNewPanel. Any other
        /// index hides that same key, so switching tabs toggles it.
        /// </summary>
        public static void RefreshBtnRedPoint(GachaNewPanel source, byte index)
        {
            GameObject gachaBtn = ((ButtonGroup)ClassPrivateTool.GetPrivateField(source, "_gachaBtn")).gameObject;
            int type = GachaBtnRedPointType;
            if (index == 2)
            {
                NotifyInfo ni = new NotifyInfo();
                ni.attachObject = gachaBtn;
                ni.type = type;
                ni.offsetX = 84;
                ni.offsetY = 20;
                UIManager.ShowWidget("NotifyRoundTip", type.ToString() + "GachaNewPanel", ni, "c", 0f, 0f);
                return;
            }
            UIManager.HideWidget("NotifyRoundTip", type.ToString() + "GachaNewPanel");
        }

        static void RefreshActivityGacha(GachaNewPanel source)
        {
            // Needed because OnVipExpUpdate can pass a null Source through
            // UpdateScoreGachaButtonState.
            if (source == null)
            {
                return;
            }
            GachaNewTabIconItem curTab = ClassPrivateTool.GetPrivateField(source, "_curSelectTab") as GachaNewTabIconItem;
            // Without a selected tab that has info, the extend panel is left as it is.
            if (curTab == null || curTab.info == null)
            {
                return;
            }
            Transform extend = source.transform.Find("Extend");
            HotfixItem hotfixItem = extend.GetComponent<HotfixItem>();
            // The HotfixItem on Extend is created and bound to GachaNewPanelExtend only once.
            // Later calls just re-Init it with the tab's type.
            if (hotfixItem == null)
            {
                hotfixItem = TransformExtend.AddComponent<HotfixItem>(extend);
                hotfixItem.InitWithHotfixName(typeof(GachaNewPanelExtend).Name);
            }
            ((object)hotfixItem.panel as GachaNewPanelExtend).Init(curTab.info.type);
        }
    }
}
