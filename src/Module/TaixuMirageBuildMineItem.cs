/*
 * Shows the mine entry: a lock while TaiXuMirageMineManager reports it closed, two toggles, and a
 * grid of stored outputs while CanGet is true. otherState shows whether SlaveList is non-empty and
 * selfState shows IsSlave. Init recalculates storage, draws, and starts a timeout loop in which
 * DelayInvoke updates the toggles, recalculates storage and schedules itself again after
 * OutputInterval until OnDisable removes it. RefreshOutput redraws the slots from Init and from
 * the manager's OnRefreshStorage and OnGetOutputSuccess events.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Dalnoro.Module
{
    using App.Notify;
    using App.TaixuMirage;
    using App.UI;
    using Enums;
    using Hotfix;
    using Mount;
    using Qingame.Utils;
    using UI;

    public class TaixuMirageBuildMineItem : IGameHotFixItemInterface
    {
        UIGrid _itemGetGrid;
        GameObject _lock;
        /// <summary>
        /// One ShowResouceGroup per child of the ItemGet grid, in child order. The child count
        /// fixes how many stored outputs can be shown.
        /// </summary>
        List<ShowResouceGroup> getList = new List<ShowResouceGroup>();
        ToggleButton selfState;
        ToggleButton otherState;
        public override void Awake()
        {
       
            _itemGetGrid = transform.Find("BuidingInfoGroup/ItemGet").GetComponent<UIGrid>();
            if (_itemGetGrid != null)
            {

                for (int i = 0; i < _itemGetGrid.transform.childCount; i++)
                {
                    ShowResouceGroup group = new ShowResouceGroup(_itemGetGrid.transform.GetChild(i));
                    getList.Add(group);
                }
            }
            _lock = transform.Find("BuidingInfoGroup/Lock").gameObject;
         
            selfState = transform.Find("SelfStateToggle").GetComponent<ToggleButton>();
            otherState= transform.Find("OtherStateToggle").GetComponent<ToggleButton>();
        }

        public void Init()
        {
            TaiXuMirageMineManager.CalculateStorage(); 
            RefreshUI();
            Tick.AddTimeoutInvoke(DelayInvoke, TaiXuMirageMineManager.OutputInterval);
        }

        void RefreshUI()
        {
            // While the mine is closed, the toggles are hidden and the lock is shown. The output
            // grid is still decided separately by CanGet in RefreshOutput.
            bool isOpen = TaiXuMirageMineManager.IsOpen();
            if (!isOpen)
            {
                selfState.gameObject.SetActive(false);
                otherState.gameObject.SetActive(false);
            }
            else
            {
                selfState.gameObject.SetActive(true);
                otherState.gameObject.SetActive(true);
            }
            _lock.SetActive(!isOpen);
            RefreshOutput();

        }


        /// <summary>
        /// The widget key appends the slot index to the number and the object name, so each slot's
        /// red point gets its own widget.
        /// </summary>
        void ShowRedPoint(GameObject target, int i)
        {
            var type = 10098;
            NotifyInfo info = new NotifyInfo();
            info.attachObject = target;
            info.type = type;
            UIManager.ShowWidget("NotifyRoundTip", type + this.gameObject.name+i, info);
        }

        /// <summary>
        /// Does not redraw the slots itself; that happens only in RefreshOutput.
        /// </summary>
        void DelayInvoke()
        {
            otherState.selected = (TaiXuMirageMineManager.SlaveList.Count > 0);
            selfState.selected = TaiXuMirageMineManager.IsSlave();
            TaiXuMirageMineManager.CalculateStorage();
            // Adding the timeout again here keeps the loop going. Only the RemoveTimeoutInvoke in
            // OnDisable ends it.
            Tick.AddTimeoutInvoke(DelayInvoke, TaiXuMirageMineManager.OutputInterval);
        }

        void RefreshOutput()
        {
            bool canGet = TaiXuMirageMineManager.CanGet();
            otherState.selected = (TaiXuMirageMineManager.SlaveList.Count > 0);
            selfState.selected = TaiXuMirageMineManager.IsSlave();
            if (canGet)
            {
                _itemGetGrid.gameObject.SetActive(true);
                var storageList = TaiXuMirageMineManager.StorageList;
                // A null StorageList counts as empty.
                int len = storageList == null ? 0 : storageList.Count;
                // Slot i shows storage entry i. Slots past the storage count are hidden, and
                // entries past the slot count are not shown. With 3 slots and 2 entries, slots 0
                // and 1 show and slot 2 is hidden.
                for (int i = 0; i < getList.Count; i++)
                {
                    ShowResouceGroup group = getList[i];
                    if (i < len)
                    {
                        group.transform.gameObject.SetActive(true);
                        group.SetIcon(storageList[i].id);
                        group.Show(storageList[i].StorageStr, string.Empty);
                        ShowRedPoint(group.transform.Find("RedPoint").gameObject,i);
                    }
                    else
                    {
                        group.transform.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                _itemGetGrid.gameObject.SetActive(false);
            }

        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(this.gameObject).onClick -= OnCLick;

            if (_itemGetGrid != null)
            {
                UIEventListener.Get(_itemGetGrid.gameObject).onClick -= OnGetClick;
            }
            Tick.RemoveTimeoutInvoke(DelayInvoke);

            TaiXuMirageMineManager.OnGetOutputSuccess -= OnGetOutputSuccess;
            TaiXuMirageMineManager.OnRefreshStorage -= OnRefreshStorage;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this.gameObject).onClick += OnCLick;

            if (_itemGetGrid != null)
            {
                UIEventListener.Get(_itemGetGrid.gameObject).onClick += OnGetClick;
            }

            TaiXuMirageMineManager.OnGetOutputSuccess += OnGetOutputSuccess;
            TaiXuMirageMineManager.OnRefreshStorage += OnRefreshStorage;
        }

        void OnRefreshStorage()
        {
            RefreshOutput();
        }

        void OnGetOutputSuccess()
        {
            RefreshOutput();
        }


        /// <summary>
        /// Collection calls TaixuMirageManager.GetBuildAllAward, the building manager, not
        /// TaiXuMirageMineManager.
        /// </summary>
        void OnGetClick(GameObject go)
        {
            TaixuMirageManager.GetBuildAllAward();
        }
        public override void Start()
        {
        }

        /// <summary>
        /// IsOpen(true) gates the panel. When it returns false, this click does nothing further.
        /// </summary>
        public void OnCLick(GameObject btn)
        {
            if (!TaiXuMirageMineManager.IsOpen(true))
            {
                return;
            }
            UIManager.ShowModule(HotfixUIModuleName.TaixuMirageMinePanel);
        }
    }
}
