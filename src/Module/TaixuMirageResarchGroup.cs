/*
 * Shows the research talents of the camp picked on a tab bar, one item per talent, plus a button
 * that resets mastery. Awake builds the tabs and an item wrapper for each container child.
 * ShowResearchsInfo fills the items and their click tips for the selected camp. It runs on a tab
 * change, on Init and on a master level up, and those handlers are added in OnEnable and removed
 * in OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.App.Utils;
using Dalnoro.App.Award;
using Dalnoro.App.User;

namespace Dalnoro.Module
{
    class TaixuMirageResarchGroup : IGameHotFixItemInterface
    {
        TabBar tabBar;
        TaixuMirageResarchItem[] resarchItems;
        GameObject btnReset;

        /// <summary>
        /// Remembers the last chosen tab so Init can restore it when the panel is filled again.
        /// </summary>
        private int typeIndex;
        public override void Awake()
        {
            tabBar = transform.Find("Tabs").AddComponent<TabBar>();
            tabBar.forcedSelect = true;
            tabBar.Initialize("Tab", 0);
            tabBar.SelectIndex = 0;

            Transform container = transform.Find("Scroll View/Container");
            // The array has one slot per container child, but only children that are active at
            // Awake get an item.
            resarchItems = new TaixuMirageResarchItem[container.childCount];
            for (int i = 0; i < container.childCount; i++)
            {
                if (container.GetChild(i).gameObject.activeSelf)
                {
                    resarchItems[i] = new TaixuMirageResarchItem();
                    resarchItems[i].Init(container.GetChild(i));
                }
            }

            btnReset = transform.Find("resetBtn").gameObject;
        }

        public void OnChooseTab(int type)
        {
            typeIndex = type;
            ShowResearchsInfo();
        }
        public void Init(TaixuMirageBuildInfo info, TaixuMirageBuildDefinition def, TaixuMirageBuildLvDefinition leveldef, int upgradelevel = 0)
        {
            tabBar.SelectIndex = typeIndex;
            ShowResearchsInfo();
        }

        public void ShowResearchsInfo()
        {
            // The tab index maps to a camp by adding one, so tab 0 lists camp 1.
            List<TaixuMirageTalentDefinition> talentDefs = TaixuMirageTalentDefined.GetInstance().GetDefListByCamp((byte)(tabBar.SelectIndex+1));
            for (int i = 0; i < resarchItems.Length; i++)
            {
                if (i < talentDefs.Count)
                {
                    TaixuMirageTalentDefinition talentDef = talentDefs[i];
                    resarchItems[i].ShowInfo(talentDef);
                    // The same item shows a different talent after a tab change, so its tip is
                    // unregistered and then registered again with the current talent id on every
                    // refresh.
                    TipsManager.UnRegister(resarchItems[i].transform.gameObject);
                    TipsManager.RegisterClick(HotfixUIModuleName.TaixuMirageTalentTipsSkin, resarchItems[i].transform.gameObject, UI.TipsInfoType.RESEARCHDETAIL, talentDef.id);
                    resarchItems[i].transform.gameObject.SetActive(true);
                }
                else
                {
                    // Items beyond the talent count are hidden and lose their tip.
                    TipsManager.UnRegister(resarchItems[i].transform.gameObject);
                    resarchItems[i].transform.gameObject.SetActive(false);
                }
            }
        }

      

        public override void OnDisable()
        {
            tabBar.OnSelectChanged -= OnChooseTab;
            UIEventListener.Get(btnReset).onClick -= OnClickResetBtn;
            TaixuMirageManager.OnMasterLevelUp -= OnRegMasterLevelUpCallback;
            // The tips of all items are dropped when the panel is disabled, and the next refresh
            // registers them again.
            foreach (var item in resarchItems)
            {
                TipsManager.UnRegister(item.transform.gameObject);
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(btnReset).onClick += OnClickResetBtn;
            TaixuMirageManager.OnMasterLevelUp += OnRegMasterLevelUpCallback;
            tabBar.OnSelectChanged += OnChooseTab;
        }

        public override void Start()
        {
        }
        public override void OnDestory()
        {
        }

        void OnRegMasterLevelUpCallback(uint id)
        {
            ShowResearchsInfo();
        }

      

        void OnClickResetBtn(GameObject btn)
        {
            bool willReset = false;
            // A reset is offered only when at least one master has a level above zero; otherwise a
            // tip is shown and nothing is sent.
            foreach (var masterInfo in TaixuMirageManager.masterList)
            {
                if (masterInfo.level > 0)
                {
                    willReset = true;
                    break;
                }
            }

            if (!willReset)
            {
                UIManager.ShowFloatTips("没有可重置的精通", 1f);
                return;
            }

            var itemNum = AwardManager.GetAwardDiamondCost(HotProjectDefined.taixuResetTalentPointCost);
            // The diamond check runs when the player confirms, not when the alert opens, so the
            // balance is read at the moment of confirmation.
            Action<object> confirmFunction = (object o) =>
            {
                if (CostManager.VerifyBlueDiamond((uint)itemNum))
                {
                    TaixuMirageManager.ReqMasterReset();
                }
            };


            UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("重置精通将消耗{0}{1}，是否重置"), itemNum, ItemFixedName.BlueDiamond),
                confirmFunction);
        }
    }
}
