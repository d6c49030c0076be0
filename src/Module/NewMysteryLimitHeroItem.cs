/*
 * Shows one hero slot for NewMysteryLimitHeroPanel. Init turns a uid into an icon when the hero is
 * still alive, and clears the slot otherwise. The Select child marks whether the panel has picked
 * this slot. The icon comes from a shared cache on first Init and goes back to it on disable, so
 * the next Init after re-enabling fetches it again.
 */
using System;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
	[HotfixItem(OwnerTypeList = new[] { typeof(NewMysteryLimitHeroPanel) })]
	public class NewMysteryLimitHeroItem : IGameHotFixItemInterface
	{

		public CommonIcon heroIcon;

		public GameObject select;
		// Uid of the hero shown, or 0 when the slot is empty; the panel leaves 0 out of the list
		// it bans.
		public uint _uid;

		public override void Awake() {
			select = transform.Find("Select").gameObject;
		}
		
		public void Init(object obj)
		{
			if (heroIcon == null)
			{
				heroIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("icon").gameObject, heroIcon);
				heroIcon.SetSize(85, 85, false);
			}
			// Every Init clears the selection mark, so refilling the panel drops earlier picks.
			select.gameObject.SetActive(false);

			var uid = Convert.ToUInt32(obj);

			if (NewMysteryAppendManager.IsAliveHero(uid))
			{
				_uid = uid;
				heroIcon.gameObject.SetActive(true);

				// Uids above addHeroUidOffset are looked up among NewMysteryAppendManager's added
				// heroes; smaller uids come from HeroManager.
				if (uid > NewMysteryAppendManager.addHeroUidOffset)
				{
					var heroInfo = NewMysteryAppendManager.GetAddHeroInfo(uid);
					heroIcon.Init(heroInfo);
				}
				else
				{
					var heroInfo = HeroManager.GetInfoByUid(uid);
					heroIcon.Init(heroInfo);
				}
			}
			else
			{
				_uid = 0;
				heroIcon.gameObject.SetActive(false);
			}
		}
		
		public override void Start() {}
		
		public override void OnDestory() {}

		public override void OnEnable() { }
		public override void OnDisable()
		{
			if (heroIcon != null)
			{
				GameObjectPoolManager.ManualDropToCache(heroIcon);
				heroIcon = null;
			}
		}
	}
}
