// Stand-in for the client's ChampionHandler: the champion arena state of the player.
// The server pushes the player's changed rank (Rank, Score, as src reads them) as "champion.selfRank": the stand-in's own name.
// Left empty: OnAreaSelfRankChanged, ShowPanel, LoadHeroList (src's patches replace them and do not call them); Init (src's patch calls it and reads nothing it sets).
using System;
using System.Collections.Generic;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Qingame.Sproto;

namespace Dalnoro.App.Arena
{
    public class ChampionHandler
    {
        public Action OnFormationSave;
        public Action OnMyInfoComplete;
        public ArenaPlayerInfo myPlayerInfo;
        public int[] formationIds = new int[0];
        public List<HeroInfo> tempHeroList = new List<HeroInfo>();
        public List<PetInfo> tempPetInfo = new List<PetInfo>();
        public DateTime startTime;
        public DateTime matchEndTime;
        public bool isOpen;
        public int realTimeFightPower;
        public const string SelfRankCommand = "champion.selfRank";

        public ChampionHandler()
        {
            SocketConnection.AddCommandListener(SelfRankCommand, OnAreaSelfRankChanged);
        }

        public bool IsOpen(bool showTips)
        {
            return isOpen;
        }

        public void ClearTempHeros()
        {
            tempHeroList.Clear();
            tempPetInfo.Clear();
        }

        public void Init()
        {
        }

        private void LoadHeroList(FightSettingInfo info1, FightSettingInfo info2, FightSettingInfo info3)
        {
        }

        public int GetRealTimeFightPower()
        {
            return realTimeFightPower;
        }

        public bool VerifyEnterFight(Action callBack)
        {
            if (!isOpen)
            {
                return false;
            }
            callBack?.Invoke();
            return true;
        }

        private void DispatchMyInfoComplete()
        {
            OnMyInfoComplete?.Invoke();
        }

        private void OnAreaSelfRankChanged(SpRpcResult spRpcResult)
        {
        }

        public void ShowPanel(List<DuplicateDropBoxInfo> infoList, BattleResultInfo resultInfo)
        {
        }
    }
}
