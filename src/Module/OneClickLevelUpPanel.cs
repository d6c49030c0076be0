/*
 * Confirmation dialog for a one-click level-up, showing the current level, the target level and
 * the items it costs, for either a hero or a pet. Init picks HeroOneClickLevelUp or
 * PetOneClickLevelUp by the runtime type of its argument, runs Calculate and redraws. The confirm
 * button delegates to that adapter and closes the panel only when the adapter reports that it sent
 * a request. Cost rows are pooled in _needItemList and reused across openings.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    class OneClickLevelUpPanel : IGameHotFixPanelInterface
    {
        private PrefabMount _prefabMount;
        private List<OneClickResourcesItem> _needItemList = new List<OneClickResourcesItem>();
        //显示等级
        private UILabel _levelLabel;
        private UILabel _levelNextLabel;
        private UIScrollView _needSV;
        private UIGrid _needGrid;
        private GameObject confirmBtn;
        private GameObject cancelBtn;
        /// <summary>
        /// Row template from the PrefabMount, keyed by the OneClickResourcesItem type name and
        /// cloned for each new pooled row.
        /// </summary>
        private GameObject prefab;

        private HeroOneClickLevelUp heroLevelUp=new HeroOneClickLevelUp();
        private PetOneClickLevelUp petLevelUp = new PetOneClickLevelUp();

        /// <summary>
        /// Points at one of the two adapters above, or is null when Init got an unsupported or null
        /// argument.
        /// </summary>
        private IOneClickLevelUp Cur;
        public override void Awake()
        {
            _prefabMount = gameObject.GetComponent<PrefabMount>();
            prefab = _prefabMount.GetGameObject(typeof(OneClickResourcesItem).Name);

            _levelLabel = transform.Find("CurLevelLabel").GetComponent<UILabel>();
            _levelNextLabel = transform.Find("TargetLevelLabel").GetComponent<UILabel>();

            _needSV = transform.Find("NeedScrollView").GetComponent<UIScrollView>();
            _needGrid = _needSV.transform.Find("Need").GetComponent<UIGrid>();

            confirmBtn = transform.Find("ConfirmBtn").gameObject;
            cancelBtn = transform.Find("CancelBtn").gameObject;
        }

        public override void Init(object obj = null, bool isResume=false)
        {
            // Resetting first means an unsupported argument shows "Lv.0" for both levels and no
            // costs, and confirm does nothing.
            Cur = null;
            if (obj != null)
            {
                if (obj is App.Property.HeroInfo)
                {
                    Cur = heroLevelUp;
                    Cur.Calculate(obj);
                }
                else if (obj is App.PetNewInfo)
                {
                    Cur = petLevelUp;
                    Cur.Calculate(obj);
                }
            }
            
            
            RefreshUI();
        }

        
        /// <summary>
        /// 刷新显示
        /// </summary>
        private void RefreshUI()
        {
            if (Cur == null)
            {
                ShowResources(null);
                _levelLabel.text = "Lv.0";
                _levelNextLabel.text = "Lv.0";
            }
            else
            {
                ShowResources(Cur.Resources);
                // A hero at level 10 with a target of 15 shows "Lv.10" and "Lv.15".
                _levelLabel.text = "Lv."+Cur.CurLevel.ToString();
                _levelNextLabel.text = "Lv." + Cur.TargetLevel.ToString();
            }

        }


        public override void OnClose(GameObject button = null)
        {
           
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Handlers are removed on disable and added on enable, so reopening the panel does not
            // bind them twice.
            UIEventListener.Get(confirmBtn).onClick -= OnClickConfirm;
            UIEventListener.Get(cancelBtn).onClick -= OnClickCancelBtn;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(confirmBtn).onClick += OnClickConfirm;
            UIEventListener.Get(cancelBtn).onClick += OnClickCancelBtn;
        }

        public override void Start()
        {
        }
        /// <summary>
        /// The counter i carries from the fill loop into the hide loop. With 3 costs and 5 pooled
        /// rows, rows 0 to 2 are initialized and activated, and rows 3 and 4 are hidden. A null
        /// list hides every row. The grid is then repositioned and the scroll view reset to its
        /// start.
        /// </summary>
        public void ShowResources(List<AwardInfoDefinition> list)
        {
            int i = 0;
            if (list != null)
            {
                for (; i < list.Count; i++)
                {
                    var item = AddCostItem(i, _needItemList, _needGrid.gameObject);
                    // false puts the row in cost mode, where the count turns red if the player
                    // holds too few.
                    item.Init(list[i],false);

                }
            }
            for (; i < _needItemList.Count; i++)
            {
                _needItemList[i].gameObject.SetActive(false);
            }
            _needGrid.Reposition();
            this._needSV.ResetPosition();
        }
        private OneClickResourcesItem AddCostItem(int index, List<OneClickResourcesItem> list, GameObject parent)
        {
            OneClickResourcesItem item;
            // Callers walk indexes upward from 0, so an index past the end always equals the count
            // and appends exactly one new row.
            if (index >= list.Count)
            {
                item = NGUITools.AddChild(parent, prefab).GetComponent<HotfixItem>().InitWithHotfixName(typeof(OneClickResourcesItem).Name).panel as OneClickResourcesItem;
                list.Add(item);
            }
            else
            {
                item = list[index];
                item.gameObject.SetActive(true);
            }
            return item;
        }

        private void OnClickConfirm(GameObject go)
        {
            if (Cur != null)
            {
                // The adapter returns false when no level-up was possible, which keeps the dialog
                // open.
                if (Cur.OnClickConfirm())
                {
                    UIManager.HideModule(HotfixUIModuleName.OneClickLevelUpPanel);
                }
            }
        }

        private void OnClickCancelBtn(GameObject go)
        {
            UIManager.HideModule(HotfixUIModuleName.OneClickLevelUpPanel);
        }

    }
}
