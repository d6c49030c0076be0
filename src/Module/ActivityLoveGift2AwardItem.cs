 /*
  * Renders one award cell for the love-gift activity: the first reward of a child definition as a
  * pooled icon plus the item's name. The cell is marked selected once that reward's position in
  * the player's gift list is below the current step. The icon is taken from the pool in OnEnable
  * and returned in OnDisable, so Init has to run while the item is enabled.
  */
 using System.Collections.Generic;using System;using UnityEngine;
 using System.Linq;using Qingame;using Qingame.Utils;using JetBrains.Annotations;using Dalnoro.Utils;
 using Dalnoro.App.Activity;using Dalnoro.Enums;using Dalnoro.Defined;using Dalnoro.App.Utils;using Dalnoro.App.Pet;
 using Dalnoro.App.UI;using Dalnoro.Mount;using Dalnoro.App.User;using UnityEngine.Rendering;
 using Dalnoro.App.Chat;using Dalnoro.App.Arena;using hot;
 using Dalnoro.App;
 using Dalnoro.App.Cache;using Dalnoro.App.Property;

 using Dalnoro.Hotfix;

 namespace Dalnoro.Module
 {
	 public class ActivityLoveGift2AwardItem : IGameHotFixItemInterface{
 
 		private CommonIcon icon;
 
 		private UILabel namelabel;
 
 		public override void Awake() { 

 
			this.namelabel = base.transform.Find("nameLabel").GetComponent<UILabel>();
 
		}
 
		public void Init (ActivityInfo info, ActivityLoveGiftDefinition def ) { 
 
			UIUtil.UpdateIcon(this.icon, def.getList.list[0].id, def.getList.list[0].type, (long)def.getList.list[0].count, false, true, 0, this.icon.gameObject, Dalnoro.Enums.TipsTriggerType.Click, 2);
 
			ActivityLoveGiftInfo loveGiftInfo = HotfixActivityManager.activityLoveGiftHandler.GetInfo(info);
			int index = loveGiftInfo.GetInfoList().FindIndex((ActivityLoveGiftSubInfo p) => p.subId == def.subId);
			// E.g. with step 2, the entries at indices 0 and 1 are selected; the Count check keeps
			// every cell unselected while the gift list is empty.
			this.icon.isSelect = index < loveGiftInfo.step && loveGiftInfo.GetInfoList().Count != 0;
 			this.namelabel.text = ItemDefined.GetInstance().GetItemName(def.getList.list[0].id);
 		}

		public override void Start() { 

		}

		public override void OnDestory() { 

		}

		public override void OnDisable() { 
 
 
			if (this.icon != null) { 

				GameObjectPoolManager.ManualDropToCache(this.icon, true);
 
				this.icon = null;
 
			} 
 
		}

		public override void OnEnable() { 
 
 
			if (this.icon == null) { 

				this.icon = GameObjectPoolManager.iconCache.AddComponent(base.transform.Find("Icon").gameObject);
 
			} 
 
		} 
 
	} 
 
}
