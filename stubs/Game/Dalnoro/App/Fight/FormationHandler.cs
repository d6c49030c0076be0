// Stand-in for the client's FormationHandler: keeps the saved formations, one per fight way. Its requests use the
// commands src's replacements name (c3107, c3508, c4075).
using System;
using System.Collections.Generic;
using System.Collections;
using Dalnoro.App.Arena;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Qingame.Sproto;
using Qingame.Utils;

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
        // The player's formations, as the server sends them (one entry per fight way type).
        public void Initialize(SpRpcResult result)
        {
            _formations.Clear();
            SpObject[] array = result.Data.ToArray();
            if (array != null)
            {
                foreach (SpObject item in array)
                {
                    FightSettingInfo info = FightSettingInfo.CreateFromProto(item);
                    _formations.Add(info);
                    SetHeroAddTeam(info.list, info.fightWayType);
                }
            }
        }
        public void RemoveHeroFromAllTeam(HeroInfo info)
        {
            foreach (FightSettingInfo setting in _formations)
            {
                setting.list.RemoveAll(p => p.uid == info.uid);
            }
            info.team.Clear();
        }
        public void ReqSaveFormation(FightSettingInfo data, SpObject obj, SpObject petObj)
        {
            _data = data;
            SocketConnection.SendAsync("c3508", new SpTable("HeroList", obj, "PetList", petObj, "Type", data.fightWayType), result =>
            {
                FightSettingInfo old = GetFormation(data.fightWayType);
                if (old != null)
                {
                    SetHeroRemoveTrem(old.list, data.fightWayType);
                    _formations.Remove(old);
                }
                _formations.Add(data);
                SetHeroAddTeam(data.list, data.fightWayType);
                DispatchFormationSave(result);
            });
        }
        // The snapshots of formations by id: each answer entry holds its id and the snapshot as JSON.
        public void RequestFormationMirror(List<uint> data)
        {
            SocketConnection.SendAsyncDiscRetry("c4075", new SpTable("id", new SpList<uint>(data)), result =>
            {
                List<FightMirrorInfo> mirrors = new List<FightMirrorInfo>();
                SpObject[] array = result.Data.ToArray();
                if (array != null)
                {
                    foreach (SpObject item in array)
                    {
                        Hashtable mirror = item["mirror"] != null ? JsonUtil.jsonDecode(item["mirror"].AsString()) as Hashtable : null;
                        if (mirror != null)
                        {
                            mirrors.Add(new FightMirrorInfo
                            {
                                mirrorId = item["id"].AsUint(),
                                formationType = mirror["Type"] != null ? Convert.ToInt32(mirror["Type"]) : 0,
                                userId = mirror["UserId"] != null ? Convert.ToUInt32(mirror["UserId"]) : 0,
                            });
                        }
                    }
                }
                DispatchRequestFormationMirror(mirrors);
            });
        }
        // The defence formations of several players, each for the given fight way types.
        public void RequestOpponentDefenseInfo(int[] sceneTypes, uint[] userIds, Dictionary<uint, string> map)
        {
            foreach (uint userId in userIds)
            {
                string name;
                map.TryGetValue(userId, out name);
                SendOpponentDefenseInfo(userId, name, sceneTypes);
            }
        }
        public void RequestOpponentDefenseInfo(uint userId, string name, int fightWayType)
        {
            SendOpponentDefenseInfo(userId, name, new int[] { fightWayType });
        }
        private void SendOpponentDefenseInfo(uint userId, string name, int[] fightWayTypes)
        {
            SpTable table = new SpTable("UserId", userId, "Type", new SpList<int>(fightWayTypes));
            SocketConnection.SendDiscRetry("c3107", table, result =>
            {
                SpObject[] array = result.Data.ToArray();
                if (array == null)
                {
                    DispatchPvpDefenceInfoBackError(userId);
                    return;
                }
                foreach (SpObject item in array)
                {
                    int type = item["Type"] != null ? item["Type"].AsInt() : fightWayTypes[0];
                    DispatchPvpDefenceInfoBack(ArenaDefenceInfo.CreateFromProto(item, type, userId, name));
                }
            }, result => DispatchPvpDefenceInfoBackError(userId));
        }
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
        private void DispatchFormationSave(SpRpcResult result)
        {
            OnFormationSave?.Invoke(_data);
        }
        private void DispatchPvpDefenceInfoBack(ArenaDefenceInfo info)
        {
            OnDefenceInfoBack?.Invoke(info);
        }
        private void DispatchPvpDefenceInfoBackError(uint code)
        {
            if (OnPvpDefenceInfoBackError != null)
            {
                OnPvpDefenceInfoBackError(code);
            }
        }
        // Each hero of the list is marked as being in (or out of) the team of the fight way type.
        private void SetHeroAddTeam(List<FightPositionInfo> list, int fightWayType)
        {
            foreach (FightPositionInfo pos in list)
            {
                HeroInfo hero = HeroManager.GetInfoByUid(pos.uid);
                if (hero != null && !hero.team.Contains(fightWayType))
                {
                    hero.team.Add(fightWayType);
                }
            }
        }
        private void SetHeroRemoveTrem(List<FightPositionInfo> list, int fightWayType)
        {
            foreach (FightPositionInfo pos in list)
            {
                HeroManager.GetInfoByUid(pos.uid)?.team.Remove(fightWayType);
            }
        }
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
        private void DispatchRequestFormationMirror(List<FightMirrorInfo> mirrors)
        {
            OnRequestFormationMirror?.Invoke(mirrors);
        }
    }
}
