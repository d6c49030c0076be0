// Stand-in for the client's seal-land manager: the camps' progress, fight and sweep counts, as the server reports them.
// Left empty: LookComFight (the fight on screen; src's patch calls it only as its own wrapper).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.SealLand
{
    public static class SealLandManager
    {
        public static uint FightAwardId;
        public static uint SweepAwardId;
        public static int fightTimes;
        public static int sweepTimes;
        public static int maxSweep;
        public static LevelDefinition definition;
        public static List<SealLandInfo> list = new List<SealLandInfo>();
        public static List<SealLandItemInfo> items = new List<SealLandItemInfo>();
        // Camp -> fight way type of its fights.
        public static readonly Dictionary<byte, int> fightWayTypes = new Dictionary<byte, int>();

        public static Action OnSealLandInit;
        public static Action<bool, byte, uint> OnSealLandFight;

        public static SealLandInfo GetSealLandInfo(byte camp)
        {
            return list.Find(i => i.camp == camp);
        }

        // The stages of one camp.
        public static List<SealLandItemInfo> GetListByCamp(byte camp)
        {
            return items.FindAll(i => i.sealLandInfo != null && i.sealLandInfo.camp == camp);
        }

        public static int GetFightWayTypeCamp(byte camp)
        {
            int type;
            return fightWayTypes.TryGetValue(camp, out type) ? type : 0;
        }

        public static void LookComFight(bool isSkip)
        {
        }
    }
}
