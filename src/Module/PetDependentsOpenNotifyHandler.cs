/*
 * Drives a notification count for pets that is 1 when any pet in PetNewManager.petList has a red
 * point, and 0 otherwise. Each time the pet dependents are opened, upgraded or worn, a new
 * notification is dispatched. When "NewPetReqListEvent" arrives, the list of cost item ids is
 * rebuilt first. A change in the count of one of those items also dispatches. Init and Destroy
 * attach and detach the same set of handlers.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class PetDependentsOpenNotifyHandler : App.Notify.BaseNotifyHandle
    {
        public PetDependentsOpenNotifyHandler(int type) : base(type)
        {
        }

        public override void Destroy()
        {
            base.Destroy();
            ItemManager.OnCountChange -= OnCountChange;
            PetNewManager.OnOpenDependents -= OnOpenDependents;
            PetNewManager.OnUpDependents -= OnUpDependents;
            PetNewManager.OnWearDependents -= OnWearDependents;
            HotfixEventUtil.RemoveEventListener("NewPetReqListEvent", NewPetReqListEvent);
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void Init()
        {
            // Removing each handler before adding it leaves one subscription per handler even if
            // Init runs more than once, because removing a delegate that is not attached does
            // nothing.
            ItemManager.OnCountChange -= OnCountChange;
            PetNewManager.OnOpenDependents -= OnOpenDependents;
            PetNewManager.OnUpDependents -= OnUpDependents;
            PetNewManager.OnWearDependents -= OnWearDependents;
            HotfixEventUtil.RemoveEventListener("NewPetReqListEvent", NewPetReqListEvent);
            ItemManager.OnCountChange += OnCountChange;
            PetNewManager.OnOpenDependents += OnOpenDependents;
            PetNewManager.OnUpDependents += OnUpDependents;
            PetNewManager.OnWearDependents += OnWearDependents;
            HotfixEventUtil.AddEventListener("NewPetReqListEvent", NewPetReqListEvent);
        }

        void OnWearDependents(uint arg1, uint arg2)
        {
            DispatchNotify();
        }

        private void OnUpDependents(uint uid, uint arg2)
        {
            DispatchNotify();
        }

        #region 不能从ItemManager里面获取16100004（改变成requestfuc） 得在这里写个list

        /// <summary>
        /// Empty until NewPetReqListEvent first runs, so before then OnCountChange dispatches
        /// nothing.
        /// </summary>
        private List<uint> _itemList = new List<uint>();
        void NewPetReqListEvent(object obj)
        {
            _itemList.Clear();
            var spouseDefs = NewPetSpouseDefined.GetInstance().dict;
            // Pet indexes are taken as 1..spouseDefs.Count, so this assumes the keys run without gaps
            // from 1. Duplicate item ids are kept only once.
            for (int petIndex = 1; petIndex <= spouseDefs.Count; petIndex++)
            {
                // Reads the level-1 definition of each pet index and skips any index whose
                // definition or costItems is null.
                var deflevel = NewPetSpouseDefined.GetInstance().GetLevelDef((uint)petIndex, 1);
                if (deflevel != null && deflevel.costItems != null)
                {
                    for (int i = 0; i < deflevel.costItems.Length; i++)
                    {
                        var item = deflevel.costItems[i];
                        if (!_itemList.Contains(item))
                            _itemList.Add(item);
                    }
                }
            }
            DispatchNotify();
        }
        #endregion 不能从ItemManager里面获取16100004（改变成requestfuc）

        private void OnOpenDependents(uint uid, uint arg2)
        {
            DispatchNotify();
        }

        void OnCountChange(uint id, long arg2)
        {
            // Only changes to the tracked cost items trigger a dispatch.
            if (_itemList.Contains(id))
                DispatchNotify();
        }

        public override int GetCount()
        {
            // Returns 1 at the first pet with a red point. An empty pet list gives 0.
            var pets = PetNewManager.petList;
            for (int i = 0; i < pets.Count; i++)
            {
                if (PetNewManager.IsRedPoint(pets[i]))
                {
                    return 1;
                }
            }
            return 0;
        }
    }
}
