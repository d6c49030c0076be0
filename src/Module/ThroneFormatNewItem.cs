/*
 * Drives one formation row of hero icons and a pet slot, each with a lock overlay. Awake must run
 * before any other call, because it wraps each child under "Heros" as a pooled icon, records that
 * child's "Lock" object and attaches the hotfix pet item. Refresh fills the row from a mirrored
 * FightMirrorInfo, Show builds hero data from a robot formation's parallel arrays, and
 * ShowAsUnknow locks every slot. Each of the three first activates the row and resets the pet, so
 * a pet from an earlier formation does not linger.
 */
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    public class ThroneFormatNewItem:IGameHotFixItemInterface
    {
        /// <summary>
        /// Filled in step with lockSp in Awake, so index i in both lists refers to the same child
        /// slot.
        /// </summary>
        private ListCache<CommonIcon> heros;

        private List<GameObject> lockSp = new List<GameObject>();

        private TopArenaChampFormationPetItem pet;

        private GameObject petLockSp;

        public uint mirrorId;

        override public  void Awake()
        {
            heros = new ListCache<CommonIcon>();
            var heroTrans=transform.Find("Heros");
            for (int i = 0; i < heroTrans.childCount; i++)
            {
                // One icon and one lock are taken per child, so the slot count equals the child
                // count of "Heros".
                var oo=GameObjectPoolManager.iconCache.AddComponent( heroTrans.GetChild(i).gameObject);
                lockSp.Add(heroTrans.GetChild(i).Find("Lock").gameObject);
                heros.Add(oo);
            }

            var petGo= transform.Find("Pet/PetChampFormationItem").gameObject;
            var hotfixJjcNode = petGo.AddComponent<HotfixItem>();
            hotfixJjcNode.InitWithHotfixName(typeof(TopArenaChampFormationPetItem).Name);
            // The pet item is read back from the HotfixItem's panel; the "as" cast leaves pet null
            // if that panel is another type.
            pet = petGo.GetComponent<HotfixItem>().panel as TopArenaChampFormationPetItem;
            petLockSp = transform.Find("Pet/Lock").gameObject;
        }

        public void Refresh( FightMirrorInfo parm)
        {
            gameObject.SetActive(true);

            // A null formation clears the icons and shows every hero lock but hides the pet lock,
            // unlike ShowAsUnknow, which also locks the pet.
            if (parm ==null)
            {
                for (int i = 0; i < heros.Count; i++)
                {
                    heros[i].Clear();
                }

                pet.Init(null);
                petLockSp.SetActive(false);
                for (int i = 0; i < lockSp.Count; i++)
                {
                    lockSp[i].gameObject.SetActive(true);
                }

                return;
            }
            pet.Init(null);

            FightMirrorInfo info = parm;

            List<HeroInfo> heroes = new List<HeroInfo>();
            for (int i = 0; i < info.heroList.Count; i++)
            {
                // Only each entry's info is passed on; the rest of the entry is used only for the
                // pet lookup below.
                heroes.Add(info.heroList[i].info);
            }

            TopArenaUtil.SetHeroList(heroes, heros);

            // Pet data is read only from the first hero's passHotData, so this step is skipped
            // for an empty heroList.
            if (info.heroList.Count > 0 && info.heroList[0].passHotData.ContainsKey("PetList"))
            {
                string petList = info.heroList[0].passHotData["PetList"];
                if (!string.IsNullOrEmpty(petList))
                {
                    var petResult = HotFormationHandler.GetPetMirrorInfo(petList);
                    // Only the first pet entry in the parsed list is displayed.
                    if (petResult != null && petResult != null && petResult.Count > 0)
                    {
                        pet.Init(petResult[0].GetPetNewInfo());
                    }
                }
            }
          
            // Locks are hidden only after the icons and pet are filled.
            for (int i = 0; i < lockSp.Count; i++)
            {
                lockSp[i].gameObject.SetActive(false);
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
            // A null list is handed to SetHeroList here, whereas Refresh passes a filled one.
            TopArenaUtil.SetHeroList(null, heros);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
        
        override public void OnDestory()
        {
        }
        
        override public void OnDisable()
        {
        }
        
        override public void OnEnable()
        {
        }
        
        override public void Start()
        {
        }
      
        public void Show(ThroneRobotFormation throneRobotFormation)
        {
            gameObject.SetActive(true);

            // Same empty-slot handling as a null FightMirrorInfo in Refresh.
            if (throneRobotFormation == null)
            {
                for (int i = 0; i < heros.Count; i++)
                {
                    heros[i].Clear();
                }

                pet.Init(null);

                petLockSp.SetActive(false);

                for (int i = 0; i < lockSp.Count; i++)
                {
                    lockSp[i].gameObject.SetActive(true);
                }
                return;
            }
            pet.Init(null);

            var heroInfoList = new List<HeroInfo>();
            // unitList sets the count; heroLevel, rank and advanced are read at the same index, so
            // each must be at least as long as unitList or indexing throws.
            for (int i = 0; i < throneRobotFormation.unitList.Length; i++)
            {
                var heroInfo=new HeroInfo();
                heroInfo.unitId = throneRobotFormation.unitList[i];
                heroInfo.level =throneRobotFormation.heroLevel[i];
            
                // Rank and advanced are cast to byte to match the HeroInfo fields.
                heroInfo.rank = (byte)throneRobotFormation.rank[i];
                heroInfo.advanced=(byte)throneRobotFormation.advanced[i];
          
                heroInfoList.Add(heroInfo);
            }

            // Robot heroes go through SetRobotHeroList instead of SetHeroList.
            TopArenaUtil.SetRobotHeroList(heroInfoList, heros);

            for (int i = 0; i < lockSp.Count; i++)
            {
                lockSp[i].gameObject.SetActive(false);
            }
            petLockSp.SetActive(false);
        }

    }
}
