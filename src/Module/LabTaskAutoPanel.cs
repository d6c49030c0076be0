/*
 * Offers one-click batch actions on lab commission tasks, filtered by star rarity 1 to 7 through
 * seven toggles. The caller passes a handler to Init, usually one of the shared StartHandler or
 * CompleteHandler, and that handler supplies the title, loads and saves the toggle state, and
 * performs the confirm action. Every click on a single toggle or on the all button rebuilds the
 * full list of toggle states and saves it through the handler, so stored settings follow the UI at
 * once. On confirm, the handler picks tasks from LabManager.labListInfo in the right state whose
 * rarity toggle is on, sends one request and hides the panel.
 */
using System.Collections.Generic;
using Hotfix.src.Dalnoro.Hotfix;
using Hotfix.Util;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App;
using Dalnoro.App.Lab;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    /// <summary>
    /// The defaults do nothing: Title and LoadSetting return null, which Init handles by leaving
    /// every toggle off.
    /// </summary>
    public class LabTaskAutoHandler
    {
        public virtual string Title()
        {
            return null;
        }

        public virtual void OnClickComfirm(ToggleButton[] toggleButtons)
        {
            
        }
        
        public virtual void SaveSetting(List<bool> setting)
        {
            
        }

        public virtual List<bool> LoadSetting()
        {
            return null;
        }
    }

    public class LabTaskAutoStartHandler : LabTaskAutoHandler
    {
        public override string Title()
        {
            return LangDefined.GetText("一键委托");
        }

        public override void OnClickComfirm(ToggleButton[] toggleButtons)
        {
            // Unused heroes are fetched before filtering and later matched against the chosen
            // tasks.
            var noUseHeros = LabManager.GetNotUseHeroInfo();
            var labInfos = LabManager.labListInfo;
            List<LabItemInfo> needStartLabInfos = new List<LabItemInfo>();
            bool hasNoOptionSelected = true;

            // With no toggle selected the method shows a tip and returns with the panel still
            // open, unlike the empty-result path below, which closes it.
            foreach (var btn in toggleButtons)
            {
                if (btn.selected)
                {
                    hasNoOptionSelected = false;
                    break;
                }
            }
            
            if (hasNoOptionSelected)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("至少要选择一个任务星级"), 1f);
                return;
            }
            
            foreach (var labInfo in labInfos)
            {
                // The rarity range check guards the index into the seven toggles: rarity 3 reads
                // toggleButtons[2], and tasks with a rarity outside 1 to 7 are skipped.
                if (labInfo.taskState == LabTimeState.NEW && labInfo.definition.rarity <= 7 && labInfo.definition.rarity >= 1)
                {
                    if (toggleButtons[labInfo.definition.rarity - 1].selected)
                    {
                        needStartLabInfos.Add(labInfo);
                    }
                }
            }

            // The empty check uses the matched result, so candidate tasks can exist and the tip
            // can still appear.
            var playloadInfo = LabTaskUtil.TryToMatchMaxHeros(noUseHeros, needStartLabInfos);

            if (playloadInfo.Count <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("选中的星级下没有可进行的委托任务"), 1f);
                UIManager.HideModule(Enums.HotfixUIModuleName.LabTaskAutoPanel, true);
                return;
            }
            HotLabManager.ReqStartList(playloadInfo);
            UIManager.HideModule(Enums.HotfixUIModuleName.LabTaskAutoPanel, true);
        }
        
        /// <summary>
        /// Start and complete settings are kept in separate stored entries, so each mode remembers
        /// its own toggles.
        /// </summary>
        public override void SaveSetting(List<bool> setting)
        {
            HotfixPlayerPrefsUtil.SetLabTaskAutoSet(setting);
        }

        public override List<bool> LoadSetting()
        {
            return HotfixPlayerPrefsUtil.GetLabTaskAutoSet();
        }
    }

    public class LabTaskAutoCompleteHandler : LabTaskAutoHandler
    {
        public override string Title()
        {
            return LangDefined.GetText("一键完成");
        }
        
        /// <summary>
        /// Works like the start handler but selects tasks in the COMPLETE state, does no hero
        /// matching, and sends the whole filtered list.
        /// </summary>
        public override void OnClickComfirm(ToggleButton[] toggleButtons)
        {
            var labInfos = LabManager.labListInfo;
            List<LabItemInfo> needCompleteInfos = new List<LabItemInfo>();
            bool hasNoOptionSelected = true;
            
            foreach (var btn in toggleButtons)
            {
                if (btn.selected)
                {
                    hasNoOptionSelected = false;
                    break;
                }
            }
            
            if (hasNoOptionSelected)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("至少要选择一个任务星级"), 1f);
                return;
            }
            
            foreach (var labInfo in labInfos)
            {
                if (labInfo.taskState == LabTimeState.COMPLETE && labInfo.definition.rarity <= 7 && labInfo.definition.rarity >= 1)
                {
                    if (toggleButtons[labInfo.definition.rarity - 1].selected)
                    {
                        needCompleteInfos.Add(labInfo);
                    }
                }
            }

            // An empty selection shows a tip and closes the panel without sending a request.
            if (needCompleteInfos.Count <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("选中的星级下没有可完成的委托"), 1f);
                UIManager.HideModule(Enums.HotfixUIModuleName.LabTaskAutoPanel, true);
                return;
            }
            
            HotLabManager.ReqCompleteList(needCompleteInfos);
            UIManager.HideModule(Enums.HotfixUIModuleName.LabTaskAutoPanel, true);
        }
        
        public override void SaveSetting(List<bool> setting)
        {
            HotfixPlayerPrefsUtil.SetLabTaskAutoCompleteSet(setting);
        }

        public override List<bool> LoadSetting()
        {
            return HotfixPlayerPrefsUtil.GetLabTaskAutoCompleteSet();
        }
    }
    
    public class LabTaskAutoPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Shared handler instances that callers pass to Init to choose the panel's mode.
        /// </summary>
        public static LabTaskAutoCompleteHandler CompleteHandler = new LabTaskAutoCompleteHandler();
        public static LabTaskAutoStartHandler StartHandler = new LabTaskAutoStartHandler();
        
        /// <summary>
        /// This field is set only in Init; confirm and toggle clicks dereference it, so Init must
        /// have received a handler before any click.
        /// </summary>
        public LabTaskAutoHandler _curFuncHandler;

        private UILabel _title;
        private GameObject _allBtn;
        private ToggleButton[] toggleButtons;
        private GameObject _cancelBtn;
        private GameObject _confrimBtn;
        public override void Awake()
        {
            _title = transform.Find("TaskNameLabel").GetComponent<UILabel>();

            // Index i stands for rarity i + 1; the children are named toggle0 to toggle6, matching
            // the rarity - 1 lookup in the handlers.
            toggleButtons = new ToggleButton[7];
            
            _cancelBtn = transform.Find("_cancelBtn").gameObject;
            _confrimBtn = transform.Find("_confrimBtn").gameObject;

            for (var i = 0; i < 7; i++)
            {
                toggleButtons[i] = transform.Find("Grid/toggle" + i).GetComponent<ToggleButton>();
                toggleButtons[i].gameObject.SetActive(true);
            }
            _allBtn = transform.Find("Grid/toggleAll").gameObject;
            
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // A non-handler argument returns early, leaving the previous handler, title and toggle
            // states unchanged.
            if (obj is LabTaskAutoHandler)
            {
                _curFuncHandler = obj as LabTaskAutoHandler;
                _title.text = _curFuncHandler.Title();
            }
            else
            {
                return;
            }

            var archSetting = _curFuncHandler.LoadSetting();

            // All toggles are cleared first so a short or missing saved list leaves the rest off;
            // for example, a saved list of three sets toggles 0 to 2 and 3 to 6 stay false.
            for (var i = 0; i < toggleButtons.Length; i++)
            {
                toggleButtons[i].selected = false;
            }
            
            if (archSetting != null)
            {
                for (var i = 0; i < archSetting.Count && i < toggleButtons.Length; i++)
                {
                    toggleButtons[i].selected = archSetting[i];
                }
            }
        }

        public override void OnClose(GameObject button = null)
        {
            
        }
        public override void OnDestory()
        {
            
        }
        
        public override void Start()
        {
            
        }
        
        public override void OnEnable()
        {
            // Listeners are added here and removed in OnDisable, so each enable holds exactly one
            // subscription per button.
            UIEventListener.Get(_allBtn).onClick += OnClickAll;
            UIEventListener.Get(_cancelBtn).onClick += OnClickCancel;
            UIEventListener.Get(_confrimBtn).onClick += OnClickConfrim;
            for (var i = 0; i < toggleButtons.Length; i++)
            {
                UIEventListener.Get(toggleButtons[i].gameObject).onClick += OnClickToggle;
            }
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_allBtn).onClick -= OnClickAll;
            UIEventListener.Get(_cancelBtn).onClick -= OnClickCancel;
            UIEventListener.Get(_confrimBtn).onClick -= OnClickConfrim;
            for (var i = 0; i < toggleButtons.Length; i++)
            {
                UIEventListener.Get(toggleButtons[i].gameObject).onClick -= OnClickToggle;
            }
        }
        
        /// <summary>
        /// The panel holds no confirm logic itself; the current handler reads the toggle states
        /// directly.
        /// </summary>
        public void OnClickConfrim(GameObject btn)
        {
            _curFuncHandler.OnClickComfirm(toggleButtons);
        }
        
        public void OnClickCancel(GameObject btn)
        {
            UIManager.HideModule(Enums.HotfixUIModuleName.LabTaskAutoPanel, true);
        }

        public void OnClickAll(GameObject btn)
        {
            // If all seven toggles are already on, this clears them all; otherwise it turns all
            // seven on, so five of seven selected becomes all seven selected.
            var settings = new List<bool>();
            var selAll = true;
            foreach (var toggleBtn in toggleButtons)
            {
                if (!toggleBtn.selected)
                {
                    selAll = false;
                    break;
                }
            }
            foreach (var toggleBtn in toggleButtons)
            {
                toggleBtn.selected = !selAll;
                settings.Add(toggleBtn.selected);
            }
            _curFuncHandler.SaveSetting(settings);
        }

        public void OnClickToggle(GameObject btn)
        {
            // Only the clicked toggle flips, and the saved list still has one entry per toggle in
            // index order.
            var settings = new List<bool>();
            foreach(var toggleBtn in toggleButtons)
            {
                if (toggleBtn.gameObject == btn)
                {
                    toggleBtn.Toggle();
                }
                settings.Add(toggleBtn.selected);
            }
            _curFuncHandler.SaveSetting(settings);
        }
    }
}
