/*
 * Draws one defence formation row with hero icons, a pet item, lock and hide markers, and a fight
 * power label. Awake builds the icon, lock and hide lists from the child transforms. Init picks
 * one of three states: row 2 is always locked, a null record shows an empty row with "???", and
 * anything else shows the heroes, the first pet and the record's fight power. SetList runs first
 * in Init to restore icons that are null in the cache.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.Module
{
	class ChampionArenaUserInfoPanelFomationItem : IGameHotFixItemInterface
	{
		/// <summary>
		/// Pet slot, built through a nested HotfixItem in Awake.
		/// </summary>
		private TopArenaChampFormationPetItem petIcon;
		private UILabel fightPowerLabel;

		private ListCache<CommonIcon> heroIconList = new ListCache<CommonIcon>();
		/// <summary>
		/// Only children that have a "Hide" object are added, so this list can be shorter than
		/// lockList.
		/// </summary>
		private List<GameObject> thirdHideList = new List<GameObject>();
		private List<GameObject> lockList = new List<GameObject>();
		private int index;

		public override void Awake()
		{
			var heroTrans = transform.Find("Heros");

			for (int i = 0; i < heroTrans.childCount; i++)
			{
				var child = heroTrans.GetChild(i);
				var icon = GameObjectPoolManager.iconCache.AddComponent(child.gameObject);
				heroIconList.Add(icon);
				// Every hero child must have a "Lock" child, or Find returns null and this throws.
				lockList.Add(child.Find("Lock").gameObject);
				if (child.Find("Hide") != null)
				{
					thirdHideList.Add(child.Find("Hide").gameObject);
				}
			}
			var hotfix = transform.Find("Pet/PetChampFormationItem").AddComponent<HotfixItem>();
			hotfix.hotfixName = typeof(TopArenaChampFormationPetItem).Name;
			hotfix.InitAwake();
			petIcon = hotfix.panel as TopArenaChampFormationPetItem;
			// The pet lock is added after the hero locks, so ShowLock toggles all of them
			// together.
			lockList.Add(transform.Find("Pet/Lock").gameObject);
			if (transform.Find("Pet/Hide") != null)
			{
				thirdHideList.Add(transform.Find("Pet/Hide").gameObject);
			}
			fightPowerLabel = transform.Find("FightPower").GetComponent<UILabel>();
		}

		public void Init(ArenaDefenceInfo arenaDefenceInfo, int i)
		{
			SetList();
			index = i;
			// Row 2 shows locked and empty whatever record is passed.
			if(index == 2)
            {
				ShowHide(false);
				ShowLock(true);
				SetFormation(null);
				return;
			}
			if(arenaDefenceInfo == null)
            {
				ShowLock(false);
				ShowHide(false);
				SetFormation(null);
				return;
            }

			ShowHide(false);
			ShowLock(false);
			SetFormation(arenaDefenceInfo);
		}

		/// <summary>
		/// Puts a new icon component back on child i for any null entry i, so list position must
		/// match child order.
		/// </summary>
		public void SetList()
        {
			var heroTrans = transform.Find("Heros");
			var heroIcons = heroIconList.GetList();

			for (int i = 0; i < heroIcons.Count; i++)
            {
				if(heroIcons[i] == null)
                {
					var child = heroTrans.GetChild(i);
					if(child != null)
                    {
						heroIcons[i] = GameObjectPoolManager.iconCache.AddComponent(child.gameObject);
					}
				}
			}
		}

		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
			// Whatever the cache does on disable, SetList at the next Init re-adds any icon left
			// null.
			heroIconList.OnDisable();
		}

		public override void OnEnable()
		{
		}

		public override void Start()
		{
		}

		private void ShowLock(bool show)
		{
			for (int i = 0; i < lockList.Count; i++)
			{
				lockList[i].SetActive(show);
			}
		}
		private void ShowHide(bool show)
		{
			for (int i = 0; i < thirdHideList.Count; i++)
			{
				thirdHideList[i].SetActive(show);
			}
		}

		private void SetFormation(ArenaDefenceInfo defenceInfo)
		{
			for (int i = 0; i < heroIconList.Count; i++)
			{
				heroIconList[i].gameObject.SetActive(defenceInfo != null);
				petIcon.gameObject.SetActive(defenceInfo != null);
			}

			var heroList = new List<HeroInfo>();
			// Clears the pet and power before filling, so a previous record never shows through.
			petIcon.Init(null);
			fightPowerLabel.text = "0";

			for (int i = 0; i < heroIconList.Count; i++)
			{
				// Every hero icon is hidden here before TopArenaUtil.SetHeroList places the new
				// heroes.
				heroIconList[i].gameObject.SetActive(false);
			}

			if(defenceInfo == null)
			{
				// "???" marks a row with no record, as opposed to a record whose power is 0.
				fightPowerLabel.text = "???";
				return;
			}
			for(int i =0;i < defenceInfo.heros.Count;i++)
            {
				heroList.Add(defenceInfo.heros[i]);
			}

			// Power comes from the record's own total, not from adding up the heroes.
			int heroFightPower = (int)defenceInfo.fightPower;
			TopArenaUtil.SetHeroList(heroList, heroIconList);
			// Pets come from the "PetList" entry of emptyHotObject, and only the first pet is
			// shown.
			if (defenceInfo.emptyHotObject != null && defenceInfo.emptyHotObject["PetList"] != null)
			{
				List<PetNewInfo> petList = defenceInfo.emptyHotObject["PetList"] as List<PetNewInfo>;

				if (petList.Count > 0)
				{
					var pet = petList[0];
					petIcon.Init(pet);
				}
			}

			fightPowerLabel.text = heroFightPower.ToString();
		}

		private int GetHeroFightPwer(List<HeroInfo> infos)
		{
			int fp = 0;
			for (int i = 0; i < infos.Count; i++)
			{
				fp += infos[i].fightPower;
			}
			return fp;
		}
	}
}
