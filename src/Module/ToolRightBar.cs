/*
 * Right-side tool bar that hosts a ToolLevelBossBar, a button group and a fast-fight button with
 * an optional tips bubble. Init decides visibility from the isShowFight flag, the presence of a
 * current fighting level definition, and whether the fast-fight function is open. RefreshFastBtn
 * repeats that check after level-ups and finished adventures. The static DispatchShowTips asks
 * every enabled bar to show its tips; a bar shows them only if fast fight is currently usable.
 * While shown, the bar watches module openings and hides the tips when a masking module appears.
 * Clicking fast fight opens its alert panel and dismisses the tips.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Duplicate;
using Qingame.Utils;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ToolRightBar : IGameHotFixItemInterface
    {
        /// <summary>
        /// Static, so one dispatch reaches every subscribed instance; each one subscribes ShowTips
        /// in OnEnable and unsubscribes in OnDisable, but only when it has a Tips child.
        /// </summary>
        public static System.Action OnShowTips;

        ToolLevelBossBar levelBossBar;

        GameObject btns;
        GameObject fastFightBtn;

        bool _isShowFight;

        Transform _tips;

        public static void DispatchShowTips()
        {
            if (OnShowTips != null)
                OnShowTips();
        }

        public override void Awake()
        {
            // The boss bar is built as a hotfix item named ToolLevelBossBar on the child object.
            // Its panel is cast with as, so the field is null if the panel is another type.
            levelBossBar = transform.Find("GameObject/GameObject").AddComponent<HotfixItem>().InitWithHotfixName("ToolLevelBossBar").panel as ToolLevelBossBar;
            btns = transform.Find("GameObject/Button").gameObject;
            fastFightBtn = transform.Find("GameObject/Button/DropButton").gameObject;

            // Tips is optional, so each later access checks _tips for null; the bubble starts
            // hidden.
            _tips = fastFightBtn.transform.Find("Tips");
            if(_tips != null)
            {
                _tips.GetComponent<UIPanel>().addOrder = 2;
                _tips.gameObject.SetActive(false);
            }
        }

        public override void Start()
        {
        }

        public void Init(object obj, bool isShowFight)
        {
            // Kept so that RefreshFastBtn can reapply the same visibility condition later.
            _isShowFight = isShowFight;
            levelBossBar.Init(isShowFight);
            btns.SetActive(isShowFight);
            LevelDefinition def = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
            fastFightBtn.SetActive(isShowFight && def != null && LevelOpenVerify.IsOpen(FuncFixedId.itemFastFight));
            if(_tips != null)
            {
                // Re-initialising resets any tips that are showing, together with their
                // module-show watcher.
                UIManager.OnModuleShow -= OnModuleShow;
                _tips.gameObject.SetActive(false);
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(fastFightBtn).onClick -= OnClickFastFight;

            UserManager.OnLevelUpgrade -= OnLevelUp;
            DuplicateManager.adventureHandler.OnAdventureFinish -= OnAdventureFinish;

            if (_tips != null)
            {
                _tips.gameObject.SetActive(false);
                OnShowTips -= ShowTips;
            }
            UIManager.OnModuleShow -= OnModuleShow;
        }

        bool IsShowTips()
        {
            // Tips only appear alongside a visible fast-fight button.
            if(!fastFightBtn.activeSelf)
            {
                return false;
            }
            bool isDia;
            uint needItemId;
            long needCount = HotAdventureHandler.GetAwardDiamondCost(out isDia, out needItemId);
            // With buy or free attempts left, a non-diamond cost is enough, while a diamond cost
            // also needs a non-zero needItemId and enough blueDiamond. For example, a needCount of
            // 50 with 40 blue diamonds fails here and falls through to the item check.
            if(HotAdventureHandler.GetLimiBuyTimes(true) + HotAdventureHandler.GetLimitFreeTimes(true) > 0)
            {
                if (isDia)
                {
                    if (needItemId != 0 && UserManager.blueDiamond >= needCount)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            // Holding any of the duplicate item also allows the tips, whatever the attempts.
            if (ItemManager.GetItemCount(ProjectDefined.GetInstance().duplicateItemId) > 0)
            {
                return true;
            }
            return false;
        }

        void ShowTips()
        {
            if(_tips != null && IsShowTips())
            {
                _tips.gameObject.SetActive(true);
                // Removing before adding keeps a single OnModuleShow subscription when ShowTips
                // runs repeatedly.
                UIManager.OnModuleShow -= OnModuleShow;
                UIManager.OnModuleShow += OnModuleShow;
            }
        }

        void OnModuleShow(string name, int arg2)
        {
            if(_tips != null && _tips.gameObject.activeInHierarchy)
            {
                UIModuleProxy module = UIManager.GetModule(name);
                // A module that cannot be looked up is treated like a masking one. The tips hide
                // and the handler detaches itself, so it only acts until the first such module
                // appears.
                if(module == null || module.isMask)
                {
                    _tips.gameObject.SetActive(false);
                    UIManager.OnModuleShow -= OnModuleShow;
                }
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(fastFightBtn).onClick += OnClickFastFight;

            UserManager.OnLevelUpgrade += OnLevelUp;
            DuplicateManager.adventureHandler.OnAdventureFinish += OnAdventureFinish;

            if (_tips != null)
            {
                _tips.gameObject.SetActive(false);
                OnShowTips += ShowTips;
            }
        }

        public void OnClickFastFight(GameObject gameObject)
        {
            LevelDefinition def = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
            UIManager.ShowModule("AdventureFastFightAlertNewPanel", def);
            if(_tips != null)
            {
                _tips.gameObject.SetActive(false);
            }
            // Unsubscribed even when there is no tips object; removing a handler that is not
            // attached does nothing.
            UIManager.OnModuleShow -= OnModuleShow;
        }

        public void OnLevelUp(uint oldLevel, uint newLevel)
        {
            RefreshFastBtn();
        }

        public void OnAdventureFinish(BattleResultInfo battleResultInfo)
        {
            RefreshFastBtn();
        }

        /// <summary>
        /// Uses the same condition as Init, with the stored _isShowFight flag.
        /// </summary>
        public void RefreshFastBtn()
        {
            LevelDefinition def = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
            fastFightBtn.SetActive(_isShowFight && def != null && LevelOpenVerify.IsOpen(FuncFixedId.itemFastFight));
        }
    }
}
