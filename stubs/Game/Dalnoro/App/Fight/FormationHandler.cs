// Stand-in for the client's FormationHandler: keeps the saved formations, one per fight way.
using System;
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Dalnoro.App.Property;
using Qingame.Sproto;

namespace Dalnoro.App.Fight
{
    public class FormationHandler
    {
        public int GetFightPower(FightSettingInfo info)
        {
            int power = 0;
            if (info == null)
            {
                return power;
            }
            foreach (FightPositionInfo pos in info.list)
            {
                HeroInfo hero = HeroManager.GetInfoByUid(pos.uid);
                if (hero != null)
                {
                    power += hero.fightPower;
                }
            }
            return power;
        }

        public int GetFightPower(int fightWayType)
        {
            return GetFightPower(GetFormation(fightWayType));
        }
        public void Initialize(SpRpcResult result)
        { }
        public void RemoveHeroFromAllTeam(HeroInfo info)
        { }
        public void ReqSaveFormation(FightSettingInfo data, SpObject obj, SpObject petObj)
        { }
        public void RequestFormationMirror(List<uint> data)
        { }
        public void RequestOpponentDefenseInfo(int[] sceneTypes, uint[] userIds, Dictionary<uint, string> map)
        { }
        public void RequestOpponentDefenseInfo(uint userId, string name, int fightWayType)
        { }
        public void SaveFormation(FightSettingInfo data)
        {
            _formations.RemoveAll(f => f.fightWayType == data.fightWayType);
            _formations.Add(data);
            _data = data;
            if (OnFormationSave != null)
            {
                OnFormationSave(data);
            }
        }
        private void DispatchFormationSave(SpRpcResult p0)
        { }
        private void DispatchPvpDefenceInfoBack(object p0)
        { }
        private void DispatchPvpDefenceInfoBackError(uint code)
        {
            if (OnPvpDefenceInfoBackError != null)
            {
                OnPvpDefenceInfoBackError(code);
            }
        }
        private void SetHeroAddTeam(object p0, object p1)
        { }
        private void SetHeroRemoveTrem(List<FightPositionInfo> p0, object p1)
        { }
        private List<FightSettingInfo> _formations = new List<FightSettingInfo>();
        private FightSettingInfo _data;
        public enum FormationType
        {
            Arena = 1,
        }
        public FightSettingInfo GetFormation(int fightWayType)
        {
            return _formations.Find(f => f.fightWayType == fightWayType);
        }

        public bool HasFormation(int fightWayType)
        {
            return GetFormation(fightWayType) != null;
        }
        public event Action<ArenaDefenceInfo> OnDefenceInfoBack;
        public event Action<FightSettingInfo> OnFormationSave;
        public event Action<uint> OnPvpDefenceInfoBackError;
        public event Action<List<FightMirrorInfo>> OnRequestFormationMirror;
        private void DispatchRequestFormationMirror(List<FightMirrorInfo> p0)
        { }
    }
}
