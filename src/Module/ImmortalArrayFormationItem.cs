/*
 * Shows one formation slot: hero icons, a pet item, lock overlays and a fight-power label. Awake
 * builds the hero icon list from the children of "Heros" and takes each child's "Lock" object in
 * the same loop, so heros[i] and lockSp[i] always refer to the same child. The pet slot is a
 * separate hotfix item created under "Pet". After Awake, a caller drives the display through
 * RefreshSelf (a locally saved formation), Refresh (mirror data), ShowAsUnknow (locked
 * placeholder) or Hide. Each of these uses fields that only Awake sets, so Awake must run first.
 */
using Qingame.Sproto;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    /// <summary>
    /// <para>不朽竞技—阵容item</para>
    /// </summary>
    public class ImmortalArrayFormationItem : Hotfix.IGameHotFixItemInterface
    {
        /// <summary>
        /// Icon wrappers in the child order of "Heros"; TopArenaUtil.SetHeroList and SetHeroList2
        /// fill them.
        /// </summary>
        Dalnoro.App.Cache.ListCache<App.UI.CommonIcon> heros;
        TopArenaChampFormationPetItem pet;
        GameObject petLockSp;
        /// <summary>
        /// One lock overlay per hero child, at the same index as the matching icon in heros.
        /// </summary>
        List<GameObject> lockSp = new List<GameObject>();
        UILabel fightPowerLabel;

        public uint mirrorId;

        public override void Awake()
        {
            heros = new App.Cache.ListCache<App.UI.CommonIcon>(null);

            Transform heroRoot = transform.Find("Heros");
            for (int i = 0; i < heroRoot.childCount; i++)
            {
                // Every child of "Heros" must have a "Lock" child, or Find returns null and
                // reading .gameObject throws.
                App.UI.CommonIcon icon = App.Cache.GameObjectPoolManager.iconCache.AddComponent(heroRoot.GetChild(i).gameObject);
                lockSp.Add(heroRoot.GetChild(i).Find("Lock").gameObject);
                heros.Add(icon);
            }
            GameObject petItemRoot = transform.Find("Pet/PetChampFormationItem").gameObject;

            // The hotfix item is created by class name, and its panel is read back with an `as`
            // cast; a panel of another type leaves pet null, and any later pet.Init call throws.
            petItemRoot.AddComponent<HotfixItem>().InitWithHotfixName(typeof(TopArenaChampFormationPetItem).Name);
            pet = petItemRoot.GetComponent<HotfixItem>().panel as TopArenaChampFormationPetItem;

            petLockSp = transform.Find("Pet/Lock").gameObject;

            fightPowerLabel = transform.Find("FightPower").GetComponent<UILabel>();
        }

        /// <summary>
        /// 设置自己防守阵容
        /// </summary>
        /// <param name="selfFightWayType"></param>
        public void RefreshSelf(int selfFightWayType)
        {
            // GetFormation returns null when nothing is saved for this fight-way type; the else
            // branch then clears icons and the pet and shows a power of "0".
            App.Fight.FightSettingInfo selfSetting = App.Fight.FightManager.formationHandler.GetFormation(selfFightWayType);
            if (selfSetting != null)
            {
                App.Util.TopArenaUtil.SetHeroList2(selfSetting.list, heros);

                //宠物
                if (selfSetting.petList.Count > 0)
                {
                    // Only the first entry of petList is shown, looked up by its uid.
                    App.PetNewInfo petNewInfo = App.PetNewManager.GetPetInfoByUid(selfSetting.petList[0].uid);
                    pet.Init(petNewInfo);
                }
                else
                {
                    pet.Init(null);
                }
                // Fight power comes from formationHandler for the same type, not from a sum over
                // the shown heroes.
                fightPowerLabel.text = App.Fight.FightManager.formationHandler.GetFightPower(selfFightWayType).ToString();
            }
            else
            {
                App.Util.TopArenaUtil.SetHeroList2(null, heros);
                pet.Init(null);
                fightPowerLabel.text = "0";
            }
        }

        /// <summary>
        /// 设置玩家数据
        /// </summary>
        /// <param name="parm"></param>
        public void Refresh(App.Fight.FightMirrorInfo parm)
        {
            // The object is activated first so a slot hidden earlier with Hide appears again.
            this.gameObject.SetActive(true);

            // A null mirror clears every icon, turns every hero lock on and leaves the pet lock
            // off.
            if (parm == null)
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
            }
            else
            {
                //没有宠物
                pet.Init(null);

                App.Fight.FightMirrorInfo data = parm;
                // Keeps heroList order, so heroList[0] goes to the first icon slot.
                List<App.Property.HeroInfo> heroInfos = new List<App.Property.HeroInfo>();
                for (int i = 0; i < data.heroList.Count; i++)
                {
                    heroInfos.Add(data.heroList[i].info);
                }
                App.Util.TopArenaUtil.SetHeroList(heroInfos, heros);

                pet.Init(Hotfix.HotFormationHandler.GetMirrorPetNewInfo(data));

                // With known mirror data, every hero lock and the pet lock are hidden.
                for (int i = 0; i < lockSp.Count; i++)
                {
                    lockSp[i].gameObject.SetActive(false);
                }
                petLockSp.SetActive(false);

            }

            //战力
            fightPowerLabel.text = Dalnoro.Util.ImmortalArrayUtil.GetFightPower(parm).ToString();
        }

        /// <summary>
        /// 设置为未出击样子
        /// </summary>
        public void ShowAsUnknow()
        {
            // Unlike Refresh(null), this also turns the pet lock on. The fight-power label is not
            // touched and keeps its previous text.
            this.gameObject.SetActive(true);

            for (int i = 0; i < lockSp.Count; i++)
            {
                lockSp[i].gameObject.SetActive(true);
            }

            petLockSp.gameObject.SetActive(true);
            pet.Init(null);
            App.Util.TopArenaUtil.SetHeroList(null, heros);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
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

    }

}
