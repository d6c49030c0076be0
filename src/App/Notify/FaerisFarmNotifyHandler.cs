/*
 * Marks the farm when a crop is ready to harvest. GetCount reads the player's own farm info. For
 * each planted item that has a seed definition, it compares the seconds since planting, in server
 * local time, against that seed's mature time. Planting, harvesting and loading the farm's own
 * info each call DispatchNotify. Init and Destroy pair the same three subscriptions.
 */
using System;
using UnityEngine;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
namespace Dalnoro.App.Notify
{
    internal class FaerisFarmNotifyHandler : BaseNotifyHandle
    {
        public FaerisFarmNotifyHandler(int type) : base(type, 0) { }

        public override void Destroy()
        {
            base.Destroy();
            HomeworldFarmManager.OnSetSeedBack -= new Action<uint, uint>(OnSetSeed);
            HomeworldFarmManager.OnGetSeedBack -= new Action(OnGetSetBack);
            HomeworldFarmManager.OnFarmInitSelfInfoBack -= new Action(OnSelfBack);
        }

        public override void Init()
        {
            base.Init();
            HomeworldFarmManager.OnSetSeedBack += new Action<uint, uint>(OnSetSeed);
            HomeworldFarmManager.OnGetSeedBack += new Action(OnGetSetBack);
            HomeworldFarmManager.OnFarmInitSelfInfoBack += new Action(OnSelfBack);
        }

        private void OnGetSetBack()
        {
            DispatchNotify();
        }

        private void OnSetSeed(uint arg1, uint arg2)
        {
            DispatchNotify();
        }

        public override int GetCount()
        {

            // A locked farm returns 0 before any farm data is read.
            if (!User.LevelOpenVerify.IsOpen(FuncFixedId.FarmOpen, false))
            {
                return 0;
            }
            var info = HomeworldFarmManager.GetInfo(UserManager.roleId);
            // With no farm info loaded, the result falls through to the base count.
            if (info != null)
            {
                foreach (var item in info.framsItems)
                {
                    HomeworldFearyDefintion def = HomeworldFarmDefined.GetInstance().GetSeedDef(item.itemId);
                    if (def != null)
                    {
                        DateTime startTime = TimeUtil.ToServerLocalDateTime(item.startTime);
                        // The comparison is strict: with matureTime 3600, a seed planted at
                        // 10:00:00 reports ready at 11:00:01 (3601 s) but not at 11:00:00 (3600
                        // s).
                        if ((TimeManager.GetServerLocalDateTime() - startTime).TotalSeconds > def.matureTime)
                        {
                            return 1;
                        }
                    }
                }

            }
            // Reached when no item is ripe; items without a seed definition are skipped.
            return base.GetCount();
        }

        private void OnSelfBack()
        {
            DispatchNotify();
        }

    }
}
