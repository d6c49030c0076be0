/*
 * Drives a guild research panel for one profession value, with two tab bars of research items: a
 * fixed common row and a main row. Both rows are filled in order from one level-info list, and
 * each item is grayed until the entry before it reaches the level the item requires. Picking an
 * item in either bar clears the other bar and passes the item to OnItemSelect. Awake must run
 * before Init, and the handlers are attached only while the panel is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildResearchBasice : IGameHotFixItemInterface
    {
        PreviewLoad _researchBg;
        GameObject _resetBtn;
        GameObject _campResetButton;

        TabBar _commonResearchTabBar;
        List<GuildResearchItem> _itemCommonList;
        TabBar _researchTabBar;
        List<GuildResearchItem> _itemList;


        /// <summary>
        /// Profession value stored by Init; it keys the background, the level-info list and the
        /// camp info that both reset buttons check.
        /// </summary>
        byte _pro;

        public System.Action<object> OnItemSelect;

        void DispatchItemSelect(object obj)
        {
            if (OnItemSelect != null)
            {
                OnItemSelect(obj);
            }
        }

        public override void Awake()
        {

            _itemList = new List<GuildResearchItem>();
            _itemCommonList = new List<GuildResearchItem>();

            _researchBg = transform.Find("BigBg").AddComponent<PreviewLoad>();
            _resetBtn = transform.Find("ResetButton").gameObject;
            // Items are looked up as Button0, Button1, ... up to the child count, so every child
            // must follow that naming, and list position equals the index the tab bar reports.
            _commonResearchTabBar = transform.Find("FixedTab/Grid").AddComponent<TabBar>();
            _commonResearchTabBar.Initialize("Button");
            for (int i = 0; i < _commonResearchTabBar.transform.childCount; i++)
            {
                GuildResearchItem item = _commonResearchTabBar.transform.Find("Button" + i).AddComponent<GuildResearchItem>();
                _itemCommonList.Add(item);
            }
            _researchTabBar = transform.Find("ResearchTabBar").AddComponent<TabBar>();
            _researchTabBar.Initialize("Button");
            _campResetButton = transform.Find("CampResetButton").gameObject;
            for (int i = 0; i < _researchTabBar.transform.childCount; i++)
            {
                GuildResearchItem item = _researchTabBar.transform.Find("Button" + i).AddComponent<GuildResearchItem>();
                _itemList.Add(item);
            }
        }
        public void Init(byte pro)
        {
            _pro = pro;
            _researchBg.Init("Preview/ResearchBg", _pro);
            RefreshResearchItems();
            // forcedSelect is raised only for this one assignment and then restored, so it applies
            // just to the first common item being selected initially.
            _commonResearchTabBar.forcedSelect = true;
            _commonResearchTabBar.SelectIndex = 0;
            _commonResearchTabBar.forcedSelect = false;
            _researchTabBar.SelectIndex = -1;
        }

        public void RefreshResearchItems()
        {
            // levelInfos is read as one sequence: the first entries, one per common item, feed the
            // common row and the rest feed the main row. It must therefore hold at least as many
            // entries as both lists together.
            List<GuildResearchLevelInfo> levelInfos = GuildManager.researchHandler.GetLevelInfoList(_pro);
            GuildResearchLevelInfo lastInfo = null;
            for (int i = 0; i < _itemCommonList.Count; i++)
            {
                _itemCommonList[i].Init(levelInfos[i]);
                // The first item has no predecessor and is never checked. Every later item is
                // compared with the entry just before it, including the first main item, whose
                // predecessor is the last common entry.
                if (lastInfo != null)
                {
                    CheckItemLock(_itemCommonList[i], lastInfo);
                }
                lastInfo = levelInfos[i];
            }

            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].Init(levelInfos[i + _itemCommonList.Count]);
                if (lastInfo != null)
                {
                    CheckItemLock(_itemList[i], lastInfo);
                }
                lastInfo = levelInfos[i + _itemCommonList.Count];
            }

            // The first common item has no predecessor to unlock it, so it is always shown
            // ungrayed.
            _itemCommonList[0].SetGray(false);
        }

        /// <summary>
        /// 检测研究项是否需要锁定
        /// </summary>
        void CheckItemLock(GuildResearchItem item, GuildResearchLevelInfo lastInfo)
        {
            if (item == null)
            {
                UnityEngine.Debug.LogError("item空");
                return;
            }
            if (lastInfo == null)
            {
                UnityEngine.Debug.LogError("lastInfo空");
                return; 
            }
            // Gray only while the item is still at level 0 and the preceding entry is below the
            // definition's previousLevel. For example, previous level 3, previousLevel 5 and
            // current level 0 give gray; any nonzero level keeps the item ungrayed.
            bool isGray = item.currentLevel == 0 && lastInfo.level < item.info.def.previousLevel;
            item.SetGray(isGray);
        }

        void OnResearchSelectChanged(int index)
        {
            // Index -1 means no selection and is ignored. A real selection clears the common bar
            // so that only one item is selected across both bars, and items without info or
            // definition are not forwarded.
            if (index != -1 && _itemList.Count > index)
            {
                _commonResearchTabBar.SelectIndex = -1;
                GuildResearchItem item = _itemList[index];
                if (item.info == null || item.info.def == null)
                {
                    return;
                }
                DispatchItemSelect(item);
            }
        }

        void OnFixedSelectChanged(int index)
        {
            // A real selection here clears the main bar before the common item is forwarded.
            if (index != -1)
            {
                _researchTabBar.SelectIndex = -1;
                GuildResearchItem item = _itemCommonList[index];
                if (item.info == null || item.info.def == null)
                {
                    return;
                }
                DispatchItemSelect(item);
            }
        }

        void OnResetClick(GameObject go)
        {
            GuildResearchInfo info = GuildManager.researchHandler.GetCampInfo(_pro);
            // The general reset is offered only when the first level entry is above zero; the
            // leading false tells the reset panel which reset this is.
            if (info != null && info.levelList[0].level != 0)
                UIManager.ShowModule("GuildResearchResetPanel", new object[] { false, info });
            else
                UIManager.ShowFloatTips(LangDefined.GetText("当前研究等级为0，无需重置"), 1f);
        }

        void OnCampResetClick(GameObject go)
        {
            GuildResearchInfo info = GuildManager.researchHandler.GetCampInfo(_pro);
            // Same as the general reset, except that it checks the entry at index 3 and passes
            // true.
            if (info != null && info.levelList[3].level != 0)
                UIManager.ShowModule("GuildResearchResetPanel", new object[] { true, info });
            else
                UIManager.ShowFloatTips(LangDefined.GetText("当前职业研究等级为0，无需重置"), 1f);
        }

        #region MonoBehaviour 
        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Handlers are detached before both selections are cleared, so resetting them to -1
            // while the panel hides cannot dispatch a selection.
            _researchTabBar.OnSelectChanged -= OnResearchSelectChanged;
            _commonResearchTabBar.OnSelectChanged -= OnFixedSelectChanged;
            _researchTabBar.SelectIndex = -1;
            _commonResearchTabBar.SelectIndex = -1;

            UIEventListener listener = UIEventListener.Get(_resetBtn);
            listener.onClick -= OnResetClick;

            listener = UIEventListener.Get(_campResetButton);
            listener.onClick -= OnCampResetClick;
        }

        public override void OnEnable()
        {
            // These subscriptions mirror OnDisable exactly, so each enable and disable cycle adds
            // and removes one handler per event and never stacks them.
            _researchTabBar.OnSelectChanged += OnResearchSelectChanged;
            _commonResearchTabBar.OnSelectChanged += OnFixedSelectChanged;
            UIEventListener listener = UIEventListener.Get(_resetBtn);
            listener.onClick += OnResetClick;

            listener = UIEventListener.Get(_campResetButton);
            listener.onClick += OnCampResetClick;
        }



        public override void Start()
        {

        }

        #endregion
    }
}
