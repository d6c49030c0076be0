// Stand-in for the client's fountain manager: the turntables the server reported and the grids each spin gave.
// A table's answer ("CostId", "Cost1", "Cost10", "TreviLevel10": the stand-in's own keys) is kept as the type's turntable
// and told (OnTableRefresh, the stand-in's own event) with the request's param as its refresh type.
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro.App.TreviFountain
{
    public static class TreviFountainManager
    {
        public static readonly Dictionary<TreviFountainType, TreviTableInfo> tableInfos = new Dictionary<TreviFountainType, TreviTableInfo>();
        public static Dictionary<TreviFountainType, List<uint>> rollingAwardGrid = new Dictionary<TreviFountainType, List<uint>>();

        public static Action<TreviFountainType, uint, List<TreviGroupDefinition>> OnGetAwardGridCompelete;
        public static Action<TreviFountainType, byte> OnTableRefresh;

        public static TreviTableInfo TryGetTurntableInfoList(TreviFountainType type)
        {
            TreviTableInfo info;
            tableInfos.TryGetValue(type, out info);
            return info;
        }

        // The command names are the stand-in's own; the host answers them.
        public static void TableInfoReq(TreviFountainType type, uint param, bool force)
        {
            SocketConnection.SendAsync("trevi.table", new SpTable("Type", (byte)type, "Param", param), result =>
            {
                tableInfos[type] = new TreviTableInfo { definition = new TreviTableInfo.TreviTableDefinition { type = type,
                    costId = result.Data["CostId"].AsUint(), cost1 = result.Data["Cost1"].AsInt(),
                    cost10 = result.Data["Cost10"].AsInt(), treviLevel10 = result.Data["TreviLevel10"].AsInt() } };
                OnTableRefresh?.Invoke(type, (byte)param);
            });
        }

        public static void TakeTurningReq(TreviFountainType type, uint times)
        {
            SocketConnection.SendAsync("trevi.turn", new SpTable("Type", (byte)type, "Times", times), result =>
            {
                // The grid ids the spin gave, looked up in the turntable's grid rows.
                List<TreviGroupDefinition> grids = new List<TreviGroupDefinition>();
                List<uint> ids;
                TreviTableInfo table = TryGetTurntableInfoList(type);
                if (rollingAwardGrid.TryGetValue(type, out ids) && table != null)
                {
                    foreach (uint id in ids)
                    {
                        TreviGroupDefinition def = table.gridDefList.Find(p => p.id == id);
                        if (def != null)
                        {
                            grids.Add(def);
                        }
                    }
                }
                DispatchGetAward(type, times, grids);
            });
        }

        private static void DispatchGetAward(TreviFountainType type, uint times, List<TreviGroupDefinition> grids)
        {
            OnGetAwardGridCompelete?.Invoke(type, times, grids);
        }
    }
}
