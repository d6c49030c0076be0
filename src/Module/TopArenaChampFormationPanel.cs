/*
 * Shows another player's arena formations in three rows, each with a set of hero icons and one pet
 * slot. Awake builds the rows once. Init clears them and, depending on its argument, requests
 * formation mirrors by id, fills row 0 from cached robot defence data, or requests a real player's
 * mirrors by user id. Replies arrive through OnRequestFormationMirror, subscribed only while the
 * panel is enabled. It keeps entries for the current user and listed formation types, picks
 * distinct mirror ids, and passes each to Set to fill the row with the same index.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.Mount;
using Dalnoro.App.Util;
using Qingame.Sproto;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.App.Property;
using Dalnoro.App;
using System.Linq;

namespace Dalnoro.Module
{
    class TopArenaChampFormationPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// One icon cache per grid row; index i here matches pets[i] and grid child i.
        /// </summary>
        List<ListCache<CommonIcon>> Heross = new List<ListCache<CommonIcon>>();
        List<TopArenaChampFormationPetItem> pets = new List<TopArenaChampFormationPetItem>();
        /// <summary>
        /// Formation types requested for a real player and accepted from mirror replies; type 43 is
        /// used only as a fallback when the others give no mirror id.
        /// </summary>
        List<int> fightWayTypeList = new List<int>() { 37, 38, 39, 43 };
        uint _userId;
        uint[] mirrorIds;
        bool isMirrorId = false;
        public override void Awake()
        {
            maskClickClose = false;
            var itemPrefab = gameObject.GetComponent<PrefabMount>().GetGameObject("PetChampFormationItem");
            // The hotfix name is set on the prefab before it is cloned, so each pet item instance
            // carries it.
            itemPrefab.AddComponent<HotfixItem>().hotfixName = "TopArenaChampFormationPetItem";
            Transform grid = transform.Find("Scroll View/Grid");
            // Builds exactly three rows, so the grid needs at least three children, each with
            // FightHeroContainer and Pet under it.
            for (int i = 0; i < 3; i++)
            {
                ListCache < CommonIcon> icons = new ListCache<CommonIcon>(null);
                Heross.Add(icons);
                Transform heroContainer = grid.GetChild(i).Find("FightHeroContainer");
                for (int j = 0; j < heroContainer.childCount; j++)
                {
                    var icon = GameObjectPoolManager.iconCache.AddComponent(heroContainer.GetChild(j).gameObject);
                    icons.Add(icon);
                }
                //宠物
                var petItem = NGUITools.AddChild(grid.GetChild(i).Find("Pet").transform, itemPrefab);
                // InitAwake is called directly so the panel exists before it is read and stored in
                // pets.
                petItem.GetComponent<HotfixItem>().InitAwake();
                var petPanel = petItem.GetComponent<HotfixItem>().panel as TopArenaChampFormationPetItem;
                pets.Add(petPanel);
            }

        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // State is reset before obj is parsed, so an argument of any other type leaves an
            // empty panel with nothing requested.
            mirrorIds = null;
            _userId = 0;
            SetDefault();
            isMirrorId = false;
            SetList();
            // An object[] is read as a user id followed by a uint[] of mirror ids, and duplicate
            // ids are dropped before the request. The reply is still filtered by this user id, so
            // it must match the owner of the mirrors.
            if (obj is object[])
            {
                isMirrorId = true;
                object[] temObj = obj as object[];
                _userId = System.Convert.ToUInt32(temObj[0]);
                mirrorIds = temObj[1] as uint[];
            }
            else if (obj is uint)
            {
                _userId = System.Convert.ToUInt32(obj);
                isMirrorId = false;
            }
            if (isMirrorId)
            {
                if (mirrorIds != null && mirrorIds.Length > 0)
                {
                    List<uint> mirrorIdList = new List<uint>();
                    for (int i = 0; i < mirrorIds.Length; i++)
                    {
                        if (!mirrorIdList.Contains(mirrorIds[i]))
                        {
                            mirrorIdList.Add(mirrorIds[i]);
                        }
                    }
                    FightManager.formationHandler.RequestFormationMirror(mirrorIdList);
                }

            }
            else
            {
                if (_userId != 0)
                {
                    if (ProjectSetting.IsRobot(_userId))
                    {
                        // Robots are answered from cached defence info without a request, and only
                        // row 0 is filled.
                        if (HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(_userId, out ArenaDefenceInfo defenceInfo, true, 37))
                        {
                            TopArenaUtil.SetRobotHeroList(defenceInfo.heros, Heross[0]);
                        }
                    }
                    else
                    {
                        HotFormationHandler.RequestFormationMirror(_userId, fightWayTypeList);
                    }
                }
            }
        }
        /// <summary>
        /// Recreates any icon slot that has become null from the matching child of
        /// FightHeroContainer; any exception is caught and ignored, which leaves the rows as they
        /// are.
        /// </summary>
        public void SetList()
        {
            try
            {
                Transform grid = transform.Find("Scroll View/Grid");
                for (int i = 0; i < Heross.Count; i++)
                {
                    List<CommonIcon> icons = Heross[i].GetList();
                    if (grid.childCount > i && icons != null)
                    {
                        Transform heroContainer = grid.GetChild(i).Find("FightHeroContainer");
                        for (int j = 0; j < heroContainer.childCount; j++)
                        {
                            if (j < icons.Count && icons[j] == null)
                            {
                                icons[j] = GameObjectPoolManager.iconCache.AddComponent(heroContainer.GetChild(j).gameObject);
                            }
                        }
                    }
                }

            }
            catch
            {
            }
        }
        /// <summary>
        /// Clears all three hero rows and hides every pet item through Init(null).
        /// </summary>
        private void SetDefault()
        {
            TopArenaUtil.SetHeroList(null, Heross[0]);
            TopArenaUtil.SetHeroList(null, Heross[1]);
            TopArenaUtil.SetHeroList(null, Heross[2]);
            for (int i = 0; i < pets.Count; i++)
            {
                pets[i].Init(null);
            }
        }
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {

        }

        public override void OnDisable()
        {
            // After unsubscribing, replies that arrive while the panel is disabled are not
            // applied.
            FightManager.formationHandler.OnRequestFormationMirror -= OnRequestFormationMirror;
            Heross[0].OnDisable();
            Heross[1].OnDisable();
            Heross[2].OnDisable();
        }

        public override void OnEnable()
        {
            FightManager.formationHandler.OnRequestFormationMirror += OnRequestFormationMirror;

        }

        /// <summary>
        /// Example: entries for this user of type 37 with mirror 5, type 38 with mirror 5 and type
        /// 43 with mirror 9 give ids [5], so only row 0 is filled, from the first entry with mirror
        /// 5; if only the type 43 entry existed, ids would be [9].
        /// </summary>
        public void OnRequestFormationMirror(List<FightMirrorInfo> list)
        {

            List<FightMirrorInfo> mirroList = new List<FightMirrorInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                if (fightWayTypeList.Contains(list[i].formationType) && list[i].userId == _userId)
                {
                    mirroList.Add(list[i]);
                }
            }
            List<uint> ids = new List<uint>();
            for (int i = 0; i < mirroList.Count; i++)
            {
                if (!ids.Contains(mirroList[i].mirrorId) && mirroList[i].formationType != 43)
                {
                    ids.Add(mirroList[i].mirrorId);
                }
            }
            if (ids.Count == 0)
            {                
               //如果3v3中没有，就取3v1的数据
                for (int i = 0; i < mirroList.Count; i++)
                {
                    if (!ids.Contains(mirroList[i].mirrorId) && mirroList[i].formationType == 43)
                    {
                        ids.Add(mirroList[i].mirrorId);
                    }
                }
            }
            // Each distinct id fills the row at its position in ids, using the first entry that
            // matches it.
            if (mirroList.Count > 0 && ids != null && ids.Count > 0)
            {
                for (int i = 0; i < ids.Count; i++)
                {
                    for (int k = 0; k < mirroList.Count; k++)
                    {
                        if (ids[i] == mirroList[k].mirrorId)
                        {
                            Set(mirroList, i, k);
                            break;
                        }
                    }
                }
            }
        }
        private void Set(List<FightMirrorInfo> mirroList, int i, int k)
        {
            List<HeroInfo> heroes = new List<HeroInfo>();
            for (int j = 0; j < mirroList[k].heroList.Count; j++)
            {
                heroes.Add(mirroList[k].heroList[j].info);
            }
            TopArenaUtil.SetHeroList(heroes, Heross[i]);
            // The pet comes only from the PetList string on the first hero, and only the first
            // parsed pet is shown; with no PetList the pet slot stays hidden, as SetDefault left
            // it.
            if (mirroList[k].heroList.Count > 0 && mirroList[k].heroList[0].passHotData.ContainsKey("PetList"))
            {
                string temPetInfo = mirroList[k].heroList[0].passHotData["PetList"];
                if (!string.IsNullOrEmpty(temPetInfo))
                {
                    List<PetMirrorInfo> pList = HotFormationHandler.GetPetMirrorInfo(temPetInfo);
                    if (pList != null && pList != null && pList.Count > 0)
                    {
                        pets[i].Init(pList[0].GetPetNewInfo());
                    }
                }
            }
        }

    }
}
