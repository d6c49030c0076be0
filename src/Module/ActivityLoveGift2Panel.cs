 /*
  * Runs a love-gift draw activity: the player spends a cost item to draw one reward from the child
  * definitions, an animation plays, and the award grid redraws. Init takes the first child for
  * cost data and gets the player's gift info from the love-gift handler. If that info is empty it
  * asks the server for a reset, then fills the time label, cost button and grid. A click sends a
  * request; the handler's GetAward event starts the animation, and only its completion shows the
  * items and refreshes list and cost. Grid order is the sort value, then a shuffled subId order
  * stored per activity in player prefs.
  */
 using System.Collections.Generic;using System;using UnityEngine;
 using System.Linq;using Qingame;using Qingame.Utils;using JetBrains.Annotations;using Dalnoro.Utils;
 using Dalnoro.App.Activity;using Dalnoro.Enums;using Dalnoro.Defined;using Dalnoro.App.Utils;using Dalnoro.App.Pet;
 using Dalnoro.App.UI;using Dalnoro.Mount;using Dalnoro.App.User;using UnityEngine.Rendering;
 using Dalnoro.App.Chat;using Dalnoro.App.Arena;using hot;
 using Dalnoro.App;
 using Dalnoro.App.Cache;using Dalnoro.App.Property;

 using Dalnoro.Hotfix;
 using Dalnoro.UI;

 namespace Dalnoro.Module
 {
 	/// <summary>
 	/// The definition is assigned with an as cast, so a child of another type leaves def null.
 	/// </summary>
 	public class LoveGiftInfo
 	{
 		public ActivityLoveGiftDefinition def;
 	}
 
	 internal class ActivityLoveGift2Panel:IGameHotFixActivityPanelInterface { 

 
 		private const string Anim_Idle = "Idle";
 
 		private const string Anim_WaveHands = "WaveHands";
 
 		private const string Anim_Move = "Move";
 
 		private const string Anim_RollBall = "RollBall";
 
 		private const string Anim_OpenBall = "OpenBall";
 
 		public ActivityLoveGiftDefinition _def;
 
 		private ActivityLoveGiftInfo _giftInfo;
 
 		private PrefabMount _perfabMount;
 
 		private GameObject _loveGift2AwardItem;
 
 
 		private UILabel _timeLabel;
 
 		private GameObject _getAwardBtn;
 
 		private UILabel _costLabel;
 
 		private ItemIconLoad _costItemIcon;
 
		public List<ActivityLoveGift2AwardItem> _awardList = new List<ActivityLoveGift2AwardItem>();
 
 		private UIGrid _awardGrid;
 
 		private GameObject _helpBtn;
 
		/// <summary>
		/// Needs Awake with the AnimPanel transform, paired OnEnable/OnDisable calls, and Update
		/// every frame, which this panel drives through Tick.
		/// </summary>
		private ActivityCapsuleToyPanel.AnimGroup animGroup;
 
		private List<LoveGiftInfo> awardDefs = new List<LoveGiftInfo>();
 
		/// <summary>
		/// Shuffled subIds that decide tie order in SortAward; GetRandList loads them from player
		/// prefs or makes new ones.
		/// </summary>
		private List<uint> randomList;
 
 		public override void Awake() { 
 
			this._perfabMount = base.transform.GetComponent<PrefabMount>();
 

 
			this._loveGift2AwardItem = this._perfabMount.GetGameObject("LoveGift2AwardItem");
 

 
			this._timeLabel = base.transform.Find("_timeLabel").GetComponent<UILabel>();
 
			this._getAwardBtn = base.transform.Find("Group/_getAwardBtn").gameObject;
 
			this._costLabel = base.transform.Find("Group/_getAwardBtn/_costLabel").GetComponent<UILabel>();
 
			this._costItemIcon = base.transform.Find("Group/_getAwardBtn/_costItemIcon").AddComponent<ItemIconLoad>();
 
			this._awardGrid = base.transform.Find("Group/_awardGrid").GetComponent<UIGrid>();
 
			this._helpBtn = base.transform.Find("helpBtn").gameObject;
 

 
			this.animGroup = new ActivityCapsuleToyPanel.AnimGroup();
 
			this.animGroup.Awake(base.transform.Find("AnimPanel"));
 
		}
 

 
 		/// <summary>
 		/// Returns false when the gift list is empty, and then also sends a reset request if the
 		/// activity is open; its reply reaches OnResetCallback, which redraws. A closed activity
 		/// with an empty list sends nothing.
 		/// </summary>
 		private bool RefreshReq() { 

 
 
			if (this._giftInfo.list.Count == 0) { 

 
				if (ActivityManager.GetActivityOpenState(base.activityInfo) == ActivityOpenState.Open) { 

					ActivityManager.ReqJoinActivity(base.activityInfo.id, 0U, new int?(ActivityLoveGiftHandler.ResetActivity), null, false, null);
 
				} 

				return false;
 
			} 

			return true;
 
		} 
 
 		public override void Init(ActivityInfo info) { 

 
			if (base.activityInfo.definition != null) { 
				Debug.Log(111);
 
 
				if (base.activityInfo.definition.childList.Count > 0) { 
					Debug.Log(222);
 
					BaseChildActivityDefinition temp = base.activityInfo.definition.childList[0];
 
					// A direct cast, unlike the as cast in RefreshList, so a first child of
					// another type throws here; this one child supplies cost id and number for the
					// whole panel.
					this._def = (ActivityLoveGiftDefinition)temp;
 
					this._giftInfo = HotfixActivityManager.activityLoveGiftHandler.GetInfo(info);
 
					// _giftInfo must already be set, because RefreshReq and RefreshInfo read its
					// list and step.
					this.RefreshReq();
 
					this.RefreshTime();
 
					this.RefreshInfo();
 
					this.RefreshList();
 
				} 
 
			} 
 
		}
 
 		public void RefreshList() { 

 
			this.awardDefs.Clear();
 
 
			if (base.activityInfo != null) { 

				for (int i = 0; i < base.activityInfo.definition.childList.Count; i++) { 

					BaseChildActivityDefinition def = base.activityInfo.definition.childList[i];
 
					this.awardDefs.Add(new LoveGiftInfo
					{
						def = (def as ActivityLoveGiftDefinition)
					});
 
				} 

			
				// The random order has to be loaded before Sort, since SortAward reads randomList.
				GetRandList(base.activityInfo.definition.childList);
				awardDefs.Sort(SortAward);
 
				// Cells are reused by index and initialized again; cells beyond the new count are
				// hidden below, not destroyed.
				for (int j = 0; j < this.awardDefs.Count; j++) { 

					ActivityLoveGift2AwardItem item = this.GetOrAddItem(j);
					item.gameObject.SetActive(true);
					item.Init(base.activityInfo, this.awardDefs[j].def);
 
				} 

 
				for (int k = this.awardDefs.Count; k < this._awardList.Count; k++) { 

					this._awardList[k].gameObject.SetActive(false);
 
				} 

 
				this._awardGrid.Reposition();
 
			} 
 
		}
 
		/// <summary>
		/// Picks a random remaining id and moves it to randomList until none are left; integer
		/// Range excludes its upper bound, so index stays inside ids. E.g. [5,7,9] with picks 1, 0,
		/// 0 gives [7,5,9].
		/// </summary>
		public void GeneraRandomList(List<BaseChildActivityDefinition> defs)
		{
			this.randomList = new List<uint>();
			List<uint> ids = new List<uint>();
			for (int i = 0; i < defs.Count; i++)
			{
				ids.Add(defs[i].subId);
			}
			while (ids.Count > 0)
			{
				int index = UnityEngine.Random.Range(0, ids.Count);
				this.randomList.Add(ids[index]);
				ids.Remove(ids[index]);
			}
			HotfixPlayerPrefsUtil.SetActivityLoveGift2List(base.activityInfo.id, randomList);
		}
		public void GetRandList(List<BaseChildActivityDefinition> defs)
		{
			this.randomList = HotfixPlayerPrefsUtil.GetActivityLoveGift2List(base.activityInfo.id);
			// Makes a new order when nothing is stored or the counts differ, e.g. 4 stored ids
			// against 5 children; a stored list of the same size is kept as it is.
			if (this.randomList == null || this.randomList.Count != defs.Count )
			{
				GeneraRandomList(defs);
			}
		}

		/// <summary>
		/// Lower sort comes first; equal sort falls back to position in randomList, where a subId
		/// not found gets -1 and goes first. E.g. two sort-1 items at positions 3 and 0 put the
		/// second first.
		/// </summary>
		private int SortAward(LoveGiftInfo left, LoveGiftInfo right)
		{
			if (left.def.sort < right.def.sort)
			{
				return -1;
			}
			else if (left.def.sort > right.def.sort)
			{
				return 1;
			}
			int leftIndex = this.randomList.IndexOf(left.def.subId);
			int rightIndex = this.randomList.IndexOf(right.def.subId);
			if (leftIndex < rightIndex)
			{
				return -1;
			}
			else if (leftIndex > rightIndex)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}


		/// <summary>
		/// Called with rising indices from RefreshList, so the list grows without gaps: it returns
		/// a cached cell or clones the template under the grid, binds HotfixItem to
		/// ActivityLoveGift2AwardItem and caches its panel.
		/// </summary>
		public ActivityLoveGift2AwardItem GetOrAddItem(int index)
		{
			if (this._awardList.Count > index)
			{
				return this._awardList[index];
			}
			var item = NGUITools.AddChild(this._awardGrid.transform,_loveGift2AwardItem).GetOrAddHComponent<HotfixItem>();
			item.InitWithHotfixName(typeof(ActivityLoveGift2AwardItem).Name);
			var panel = item.panel as ActivityLoveGift2AwardItem;
			this._awardList.Add(panel);
			return panel;
		}
 		public void RefreshInfo() { 

 
			this._costItemIcon.Init(this._def.costId);
 
			this._costLabel.text = this._def.costNum.ToString();
 
			// The button is reset to normal first and grayed again if a check below fails, so a
			// later refresh can undo the gray.
			this._getAwardBtn.GetComponent<UIWidget>()?.SetGray(false);
 
 
			// E.g. holding 3 with costNum 5 grays the button and turns the cost red.
			if (ItemManager.GetItemCount(this._def.costId) < this._def.costNum) { 

				this._getAwardBtn.GetComponent<UIWidget>()?.SetGray(true);
 
				this._costLabel.color = Color.red;
 
			} else { 

				this._costLabel.color = Color.white;
 
			} 

 
 
			// With step at or past the list count the button is grayed whatever the item count;
			// OnClickGetAward refuses the draw in the same case.
			if (this._giftInfo.list.Count <= this._giftInfo.step) { 

				this._getAwardBtn.GetComponent<UIWidget>()?.SetGray(true);
 
			} 
 
		} 

		public override void CompleteBg(GameObject go) { 

 
		}
 

		public override void CompleteTitle(GameObject go) { 

 
		}
 

 		public override void OnDestory() { 

 
		}
 

		public override void OnDisable() { 
 
			// Mirrors OnEnable, so a disabled panel neither reacts to handler events nor ticks the
			// animation.
			HotfixActivityManager.activityLoveGiftHandler.ActivityLoveGiftGetAward -= this.OnActivityGetAward;
 

 
			HotfixActivityManager.activityLoveGiftHandler.ActivityLoveGiftResetActivity -= this.OnResetCallback;
 

 
			Tick.RemoveSecondsInvoke(new Action(RefreshTime));
 

 
			UIEventListener.Get(this._helpBtn).onClick = (UIEventListener.VoidDelegate)Delegate.Remove(UIEventListener.Get(this._helpBtn).onClick, new UIEventListener.VoidDelegate(OnClickHelp));
 
			UIEventListener.Get(this._getAwardBtn).onClick = (UIEventListener.VoidDelegate)Delegate.Remove(UIEventListener.Get(this._getAwardBtn).onClick, new UIEventListener.VoidDelegate(OnClickGetAward));
 
			this.animGroup.OnDisable();
 
			this.animGroup.OnComplete -= this.OnAnimComplete;
 

 
			Tick.RemoveFrameInvoke(Update);
 
		}

		public override void OnEnable() { 
 
			HotfixActivityManager.activityLoveGiftHandler.ActivityLoveGiftGetAward += this.OnActivityGetAward;
 

 
			HotfixActivityManager.activityLoveGiftHandler.ActivityLoveGiftResetActivity += this.OnResetCallback;
 
			Tick.AddSecondsInvoke(new Action(RefreshTime));
 

 
			UIEventListener.Get(this._helpBtn).onClick = (UIEventListener.VoidDelegate)Delegate.Combine(UIEventListener.Get(this._helpBtn).onClick, new UIEventListener.VoidDelegate(OnClickHelp));
 
			UIEventListener.Get(this._getAwardBtn).onClick = (UIEventListener.VoidDelegate)Delegate.Combine(UIEventListener.Get(this._getAwardBtn).onClick, new UIEventListener.VoidDelegate(OnClickGetAward));
 
			this.animGroup.OnEnable();
 
			this.animGroup.OnComplete += this.OnAnimComplete;
 

 
			Tick.AddFrameInvoke(Update);
 
		}
 
 		private void OnResetCallback(uint activityId) { 

 
			this.RefreshList();
 
			this.RefreshInfo();
 
		}
 
		public override void Start() { 

 
		}
 
 		public override void ActivityListInfoToReset() { 
 
 		}
 
 		private void Update() { 

 
 
			if (this.animGroup != null) { 

				this.animGroup.Update();
 
			} 
 
		} 
 
 		public void OnClickGetAward(GameObject btn) { 

 
 
			// Blocks a new draw until the previous animation has finished and OnAnimComplete has
			// run.
			if (this.animGroup.isPlaying) { 

				UIManager.ShowFloatTips(string.Format(LangDefined.GetText("动画正在播放中"), Array.Empty<object>()), 1f, 1f);
 
				return;
 
			} 

 
 
			if (ActivityManager.GetActivityOpenState(base.activityInfo) == ActivityOpenState.Open) { 

 
				if (this._giftInfo.list.Count <= this._giftInfo.step) { 

					UIManager.ShowFloatTips(LangDefined.GetText("活动已经结束"), 1f, 1f);
 
					return;
 
				} 

 
				// The check uses One times costNum, and the same One is sent as the request count
				// below.
				if (ItemManager.GetItemCount(this._def.costId) >= ActivityLoveGiftHandler.One * this._def.costNum) { 

					PropertyManager.OpenGet();
 
					// Nothing is redrawn here; the panel waits for the handler's
					// ActivityLoveGiftGetAward event.
					ActivityManager.ReqJoinActivity(base.activityInfo.id, 0U, new int?(ActivityLoveGiftHandler.GetAward), new int?(ActivityLoveGiftHandler.One), false, null);
 
					return;
 
				} 

				UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换"), 1f, 1f);
 
				return;
 
			} 

			UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1f, 1f);
 
		}
 
 		public void OnActivityGetAward(uint id) { 
 
			this.animGroup.PlayAnim(1);
 
		}
 
 		public void RefreshTime() { 

 
 
			if (base.activityInfo != null) { 

				string timeText = string.Empty;
 
				ActivityManager.GetActivityTimeDes(out timeText, base.activityInfo, true);
 
				this._timeLabel.text = timeText;
 
			} 
 
		}
 
		private void OnClickHelp(GameObject btn) { 

			UIManager.ShowModule("DesPanel", new string[]
			{
			LangDefined.GetText("活动说明"),
			base.activityInfo.definition.des
			}, false, null, null, AnimationOrTween.Direction.Toggle, true, false, 0);
 
		}
 
		private void OnAnimComplete() { 
 
			// Runs only after the animation ends, then redraws grid and cost with the new step.
			PropertyManager.ShowItemList("", 1);
 
			this.RefreshList();
 
			this.RefreshInfo();
 
		} 
 
	} 
 
}
