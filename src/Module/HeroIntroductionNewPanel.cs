/*
 * Hero info panel with two tabs. Tab 0 shows the hero's strategy guide, made of common, formation,
 * equipment, awakening and furniture groups inside one scrolling table, and tab 1 shows player
 * comments. Init takes the hero unit id and picks the tab: without a strategy definition the guide
 * tab is hidden and the comments tab is used, and OnTabSelecting also refuses tab 0 for such
 * heroes. Each switch toggles the two group roots and initialises the visible group with the
 * stored unit id.
 */
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroIntroductionNewPanel : IGameHotFixPanelInterface
    {
        private TabBar _tabs;
        private Transform _commentGroup;
        private Transform _introductionGroup;
        private HeroCommentGroup _heroCommentGroup;
        private HeroIntroductionCommonGroup _group1;
        private FormationGroup _group2;
        private HeroIntroductionEquipGroup _group3;
        private HeroIntroductionAwakeGroup _group4;
        private HeroInstroductionFurnitureGroup _group5;
        private uint _unitId;
        private UITable _table;
        private UIScrollView _commentScrollViewSv;
        private UIGrid _commentScrollViewGrid;
        private GameObject _TabBarGo;
        private UIScrollView _introductionScrollViewSv;

        /// <summary>
        /// Caches the scroll views, grid and tab bar object that Awake and the tab handlers use.
        /// </summary>
        void GenAwake()
        {
            _commentScrollViewSv = transform.Find("commentGroup/_commentScrollView").GetComponent<UIScrollView>();
            _commentScrollViewGrid = transform.Find("commentGroup/_commentScrollView/Grid").GetComponent<UIGrid>();
            _TabBarGo = transform.Find("_TabBarGo").gameObject;
            _introductionScrollViewSv = transform.Find("introductionGroup/_introductionScrollView").GetComponent<UIScrollView>();
        }
        
        public override void Awake()
        {
            GenAwake();
            _commentGroup = transform.Find("commentGroup");
            _introductionGroup = transform.Find("introductionGroup");
            // Each guide section is attached as a hotfix item on its own node inside the table, so
            // the table can lay out the sections one after another.
            _group1 = HotfixUIUtil.AddHotfixItemComponent<HeroIntroductionCommonGroup>(transform.Find("introductionGroup/_introductionScrollView/_table/_CommonGroupGo"));
            _group2 = HotfixUIUtil.AddHotfixItemComponent<FormationGroup>(transform.Find("introductionGroup/_introductionScrollView/_table/_FormationGroupGo"));
            _group3 = HotfixUIUtil.AddHotfixItemComponent<HeroIntroductionEquipGroup>(transform.Find("introductionGroup/_introductionScrollView/_table/_EquipGroupGo"));
            _group4 = HotfixUIUtil.AddHotfixItemComponent<HeroIntroductionAwakeGroup>(transform.Find("introductionGroup/_introductionScrollView/_table/_AwakeGroupGo"));
            _group5 = HotfixUIUtil.AddHotfixItemComponent<HeroInstroductionFurnitureGroup>(transform.Find("introductionGroup/_introductionScrollView/_table/_FurnitureGroupGo"));
            _heroCommentGroup = HotfixUIUtil.AddHotfixItemComponent<HeroCommentGroup>(transform.Find("commentGroup"));
            _tabs = _TabBarGo.AddComponent<TabBar>();
            _tabs.Initialize();
            _tabs.OnSelectChanged += OnTabSelected;
            _tabs.OnSelectChanging += OnTabSelecting;
            _table = transform.Find("introductionGroup/_introductionScrollView/_table").GetComponent<UITable>();
            // The tab bar object is hidden and the title is shown; tab changes are still driven
            // through _tabs by Init.
            _tabs.gameObject.SetActive(false);
            transform.Find("Title").gameObject.SetActive(true);
        }

        /// <summary>
        /// Returning false stops the tab change. Only tab 0 needs a strategy definition, and a tip
        /// tells the player why the change was refused.
        /// </summary>
        private bool OnTabSelecting(int index)
        {
            if(index==0)
            {
                if (HeroStrategyDefined.GetInstance().GetDefintion(_unitId) == null)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("该英雄暂无攻略信息"), 1f);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        
        public override void Init(object obj=null,bool isResume=false)
        {
            // Any argument that is not a boxed uint leaves the panel unchanged.
            if (obj is uint)
            {
                _unitId = (uint) obj;
                if (HeroStrategyDefined.GetInstance().GetDefintion(_unitId) == null)
                {
                     // Without a strategy guide, the comments tab is selected and the guide tab is
                     // hidden, and the grid is repositioned so the remaining tabs close the gap.
                     // OnTabSelected is called directly so the comment group is initialised.
                     _tabs.SelectIndex = 1;
                     OnTabSelected(1);
                     transform.Find("_TabBarGo/tab0").gameObject.SetActive(false);
                     _tabs.transform.GetComponent<UIGrid>().Reposition();
                }
                else
                {
                    // The guide tab is shown again here because a previous hero without a guide
                    // may have hidden it.
                    transform.Find("_TabBarGo/tab0").gameObject.SetActive(true);
                    _tabs.transform.GetComponent<UIGrid>().Reposition();
                    _tabs.SelectIndex = 0;
                    OnTabSelected(0);
                }
            }
           
        }

        
        public void RefreshInstroduction(uint unitId)
        {
            // The introduction root is activated before the child groups are initialised; the
            // equipment and furniture groups fetch their pooled icons in OnEnable, and their Init
            // uses those icons.
            _introductionGroup.gameObject.SetActive(true);
            _group1.Init(unitId);
            _group2.Init(unitId);
            _group3.Init(unitId);
            _group4.Init(unitId);
            _group5.Init(unitId);
        }

        public override void OnClose(GameObject button = null)
        {
           
        }

        public override void Start()
        {
           
        }

        public override void OnDestory()
        {
            
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
            
        }

        private void OnTabSelected(int index)
        {
            if (index == 0)
            {
                _commentGroup.gameObject.SetActive(false);
                _introductionGroup.gameObject.SetActive(true);
                RefreshInstroduction(_unitId);
                // Repositioning the table after the groups are filled lays them out at their new
                // sizes, and resetting the scroll view afterwards works from those bounds.
                _table.Reposition();
                _introductionScrollViewSv.ResetPosition();
            }
            else
            {
                _commentGroup.gameObject.SetActive(true);
                _introductionGroup.gameObject.SetActive(false);
                // The comment group itself clears cached comments when the unit id differs from
                // the last one it showed.
                _heroCommentGroup.Init(_unitId);
            }
        }


    }
}
