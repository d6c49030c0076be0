/*
 * Drives a login-blessing activity panel in which each signed day lets the player flip one tile of
 * a picture, and finishing a run of tiles unlocks an award before the next picture. UpdateData
 * reads the activity's child definitions and the handler's saved progress to pick the pending
 * awards, the current target (curDef) and the previous one (lastDef). RefreshList, ShowProcess,
 * ShowAwardIcon, RefreshButtonState and LoadCard then redraw the panel from those fields, so
 * UpdateData must run first. Button clicks send JoinActivity requests, and the handler's OnNext,
 * OnReversCard and OnGetAward events call back here. A flip plays a coroutine that shuffles tiles
 * and then pops the chosen tile out.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Misc;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using hot;
using Object = UnityEngine.Object;

namespace Dalnoro.Module
{
	public class ActivityLoginBlessPanel : IGameHotFixActivityPanelInterface
	{
		private CommonIcon awardIcon;

		private CommonIcon awardIcon2;

		private CommonIcon awardIcon3;

		/// <summary>
		/// Tile views, created on demand by GetItem and reused on later refreshes; tiles beyond the
		/// current count are hidden, not destroyed.
		/// </summary>
		private List<ActivityLoginBlessItem> activityLoginBlessItems = new List<ActivityLoginBlessItem>();

		private UITexture _awardMask;

		private TweenPosition _showItemPosTween;

		private TweenScale _showItemPosScaleTween;

		private TweenScale _showItemPosScaleTween2;

		private GameObject showItemCloseGo;

		private GameObject showItem;

		/// <summary>
		/// Running flip animation, kept so OnClickMask and OnDisable can stop it.
		/// </summary>
		private Coroutine coroutine;

		private GameObject[] awardItems;

		private UILabel[] nextPointLabel;

		private UILabel[] awardName;

		private GameObject _CurAwardBtn;

		private UILabel _lastBlessNumLabel;

		/// <summary>
		/// Award target the tiles count toward, chosen from _awardList or, when that is empty, from
		/// the last child definition.
		/// </summary>
		private ActivityLoginBlessDefintion curDef;

		/// <summary>
		/// Award before curDef, whose rank marks where the current picture's tiles start; it stays
		/// null when UpdateData finds none.
		/// </summary>
		private ActivityLoginBlessDefintion lastDef;

		/// <summary>
		/// Pending type-2 awards in child-list order; slot 0 is the current one and slots 1 and 2
		/// feed the preview icons.
		/// </summary>
		private List<ActivityLoginBlessDefintion> _awardList = new List<ActivityLoginBlessDefintion>();

		private UITexture _allCard;

		private UILabel _blessLable;

		private GameObject getAwardRedPoint;

		private GameObject AwardRedPoint;

		private GameObject nextRedPoint;

		/// <summary>
		/// False once usedSign is above the second-to-last child's rank, which hides the Next
		/// button.
		/// </summary>
		private bool haveNext;

		public int rowcount;

		private UIDynamicLoader bgLoader;

		private PrefabMount _perfabMount;
		private GameObject _activityLoginBlessItem;
		private UILabel _DesLabel;
		private UILabel _TimeLabel;
		private GameObject _NextBtn;
		private GameObject _GetAwardBtn;
		private UIGrid _CardItemsGrid;
		private GameObject _maskEffectGo;
		private UILabel _nextPointLabel1;
		private UILabel _processLabel;
		private UILabel _nextPointLabel2;
		private UILabel _nextPointLabel3;
		private UILabel _debugLabel;
		private GameObject _ShowAnimePanelGo;
		private GameObject _blackMaskGo;
		private GameObject _helpBtn;

		private void Awake2()
		{
			_perfabMount = transform.GetComponent<PrefabMount>();
			_activityLoginBlessItem = _perfabMount.GetGameObject("ActivityLoginBlessItem");
			_DesLabel = transform.Find("_DesLabel").GetComponent<UILabel>();
			_TimeLabel = transform.Find("_TimeLabel").GetComponent<UILabel>();
			_NextBtn = transform.Find("_NextBtn").gameObject;
			_GetAwardBtn = transform.Find("_GetAwardBtn").gameObject;
			_CardItemsGrid = transform.Find("_CardItemsGrid").GetComponent<UIGrid>();
			_maskEffectGo = transform.Find("Award/_maskEffectGo").gameObject;
			_nextPointLabel1 = transform.Find("Award/_nextPointLabel1").GetComponent<UILabel>();
			_processLabel = transform.Find("ProcessGroup/_processLabel").GetComponent<UILabel>();
			_nextPointLabel2 = transform.Find("Award2/_nextPointLabel2").GetComponent<UILabel>();
			_nextPointLabel3 = transform.Find("Award3/_nextPointLabel3").GetComponent<UILabel>();
			_debugLabel = transform.Find("_debugLabel").GetComponent<UILabel>();
			_ShowAnimePanelGo = transform.Find("_ShowAnimePanelGo").gameObject;
			_blackMaskGo = transform.Find("_ShowAnimePanelGo/_blackMaskGo").gameObject;
		}

		public override void Awake()
		{
			// Awake reads _ShowAnimePanelGo and _CardItemsGrid, so these lookups have to run
			// first.
			Awake2();
			UIUtil.UpdatePanelOrder(this._ShowAnimePanelGo.GetComponent<UIPanel>(), 10);
			this._CurAwardBtn = base.transform.Find("Award/_clickArea").gameObject;
			this._awardMask = base.transform.Find("Award/_CurAwardMaskSprite").GetComponent<UITexture>();
			this.showItem = base.transform.Find("_ShowAnimePanelGo/_ShowActivitySignFlopItem").gameObject;
			this._lastBlessNumLabel = base.transform.Find("_lastTimeLabel").GetComponent<UILabel>();
			this._showItemPosTween = base.transform.Find("_ShowAnimePanelGo/_ShowActivitySignFlopItem").GetComponent<TweenPosition>();
			this._showItemPosScaleTween = base.transform.Find("_ShowAnimePanelGo/_ShowActivitySignFlopItem").GetComponent<TweenScale>();
			this._showItemPosScaleTween2 = base.transform.Find("_ShowAnimePanelGo/_ShowActivitySignFlopItem/ScaleTween2").GetComponent<TweenScale>();
			this.showItemCloseGo = base.transform.Find("_ShowAnimePanelGo/_ShowActivitySignFlopItem/ScaleTween2/_close").gameObject;
			this.rowcount = _CardItemsGrid.maxPerLine;
			this._blessLable = base.transform.Find("_ShowAnimePanelGo/_ShowActivitySignFlopItem/ScaleTween2/Label").GetComponent<UILabel>();
			this._allCard = base.transform.Find("PintuTexture").GetComponent<UITexture>();
			getAwardRedPoint = base.transform.Find("_GetAwardBtn/redPoint").gameObject;
			nextRedPoint = base.transform.Find("_NextBtn/redPoint").gameObject;
			AwardRedPoint = base.transform.Find("Award/redPoint").gameObject;
			// The three award slots, their threshold labels and their name labels share an index,
			// so ShowAwardIcon can fill slot i from _awardList[i].
			awardItems = new GameObject[3];
			awardItems[0] = base.transform.Find("Award").gameObject;
			awardItems[1] = base.transform.Find("Award2").gameObject;
			awardItems[2] = base.transform.Find("Award3").gameObject;
			nextPointLabel = new UILabel[3];
			nextPointLabel[0] = this._nextPointLabel1;
			nextPointLabel[1] = this._nextPointLabel2;
			nextPointLabel[2] = this._nextPointLabel3;
			awardName = new UILabel[3];
			awardName[0] = base.transform.Find("Award/_awardName").GetComponent<UILabel>();
			awardName[1] = base.transform.Find("Award2/_awardName2").GetComponent<UILabel>();
			awardName[2] = base.transform.Find("Award3/_awardName3").GetComponent<UILabel>();
			this._helpBtn = base.transform.Find("HelpButton").gameObject;
		}

		public override void Init(ActivityInfo info)
		{
			this._DesLabel.text = info.definition.des;
			UpdateData();
			// Hides any popup left over from an earlier flip before the tiles are rebuilt.
			this._ShowAnimePanelGo.SetActive(false);
			RefreshList();
			ShowProcess();
			ShowAwardIcon();
			RefreshButtonState();
			LoadCard();
		}

		/// <summary>
		/// Collects the type-2 children not yet passed. With next set, ranks equal to usedSign
		/// still count; without it only higher ranks do. Example with ranks 9, 18, 27 and usedSign
		/// 9: next gives [9, 18, 27] and curDef 9, no next gives [18, 27] and curDef 18.
		/// </summary>
		public void UpdateData()
		{
			List<BaseChildActivityDefinition> childs = base.activityInfo.definition.childList;
			ActivityLoginBlessData data = HotfixActivityManager.activityLoginBlessHandler.GetData(base.activityInfo.id);
			// Cleared before each rebuild so repeated calls do not stack awards.
			this._awardList.Clear();
			for (int i = 0; i < childs.Count; i++)
			{
				ActivityLoginBlessDefintion childDef = (ActivityLoginBlessDefintion)childs[i];
				if (childDef.type == 2u)
				{
					if (data.next)
					{
						if (childDef.rank >= data.usedSign && childDef.type == 2u)
						{
							if (this._awardList.Count == 0)
							{
								this.curDef = childDef;
								// lastDef is taken from the child just before the first collected
								// award, but only when that award sits at index 2 or later.
								if (i > 1)
								{
									this.lastDef = (ActivityLoginBlessDefintion)childs[i - 1];
								}
							}
							this._awardList.Add(childDef);
						}
					}
					else if (childDef.rank > data.usedSign && childDef.type == 2u)
					{
						if (this._awardList.Count == 0)
						{
							this.curDef = childDef;
							if (i > 1)
							{
								this.lastDef = (ActivityLoginBlessDefintion)childs[i - 1];
							}
						}
						this._awardList.Add(childDef);
					}
				}
			}
			// Reads the second-to-last child, so the definition list needs at least two entries.
			if (data.usedSign > ((ActivityLoginBlessDefintion)childs[childs.Count - 2]).rank)
			{
				this.haveNext = false;
			}
			else
			{
				this.haveNext = true;
			}
			if (this._awardList.Count > 0)
			{
				this.curDef = this._awardList[0];
			}
			else
			{
				this.curDef = (ActivityLoginBlessDefintion)childs[childs.Count - 1];
			}
		}

		/// <summary>
		/// When progress equals the current target, the flip button is hidden and Next shows if
		/// haveNext, greyed when there is no second pending award. Otherwise the flip button shows,
		/// greyed and without its red point once usedSign has reached signDay.
		/// </summary>
		public void RefreshButtonState()
		{
			ActivityLoginBlessData data = HotfixActivityManager.activityLoginBlessHandler.GetData(base.activityInfo.id);
			if (data.usedSign == this.curDef.rank)
			{
				this._NextBtn.gameObject.SetActive(this.haveNext);
				this._GetAwardBtn.gameObject.SetActive(false);
				this._NextBtn.gameObject.GetComponent<UIWidget>().SetGray(this._awardList.Count <= 1);
			}
			else
			{
				this._NextBtn.gameObject.SetActive(false);
				this._GetAwardBtn.gameObject.SetActive(true);
				this._GetAwardBtn.gameObject.GetComponent<UIWidget>().SetGray(data.usedSign >= data.signDay);
				getAwardRedPoint.gameObject.SetActive((data.usedSign < data.signDay));
			}
		}

		/// <summary>
		/// Number of tiles in the current picture: the rank gap from the previous award, or the
		/// whole rank when there is none. Example: lastDef 9 and curDef 18 give 9 tiles.
		/// </summary>
		public int GetCurCardCount()
		{
			int result = 0;
			if (this.lastDef != null)
			{
				result = (int)(this.curDef.rank - this.lastDef.rank);
			}
			else
			{
				result = (int)this.curDef.rank;
			}
			return result;
		}

		/// <summary>
		/// Cuts the loaded picture into GetCurCardCount tiles laid out maxPerLine per row, giving
		/// each tile its slice of the texture through UVs.
		/// </summary>
		public void RefreshList()
		{
			ActivityLoginBlessData data = HotfixActivityManager.activityLoginBlessHandler.GetData(base.activityInfo.id);
			if (this._awardList.Count > 0)
			{
				this.curDef = this._awardList[0];
			}
			else
			{
				this.curDef = (ActivityLoginBlessDefintion)base.activityInfo.definition.childList[base.activityInfo.definition.childList.Count - 1];
			}
			int count = GetCurCardCount();
			// Integer division on the picture size drops remainders. Example: 9 tiles, 3 per row,
			// 600x450 picture gives 3 rows of 150 and columns of 200, so uvW and uvH are both 1/3.
			float height = this._allCard.height / Mathf.CeilToInt((float)count / (float)this._CardItemsGrid.maxPerLine);
			float width = this._allCard.width / this._CardItemsGrid.maxPerLine;
			float uvW = width / (float)this._allCard.width;
			float uvH = height / (float)this._allCard.height;
			for (int i = 0; i < count; i++)
			{
				ActivityLoginBlessItem item = GetItem(i);
				item.gameObject.SetActive(true);
				item.Show(i);
				item.Stop();
				// alreadyOpen holds 1-based card numbers, hence i + 1.
				item.SetOpen(data.alreadyOpen.Contains((uint)(i + 1)));
				// Each tile is drawn 6 pixels smaller than its cell, leaving a gap between
				// neighbours.
				item.SetSize((int)width - 6, (int)height - 6);
				item.SetTexture(this._allCard.mainTexture);
				float uvX = uvW * (float)(i % this._CardItemsGrid.maxPerLine);
				float uvY = uvH * (float)(i / this._CardItemsGrid.maxPerLine);
				// UV y is measured from the bottom, so a row counted from the top is flipped.
				// Example: tile 4 of a 3-wide grid is column 1, row 1, with uvX 1/3 and y = 1 -
				// 1/3 - 1/3 = 1/3.
				item.SetUV(uvW, uvH, uvX, 1f - uvY - uvH);
			}
			for (int j = count; j < this.activityLoginBlessItems.Count; j++)
			{
				this.activityLoginBlessItems[j].gameObject.SetActive(false);
			}
			// The grid's row height follows the tile count, so Reposition lays rows out to fill
			// the picture's height.
			this._CardItemsGrid.cellHeight = height;
			this._CardItemsGrid.Reposition();
		}

		public void LoadCard()
		{
			if (this.bgLoader == null)
			{
				this.bgLoader = this._allCard.transform.AddComponent<UIDynamicLoader>();
			}
			// The texture arrives later through CompleteCard, so tiles built by RefreshList keep
			// the old picture until then.
			AssetManager.PreviewLoad("Preview/Activity", this.curDef.img, this.CompleteCard, null, LangManager.systemLang);
		}

		/// <summary>
		/// Applies the new picture to the full texture and to every pooled tile, hidden ones
		/// included, so tiles shown later already carry it.
		/// </summary>
		public void CompleteCard(Texture2D texture)
		{
			this._allCard.mainTexture = texture;
			foreach (ActivityLoginBlessItem item in activityLoginBlessItems)
			{
				item.SetTexture(texture);
			}
		}

		public void ShowProcess()
		{
			ActivityLoginBlessData data = HotfixActivityManager.activityLoginBlessHandler.GetData(base.activityInfo.id);
			this._lastBlessNumLabel.text = string.Format(LangDefined.GetText("({0}次)"), data.signDay - data.usedSign);
			int count = GetCurCardCount();
			// Mask shrinks as tiles open. Example: 3 of 9 open gives fill 1 - 3/9 ≈ 0.667.
			this._awardMask.fillAmount = 1f - (float)data.alreadyOpen.Count / (float)count;
			// Moves the effect from the mask's lower edge toward its top in step with progress.
			// Example: height 300 with 3 of 9 open gives 900/9 - 150 = -50.
			float offset = (float)(this._awardMask.height * data.alreadyOpen.Count) / (float)count - this._awardMask.height / 2;
			this._processLabel.text = string.Format("{0}/{1}", data.alreadyOpen.Count, count);
			this._maskEffectGo.transform.localPosition = new Vector3(0f, offset);
		}

		/// <summary>
		/// Fills up to three award slots from _awardList, hiding the unused ones, and shows the
		/// first reward entry of each in its icon.
		/// </summary>
		public void ShowAwardIcon()
		{
			ActivityLoginBlessData data = HotfixActivityManager.activityLoginBlessHandler.GetData(base.activityInfo.id);
			for (int i = 0; i < this.awardItems.Length; i++)
			{
				if (this._awardList.Count > i)
				{
					awardItems[i].SetActive(true);
					nextPointLabel[i].text = this._awardList[i].rank.ToString();
					awardName[i].text = this._awardList[i].name.ToString();
				}
				else
				{
					awardItems[i].SetActive(false);
				}
			}
			if (this._awardList.Count > 0)
			{
				UIUtil.UpdateIcon(this.awardIcon, this._awardList[0].rewards.list[0].id, this._awardList[0].rewards.list[0].type, this._awardList[0].rewards.list[0].count, false, false, 0, this.awardIcon.gameObject, TipsTriggerType.SHOW_ON_PRESS, 2);
				// Detaching before attaching keeps one handler however often this runs.
				UIEventListener.Get(this.awardIcon.gameObject).onClick -= this.OnClickGetAwardBtn;
				UIEventListener.Get(this.awardIcon.gameObject).onClick += this.OnClickGetAwardBtn;
			}
			else
			{
				this.awardIcon.Clear();
			}
			if (this._awardList.Count > 1)
			{
				UIUtil.UpdateIcon(this.awardIcon2, this._awardList[1].rewards.list[0].id, this._awardList[1].rewards.list[0].type, this._awardList[1].rewards.list[0].count, false, false, 0, this.awardIcon2.gameObject, TipsTriggerType.SHOW_AWARD, 2);
				this.awardIcon2.isShowBorder = false;
			}
			else
			{
				this.awardIcon2.Clear();
			}
			if (this._awardList.Count > 2)
			{
				UIUtil.UpdateIcon(this.awardIcon3, this._awardList[2].rewards.list[0].id, this._awardList[2].rewards.list[0].type, this._awardList[2].rewards.list[0].count, false, false, 0, this.awardIcon3.gameObject, TipsTriggerType.SHOW_AWARD, 2);
				this.awardIcon3.isShowBorder = false;
			}
			else
			{
				this.awardIcon3.Clear();
			}
			// Red point marks an award that is ready (progress at the target rank) but whose subId
			// is not yet claimed.
			AwardRedPoint.SetActive((data.usedSign == curDef.rank && !data.alreadyGetSubId.Contains(curDef.subId)));
			this.awardIcon.isShowBorder = false;
		}

		/// <summary>
		/// A miss appends one new tile and returns it, so tiles line up with indexes when requested
		/// in ascending order from 0, as RefreshList does.
		/// </summary>
		public ActivityLoginBlessItem GetItem(int index)
		{
			if (this.activityLoginBlessItems.Count > index)
			{
				return this.activityLoginBlessItems[index];
			}
			HotfixItem hotItem = NGUITools.AddChild(this._CardItemsGrid.gameObject, this._activityLoginBlessItem).GetOrAddHComponent<HotfixItem>();
			hotItem.InitWithHotfixName(typeof(ActivityLoginBlessItem).Name);
			ActivityLoginBlessItem item = hotItem.panel as ActivityLoginBlessItem;
			this.activityLoginBlessItems.Add(item);
			return item;
		}

		private string timeTemp;

		/// <summary>
		/// 1-based number of the tile flipped by the last PlayAnim, used by the coroutine and
		/// OnClickMask.
		/// </summary>
		private int lastOpenCard;

		public void RefreshTime()
		{
			ActivityManager.GetActivityTimeDes(out timeTemp, base.activityInfo);
			this._TimeLabel.text = timeTemp;
		}

		/// <summary>
		/// cardIndex is 1-based. The popup's position tween ends at its centred local origin and
		/// starts at the flipped tile's world position, so the popup flies out of the tile.
		/// </summary>
		public void PlayAnim(int cardIndex)
		{
			this.lastOpenCard = cardIndex;
			ActivityLoginBlessItem item = GetItem(cardIndex - 1);
			ActivityLoginBlessTextDefintion textDef = ActivityLoginBlessDefined.GetInstance().GetText((int)this.curDef.id, (int)this.curDef.textGroup, cardIndex);
			if (textDef != null)
			{
				this._blessLable.text = textDef.text;
			}
			// Order matters: the end point is captured at the origin before the popup is moved
			// onto the tile to capture the start.
			this.showItem.transform.localPosition = Vector3.zero;
			this._showItemPosTween.SetEndToCurrentValue();
			this.showItem.transform.position = item.gameObject.transform.position;
			this._showItemPosTween.SetStartToCurrentValue();
			this._showItemPosTween.ResetToStart();
			this._showItemPosScaleTween.ResetToStart();
			this._showItemPosScaleTween2.ResetToStart();
			// Stored so a later OnClickMask or OnDisable can stop it.
			this.coroutine = Tick.StartCoroutineInvoke(AnimContinor());

		}

		/// <summary>
		/// Rebuilds the whole panel from the stored activity info; nothing happens before info has
		/// been set.
		/// </summary>
		public override void ActivityListInfoToReset()
		{
			if (base.activityInfo != null)
			{
				Init(base.activityInfo);
			}
		}

		public override void CompleteBg(GameObject go)
		{
		}

		public override void CompleteTitle(GameObject go)
		{
		}

		public override void Start()
		{
		}

		public override void OnDestory()
		{
		}

		/// <summary>
		/// Undoes everything OnEnable set up: returns the three icons to the pool, stops the
		/// animation and detaches every click, handler and tick subscription.
		/// </summary>
		public override void OnDisable()
		{
			if (this.awardIcon != null)
			{
				UIEventListener.Get(this.awardIcon.gameObject).onClick -= this.OnClickGetAwardBtn;
				GameObjectPoolManager.ManualDropToCache<CommonIcon>(this.awardIcon, true);
				this.awardIcon = null;
			}
			if (this.awardIcon2 != null)
			{
				GameObjectPoolManager.ManualDropToCache<CommonIcon>(this.awardIcon2, true);
				this.awardIcon2 = null;
			}
			if (this.awardIcon3 != null)
			{
				GameObjectPoolManager.ManualDropToCache<CommonIcon>(this.awardIcon3, true);
				this.awardIcon3 = null;
			}
			if (this.coroutine != null)
			{
				Tick.StopCoroutineInvoke(this.coroutine);
				this.coroutine = null;
			}
			UIEventListener.Get(this._GetAwardBtn).onClick -= this.OnClickFlopBtn;
			UIEventListener.Get(this._NextBtn).onClick -= this.OnClickNextBtn;
			UIEventListener.Get(this._blackMaskGo).onClick -= this.OnClickMask;
			UIEventListener.Get(this._helpBtn).onClick -= this.OnClickHelpBtn;
			HotfixActivityManager.activityLoginBlessHandler.OnNext -= this.OnJoinActivityNextCallback;
			HotfixActivityManager.activityLoginBlessHandler.OnReversCard -= this.OnJoinActivityRevesCardCallback;
			HotfixActivityManager.activityLoginBlessHandler.OnGetAward -= this.OnJoinActivityGetAwardCallback;
			Tick.RemoveSecondsInvoke(this.OnSecondTick);
		}

		/// <summary>
		/// Takes the icons from the pool only when missing and attaches the handlers; OnDisable
		/// detaches the same set, so the two must stay paired.
		/// </summary>
		public override void OnEnable()
		{
			if (this.awardIcon == null)
			{
				this.awardIcon = GameObjectPoolManager.iconCache.AddComponent(base.transform.Find("Award/icon").gameObject);
				UIEventListener.Get(this.awardIcon.gameObject).onClick += this.OnClickGetAwardBtn;
			}
			if (this.awardIcon2 == null)
			{
				this.awardIcon2 = GameObjectPoolManager.iconCache.AddComponent(base.transform.Find("Award2/icon").gameObject);
			}
			if (this.awardIcon3 == null)
			{
				this.awardIcon3 = GameObjectPoolManager.iconCache.AddComponent(base.transform.Find("Award3/icon").gameObject);
			}
			UIEventListener.Get(this._GetAwardBtn).onClick += this.OnClickFlopBtn;
			UIEventListener.Get(this._NextBtn).onClick += this.OnClickNextBtn;
			UIEventListener.Get(this._blackMaskGo).onClick += this.OnClickMask;
			UIEventListener.Get(this._helpBtn).onClick += this.OnClickHelpBtn;
			HotfixActivityManager.activityLoginBlessHandler.OnNext += this.OnJoinActivityNextCallback;
			HotfixActivityManager.activityLoginBlessHandler.OnReversCard += this.OnJoinActivityRevesCardCallback;
			HotfixActivityManager.activityLoginBlessHandler.OnGetAward += this.OnJoinActivityGetAwardCallback;
			Tick.AddSecondsInvoke(this.OnSecondTick);
		}

		private void OnClickFlopBtn(GameObject gameObject)
		{
			ActivityLoginBlessData data = HotfixActivityManager.activityLoginBlessHandler.GetData(base.activityInfo.id);
			// No flip is sent once all signed days are used.
			if (data.signDay <= data.usedSign)
			{
				UIManager.ShowFloatTips("没有剩余祝福次数", 1f);
				return;
			}
			PropertyManager.OpenGet();
			HotfixActivityManager.activityLoginBlessHandler.JoinActivity(base.activityInfo.id, 0u, 1u);
		}

		/// <summary>
		/// Moving to the next picture needs a second pending award and the current award's subId
		/// already claimed.
		/// </summary>
		private void OnClickNextBtn(GameObject gameObject)
		{
			if (this._awardList.Count <= 1)
			{
				UIManager.ShowFloatTips("没有下一张祝福卡片", 1f);
				return;
			}
			ActivityLoginBlessData data = HotfixActivityManager.activityLoginBlessHandler.GetData(base.activityInfo.id);
			if (!data.alreadyGetSubId.Contains(this.curDef.subId))
			{
				UIManager.ShowFloatTips("请先点击奖励领取，再进行下一张", 1f);
				return;
			}
			HotfixActivityManager.activityLoginBlessHandler.JoinActivity(base.activityInfo.id, 0u, 3u);
		}

		private void OnClickGetAwardBtn(GameObject gameObject)
		{
			ActivityLoginBlessData data = HotfixActivityManager.activityLoginBlessHandler.GetData(base.activityInfo.id);
			// Claiming needs progress at the current target, and the request goes out only when
			// usedSign equals the first pending award's rank and that award is unclaimed.
			if (data.usedSign < this.curDef.rank)
			{
				UIManager.ShowFloatTips("进度没有完成,不能领奖", 1f);
				return;
			}
			if (data.usedSign == this._awardList[0].rank && !data.alreadyGetSubId.Contains(this._awardList[0].subId))
			{
				PropertyManager.OpenGet();
				HotfixActivityManager.activityLoginBlessHandler.JoinActivity(base.activityInfo.id, this._awardList[0].subId, 2u);
			}
		}

		/// <summary>
		/// Plays the flip and refreshes buttons and icons; the tiles and progress bar are refreshed
		/// later, when the popup is dismissed in OnClickMask.
		/// </summary>
		public void OnJoinActivityRevesCardCallback(uint cardIdx)
		{
			PlayAnim((int)cardIdx);
			RefreshButtonState();
			ShowAwardIcon();
		}

		/// <summary>
		/// UpdateData runs first because every later refresh reads curDef, lastDef and _awardList.
		/// </summary>
		private void OnJoinActivityNextCallback()
		{
			UpdateData();
			RefreshButtonState();
			ShowAwardIcon();
			ShowProcess();
			RefreshList();
			LoadCard();

		}

		private void OnJoinActivityGetAwardCallback()
		{
			ShowAwardIcon();
			RefreshButtonState();
			PropertyManager.ShowItemList("", 1);

		}


		private void OnSecondTick()
		{
			RefreshTime();
		}

		List<int> temp = new List<int>();
		List<int> temp2 = new List<int>();

		/// <summary>
		/// Fills temp2 with up to seven unopened cards in random order, then puts lastOpenCard last
		/// exactly once. Example: 9 cards, opened {2, 5}, lastOpenCard 5: the 7 unopened cards are
		/// all drawn, then 5 is added, giving 8 entries.
		/// </summary>
		public void GetRandomList()
		{
			temp.Clear();
			temp2.Clear();
			int count = 0;
			if (this.lastDef != null)
			{
				count = (int)(this.curDef.rank - this.lastDef.rank);
			}
			else
			{
				count = (int)this.curDef.rank;
			}
			// Card numbers are 1-based, matching alreadyOpen.
			for(int i = 1; i < count+1; i++)
			{
				temp.Add(i);
			}
			ActivityLoginBlessData data = HotfixActivityManager.activityLoginBlessHandler.GetData(base.activityInfo.id);
			foreach (uint openedCard in data.alreadyOpen)
			{
				if (temp.Contains((int)openedCard))
				{
					temp.Remove((int)openedCard);
				}
			}
			int TempCaedCount = temp.Count;
			// Random.Range with ints excludes the upper bound, and each pick is removed from temp,
			// so no card repeats.
			for (int j = 0; j < Mathf.Min(TempCaedCount,7); j++)
			{
				int random = UnityEngine.Random.Range(0, temp.Count);
				temp2.Add(temp[random]);
				temp.RemoveAt(random);
			}
			if(temp2.Contains(this.lastOpenCard))
			{
				temp2.Remove(this.lastOpenCard);
			}
			temp2.Add(this.lastOpenCard);
		}

		/// <summary>
		/// Plays the chosen tiles 0.1 s apart, pauses 0.6 s and a frame, then opens the popup and
		/// hides the real tile so only the flying copy is seen.
		/// </summary>
		IEnumerator AnimContinor()
		{
			GetRandomList();
			for(int i = 0;i<temp2.Count;i++)
			{
				GetItem(temp2[i] -1).Play();
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(0.6f);
			yield return null;
			this._ShowAnimePanelGo.SetActive(true);
			this.showItemCloseGo.SetActive(true);
			GetItem(lastOpenCard - 1).gameObject.SetActive(false);
			this._showItemPosTween.PlayForward();
			this._showItemPosScaleTween.PlayForward();
			this._showItemPosScaleTween2.PlayForward();
			// The close control is hidden halfway through the position tween.
			yield return new WaitForSeconds(_showItemPosTween.delay + _showItemPosTween.duration / 2);
			showItemCloseGo.SetActive(false);
			yield return new WaitForSeconds(_showItemPosTween.duration / 2);
			yield return new WaitForSeconds(2f);
		}

		public void OnClickMask(GameObject btn)
		{
			if (this.coroutine != null)
			{
				// Only stops the animation; the field keeps its old value.
				Tick.StopCoroutineInvoke(this.coroutine);
			}
			this._ShowAnimePanelGo.gameObject.SetActive(false);
			PropertyManager.ShowItemList("", 1);
			RefreshButtonState();
			// Re-activates the tile hidden by the coroutine and redraws its opened state before it
			// plays again.
			RefreshList();
			ShowProcess();
			GetItem(lastOpenCard - 1).Play();
		}

		public void OnClickHelpBtn(GameObject go)
		{
			UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("loginBlessText"));
		}
	}
}
