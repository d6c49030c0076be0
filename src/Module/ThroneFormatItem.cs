/*
 * Shows a formation of hero icons plus one pet slot, each with a lock overlay. Refresh draws a
 * player's mirror formation, or locked empty slots when given null. ShowAsUnknow locks every slot,
 * including the pet. Show draws the monsters of a wave definition, and Hide switches the whole
 * item off. Each draw method activates the item first, so any of them undoes Hide.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ThroneFormatItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Index-aligned with lockSp: Awake gives both lists one entry per child of Heros.
        /// </summary>
        private ListCache<CommonIcon> heros;

        private List<GameObject> lockSp = new List<GameObject>() ;

        private TopArenaChampFormationPetItem pet;

        private GameObject petLockSp;

        public override void Awake()
        {
            heros = new ListCache<CommonIcon>(null);
            Transform transform = base.transform.Find("Heros");
            for (int i = 0; i < transform.childCount; i++)
            {
                CommonIcon component = GameObjectPoolManager.iconCache.AddComponent(transform.GetChild(i).gameObject);
                lockSp.Add(transform.GetChild(i).Find("Lock").gameObject);
                heros.Add(component);
            }
            GameObject gameObject = base.transform.Find("Pet/PetChampFormationItem").gameObject;
            // The pet slot is hosted through HotfixItem and read back as a
            // TopArenaChampFormationPetItem.
            gameObject.AddComponent<HotfixItem>().InitWithHotfixName(typeof(TopArenaChampFormationPetItem).Name);
            pet = gameObject.GetComponent<HotfixItem>().panel as TopArenaChampFormationPetItem;
            petLockSp = base.transform.Find("Pet/Lock").gameObject;
        }

        /// <summary>
        /// With null, every hero lock shows but the pet lock is hidden. Otherwise heroList needs at
        /// least one entry, because the pet list is read from the first hero's passHotData under
        /// PetList. Only the first parsed pet is drawn, and the pet slot stays empty when the key
        /// is missing, blank or parses to nothing.
        /// </summary>
        public void Refresh(FightMirrorInfo parm)
        {
            gameObject.SetActive(true);
            if (parm == null)
            {
                for (int i = 0; i < heros.Count; i++)
                {
                    heros[i].Clear();
                }
                pet.Init(null);
                petLockSp.SetActive(false);
                for (int j = 0; j < lockSp.Count; j++)
                {
                    lockSp[j].gameObject.SetActive(true);
                }
                return ;
            }
           
            // Clearing the pet first keeps an earlier pet from staying on screen when the new
            // formation has none.
            pet.Init(null);
            FightMirrorInfo fightMirrorInfo = parm;
            List<HeroInfo> heroInfos = new List<HeroInfo> ();
            for(int hero = 0; hero < fightMirrorInfo.heroList.Count; hero ++)
            {
                heroInfos.Add(fightMirrorInfo.heroList[hero].info);
            }
            TopArenaUtil.SetHeroList(heroInfos, heros);
            if (fightMirrorInfo.heroList[0].passHotData.ContainsKey("PetList"))
            {
                string petListText = fightMirrorInfo.heroList[0].passHotData["PetList"];
                if (!string.IsNullOrEmpty(petListText))
                {
                    List<PetMirrorInfo> petMirrorInfo = HotFormationHandler.GetPetMirrorInfo(petListText);
                    if (petMirrorInfo != null && petMirrorInfo != null && petMirrorInfo.Count > 0)
                    {
                        pet.Init(petMirrorInfo[0].GetPetNewInfo());
                    }
                }

            }
            for (int j = 0; j < lockSp.Count; j++)
            {
                lockSp[j].gameObject.SetActive(false);
            }
            petLockSp.SetActive(false);
        }

        public void ShowAsUnknow()
        {
            gameObject.SetActive(true);
            for (int i = 0; i < lockSp.Count; i++)
            {
                lockSp[i].gameObject.SetActive(true);
            }
            petLockSp.gameObject.SetActive(true);
            pet.Init(null);
            TopArenaUtil.SetHeroList(null, heros);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Fills icons in spawner order, skipping spawners without a monster and stopping once
        /// every icon is used. Spawners monster, none, monster with five icons fill icons 0 and 1
        /// and leave icons 2 to 4 cleared. Nothing is locked in this mode.
        /// </summary>
        public void Show(WaveDefinition waveDef)
        {
            gameObject.SetActive(true);
            for (int i = 0; i < lockSp.Count; i++)
            {
                lockSp[i].gameObject.SetActive(false);
            }
            petLockSp.gameObject.SetActive(false);
            int heroIndex = 0;
            for (int j = 0; j < heros.Count; j++)
            {
                heros[j].Clear();
            }
            pet.Init(null);
            for (int k = 0; k < waveDef.spawnerList.Length; k++)
            {
                UnitSpawnerDefinition unitSpawnerDefinition = waveDef.spawnerList[k];
                if (unitSpawnerDefinition.monsterDef != null && heroIndex < heros.Count)
                {
                    CommonIcon commonIcon = heros[heroIndex];
                    commonIcon.gameObject.SetActive(true);
                    commonIcon.Init(0, unitSpawnerDefinition.monsterDef.unitId, unitSpawnerDefinition.monsterDef.rank, 0);
                    // The label uses showLevel unless it is 0, in which case it uses the real
                    // level: showLevel 0 with level 45 shows 45, and showLevel 60 shows 60.
                    commonIcon.numLabel = ((unitSpawnerDefinition.monsterDef.showLevel == 0) ? unitSpawnerDefinition.monsterDef.level : unitSpawnerDefinition.monsterDef.showLevel).ToString();
                    heroIndex++;
                }
            }
        }
    }
}
