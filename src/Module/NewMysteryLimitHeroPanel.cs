/*
 * Makes the player pick exactly as many heroes to ban as the current round's definition requires.
 * Awake binds one item per child of Monster. Init reads the required count and fills the items
 * from the manager's fight heroes. Item clicks toggle Select marks, and the Next button stays grey
 * until the count is met. Confirm sends the picked uids to NewMysteryAppendManager.BanHero, and
 * the manager's OnBanHero event closes the panel.
 */
using System.Collections.Generic;
using Hotfix.src.ScriptAssets.Defined;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
	[HotfixPanel(ModuleName = "NewMysteryLimitHeroPanel", HotfixPath = "Hotfix/UI/panel/NewMysteryLimitHeroPanel.prefab")]
	internal class NewMysteryLimitHeroPanel : IGameHotFixPanelInterface
	{
		List<NewMysteryLimitHeroItem> list = new List<NewMysteryLimitHeroItem>();
		private GameObject nextBtn;
		private GameObject spCloseBtn;
		private UILabel desLabel;
		/// <summary>
		/// Number of heroes that must be picked; Init sets it from banHeroNum, and it is compared
		/// with the count of active Select marks.
		/// </summary>
		private uint _count;
		public override void Awake()
		{
			this.maskClickClose = false;
			Transform t = base.transform.Find("Monster");
			// Items follow the child order of Monster, which is the order RefreshList fills from
			// fightHero.
			for (int i = 0; i < t.childCount; i++)
			{
				var hs = HotfixUIUtil.GetOrAddHotfixItemComponent<NewMysteryLimitHeroItem>(t.GetChild(i));
				list.Add(hs);
			}
			desLabel = base.transform.Find("TitleLabel").GetComponent<UILabel>();
			nextBtn = base.transform.Find("NextButton").gameObject;
			spCloseBtn = base.transform.Find("CloseButton2").gameObject;



		}

		public override void Init(object obj = null, bool isResume = false)
		{
			
			var id = NewMysteryAppendManager.Data.Id;
			var def = NewMysteryAppendDefined.GetInstance().GetDef(id);
			// With no definition for the current Id, the count, label and list keep their previous
			// state.
			if(def != null)
			{
				_count = def.banHeroNum;
				desLabel.text = string.Format(LangDefined.GetText("进入下一轮前,需要禁锢其中{0}名英雄"),_count);
				RefreshList();
			}
		}

		public void RefreshList()
		{
			var def = HotFightSettingHandler.NewMysteryAppend;
			{
				int index = 0;
				foreach (var uid in NewMysteryAppendManager.Data.fightHero)
				{
					// Dead heroes still take a slot, shown empty, so slot positions line up with
					// fightHero positions.
					if(NewMysteryAppendManager.IsAliveHero(uid))
					{
						list[index].Init(uid);
						index++;
					}
					else
					{
						list[index].Init(0u);
						index++;
					}
				}
				// Slots past the end of fightHero are cleared so that leftovers from an earlier
				// fill don't show.
				for (var i = index; i < list.Count; i++)
				{
					list[i].Init(0u);
				}
			}
		}

		public bool CanClickNext(bool showTips = false)
		{
			int c = 0;
			foreach (var it in list)
			{
				if (it.select.activeSelf)
					c++;
			}

			// Passes only when the count is exactly _count; e.g. with _count 2, one pick fails
			// with the shortage tip and three picks fail with the excess tip.
			if (c > _count)
			{
				if (showTips)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("选择英雄过多"));
				}
				return false;
			}
			if(c < _count)
			{
				if(showTips)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("选择英雄不足"));
				}
				return false;
			}
			return true;
		}

		public void RefreshBtnState() {
			UIWidget uiWidgetRh = this.nextBtn.GetComponent<UIWidget>();
			// The button is greyed whenever CanClickNext would fail; the check runs without
			// showing tips.
			if(uiWidgetRh != null) uiWidgetRh.SetGray(!CanClickNext(false));
		}
		
		public override void OnClose(GameObject button = null) {}
		
		public override void Start()  {}
		
		public override void OnDestory()  {}
		
		public override void OnEnable()
		{
			UIEventListener.Get(this.nextBtn).onClick += this.OnClickConfirm;
			UIEventListener.Get(this.spCloseBtn).onClick += this.OnClickClose;
			foreach (var it in list)
			{
				UIEventListener.Get(it.gameObject).onClick += this.OnClickItem;
			}
			NewMysteryAppendManager.OnBanHero += OnBanHero;
		}
		
		public override void OnDisable()
		{
			UIEventListener.Get(this.nextBtn).onClick -= this.OnClickConfirm;
			UIEventListener.Get(this.spCloseBtn).onClick -= this.OnClickClose;
			foreach (var it in list)
			{
				UIEventListener.Get(it.gameObject).onClick -= this.OnClickItem;
			}
			NewMysteryAppendManager.OnBanHero -= OnBanHero;
		}

		private void OnClickClose(GameObject go)
		{
			UIManager.HideModule(HotfixUIModuleName.NewMysteryAppendPanel, true);
			UIManager.HideModule(HotfixUIModuleName.NewMysteryLimitHeroPanel, true);
		}

		private void OnBanHero()
		{
			UIManager.HideModule(HotfixUIModuleName.NewMysteryLimitHeroPanel, true);
		}

		private void OnClickItem(GameObject go)
		{
			NewMysteryLimitHeroItem item = null;
			int c = 0;
			foreach (var it in list)
			{
				if (it.gameObject == go)
					item = it;
				if (it.select.activeSelf)
					c++;
			}
			if (item.select.activeSelf)
			{
				item.select.SetActive(false);
				c--;
			}
			else
			{
				// A new mark is added only while fewer than _count are marked, so clicks alone
				// can't push the selection past the required count.
				if(c<_count)
				{
					item.select.SetActive(true);
					c++;
				}
			}
			RefreshBtnState();
		}

		private void OnClickConfirm(GameObject go)
		{
			if(CanClickNext(true))
			{
				var heroList = new List<uint>();
				foreach (var it in list)
				{
					// Marked slots whose _uid is 0 still count toward CanClickNext but are not
					// sent to BanHero.
					if (it.select.activeSelf&&it._uid!=0)
					{
						heroList.Add(it._uid);
					}
				}
				NewMysteryAppendManager.BanHero(heroList);
			}
		}
	}
}
