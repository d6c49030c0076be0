/*
 * Runs a turn-based map mode: it rebuilds the route already travelled from
 * TaixuMirageManager.fightList, lays pooled point views along it, offers candidate next steps and
 * asks the manager to move. The mode number passed to Init picks the lattice: 1 is six-way hex, 2
 * is two-way and 3 is four-way square. RefreshPath chains points from an origin, then
 * RefreshNextList adds candidates and RefreshUI shows the detail subpanel for the selected point.
 * A move runs ToMove, then ReqFightMove, then the OnFightMove callback, which turns the chosen
 * candidate into the route end and recentres the map with a tween. Point views move between the
 * path, candidate and pool lists; OnDisable returns them all to the pool.
 */
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.App.Loader;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module {

public class TaixuMirageFightPanel : IGameHotFixPanelInterface
{
	private System.Random _random = new System.Random();
	/// <summary>
	/// Ordered chain from the origin point to the route end; IsInPath checks candidate coordinates
	/// against it.
	/// </summary>
	private List<TaixuMirageFightPoint> _pathList = new List<TaixuMirageFightPoint>();
	private List<TaixuMirageFightPoint> _selectList = new List<TaixuMirageFightPoint>();
	/// <summary>
	/// Candidate points built by GetNextList from the route end.
	/// </summary>
	private List<TaixuMirageFightPoint> _nextList = new List<TaixuMirageFightPoint>();
	/// <summary>
	/// Hidden views kept for reuse; callers always take index 0.
	/// </summary>
	private List<TaixuMirageFightItem> _poolItemList = new List<TaixuMirageFightItem>();
	/// <summary>
	/// Views showing route points; OnDisable moves them all back to the pool.
	/// </summary>
	private List<TaixuMirageFightItem> _itemList = new List<TaixuMirageFightItem>();
	/// <summary>
	/// Views for candidates, appended in the same order as _nextList; ToMove indexes into this
	/// list.
	/// </summary>
	private List<TaixuMirageFightItem> _nextItemList = new List<TaixuMirageFightItem>();
	private List<TaixuMirageFightBuff> _buffList = new List<TaixuMirageFightBuff>();
	/// <summary>
	/// Spacing between neighbouring points in local units; for type 3, index 0 gives an offset of
	/// about (141.4, 141.4).
	/// </summary>
	private float _distance = 200f;
	/// <summary>
	/// Number of newly instantiated views RefreshPath builds at once before it hands the rest to
	/// CoroutineInvoke.
	/// </summary>
	private const int MaxCount = 20;
	private int _type;
	/// <summary>
	/// Route end. When fightList is empty this is the origin, which has no info.
	/// </summary>
	private TaixuMirageFightPoint _lastPoint;
	private TaixuMirageFightItem _lastItem;
	private GameObject _nextButton;
	private GameObject TaixuMirageFightItem;
	private GameObject TaixuMirageFightBuff;
	private PrefabMount _prefabMount;
	private UIScrollView _sv;
	private UIGrid _grid;
	private UIPanel _panel;
	private Vector3 _panelPos;
	private TweenPosition _group;
	private UILabel _startLabel;
	private UILabel _leftLabel;
	private GameObject _addButton;
	private ItemSelector _titleTab;
	private TaixuMirageFightBox _box;
	private TaixuMirageFightMonster _monster;
	private TaixuMirageFightShop _shop;
	private TaixuMirageFightEvent _event;
	private TaixuMirageFightItem _selectItem;
	private UIDynamicLoader _bgLoader;
	private TaixuMirageFightDefinition _fightDef;
	/// <summary>
	/// Index into _pathList where CoroutineInvoke resumes building, counting down; -1 when nothing
	/// is deferred.
	/// </summary>
	private int _poolIndex = -1;
	public override void Awake() 
	{
		maskClickClose = false;
		_prefabMount = transform.GetComponent<PrefabMount>();
		TaixuMirageFightItem = _prefabMount.GetGameObject("TaixuMirageFightItem");
		TaixuMirageFightBuff = _prefabMount.GetGameObject("TaixuMirageFightBuff");
		
		_group = transform.Find("Panel/Move/Group").GetComponent<TweenPosition>();
		// Kept off so the map does not move until Play sets from and to.
		_group.enabled = false;
		_panel = transform.Find("Panel").GetComponent<UIPanel>();
		_panelPos = _panel.transform.localPosition;
		_nextButton = transform.Find("NextButton").gameObject;
		// Each detail child gets a HotfixItem that creates the named hotfix panel; the monster
		// panel also gets a reference back to this panel.
		HotfixItem hi = transform.Find("Box").AddComponent<HotfixItem>();
		hi.InitWithHotfixName(typeof(TaixuMirageFightBox).Name);
		_box = hi.panel as TaixuMirageFightBox;
		hi = transform.Find("Monster").AddComponent<HotfixItem>();
		hi.InitWithHotfixName(typeof(TaixuMirageFightMonster).Name);
		_monster = hi.panel as TaixuMirageFightMonster;
		_monster.panel = this;
		hi = transform.Find("Shop").AddComponent<HotfixItem>();
		hi.InitWithHotfixName(typeof(TaixuMirageFightShop).Name);
		_shop = hi.panel as TaixuMirageFightShop;
		_shop.TaixuMirageFightShopItem = _prefabMount.GetGameObject("TaixuMirageFightShopItem");
		hi = transform.Find("Event").AddComponent<HotfixItem>();
		hi.InitWithHotfixName(typeof(TaixuMirageFightEvent).Name);
		_event = hi.panel as TaixuMirageFightEvent;
		_event.TaixuMirageFightEventItem = _prefabMount.GetGameObject("TaixuMirageFightEventItem");
		_leftLabel = transform.Find("LeftLabel").GetComponent<UILabel>();
		_titleTab = transform.Find("Title/TitleTab").AddComponent<ItemSelector>();
		_titleTab.Init("Item",1);
		_startLabel = transform.Find("StartLabel").GetComponent<UILabel>();
		_bgLoader = transform.AddComponent<UIDynamicLoader>();
		_addButton = transform.Find("AddButton").gameObject;
		_sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
	}
	public override void Init(object obj=null,bool isResume=false)
	{
		_group.enabled = false;
		// obj must be a boxed int, or the unboxing cast throws.
		_type = (int)obj;
		_poolIndex = -1;
		_fightDef = TaixuMirageFightDefined.GetInstance().GetFightDef(_type);
		// Each mode has its own background id; any other value leaves the loader as it was.
		switch (_type) {
			case 1:
				_bgLoader.Init("Dynamic/Bg",1020);
				break;
			case 2:
				_bgLoader.Init("Dynamic/Bg",1021);
				break;
			case 3:
				_bgLoader.Init("Dynamic/Bg",1022);
				break;
		}
		// Tabs are zero-based and modes start at 1.
		_titleTab.SelectIndex = _type - 1;
		RefreshPath();
		// Negating the end view's position puts it at the centre of the group. This snaps without
		// a tween, and it works because RefreshPath always builds the end view first.
		if (_lastItem != null) {
			_group.transform.localPosition = new Vector3(-_lastItem.transform.localPosition.x, -_lastItem.transform.localPosition.y,0);
		}
		_panel.clipOffset = Vector3.zero;
		_panel.transform.localPosition = _panelPos;
	}
	private void RefreshUI()
	{
		RefreshInfo();
		// A point with no info is the origin, so the start label shows in place of a detail panel.
		if (_selectItem.point.info == null) {
			_monster.gameObject.SetActive(false);
			_shop.gameObject.SetActive(false);
			_event.gameObject.SetActive(false);
			_box.gameObject.SetActive(false);
			_startLabel.gameObject.SetActive(true);
			return;
		}
		_startLabel.gameObject.SetActive(false);
		// Info type 1 is box, 2 monster, 3 shop and 4 event; any other value leaves the subpanels
		// as they are.
		switch (_selectItem.point.info.type) {
			case 1:
				_monster.gameObject.SetActive(false);
				_shop.gameObject.SetActive(false);
				_event.gameObject.SetActive(false);
				_box.gameObject.SetActive(true);
				_box.Init(_selectItem.point.info);
				break;
			case 2:
				_box.gameObject.SetActive(false);
				_shop.gameObject.SetActive(false);
				_event.gameObject.SetActive(false);
				_monster.gameObject.SetActive(true);
				_monster.Init(_selectItem.point.info);
				break;
			case 3:
				_box.gameObject.SetActive(false);
				_monster.gameObject.SetActive(false);
				_event.gameObject.SetActive(false);
				_shop.gameObject.SetActive(true);
				_shop.Init(_selectItem.point.info);
				break;
			case 4:
				_box.gameObject.SetActive(false);
				_shop.gameObject.SetActive(false);
				_monster.gameObject.SetActive(false);
				_event.gameObject.SetActive(true);
				_event.Init(_selectItem.point.info);
				break;
		}
	}
	public void RefreshInfo()
	{
		_leftLabel.text = string.Format(LangDefined.GetText("剩余行动次数:{0}"),TaixuMirageManager.movePonit);
		// Reuses buff views by index and creates more only when the manager holds more buffs than
		// there are views; the loop below hides the extras.
		for (int i=0;i<TaixuMirageManager.buffList.Count;i++) {
			TaixuMirageEventDefinition def = TaixuMirageManager.buffList[i];
			TaixuMirageFightBuff item = null;
			if (i<_buffList.Count) {
				item = _buffList[i];
				item.gameObject.SetActive(true);
			} else {
				HotfixItem hi = NGUITools.AddChild(_grid.gameObject,TaixuMirageFightBuff).GetComponent<HotfixItem>();
				// A prefab that already carries its panel is not initialised again.
				if (hi.panel == null) {
					hi.InitWithHotfixName(typeof(TaixuMirageFightBuff).Name);
				}
				item = hi.panel as TaixuMirageFightBuff;
				_buffList.Add(item);
			}
			item.Init(def);
		}
		for (int i=TaixuMirageManager.buffList.Count;i<_buffList.Count;i++) {
			_buffList[i].gameObject.SetActive(false);
		}
		// Next is hidden when the selected point is at an earlier step than the route end (for
		// example step 3 selected while the end is at step 5), or when the end is a monster point
		// whose state is not 1.
		bool isNextState = true;
		if (_lastPoint.info != null) {
			if (_selectItem != null && _selectItem.point != null && _selectItem.point.info != null && _selectItem.point.info.step <_lastPoint.info.step) {
				isNextState = false;
			} else if (_lastPoint.info.type == 2 && _lastPoint.info.state != 1) {
				isNextState = false;
			}
		}
		_nextButton.SetActive(isNextState);
		_grid.Reposition();
		_sv.ResetPosition();
	}
	private void RefreshPath()
	{
		List<TaixuMirageFightInfo> fightInfos = TaixuMirageManager.fightList;
		_pathList.Clear();
		// Origin at coordinate and position zero with lv -1, so IsInPath never rejects a point for
		// having a lower lv than the origin.
		_lastPoint = new TaixuMirageFightPoint();
		_lastPoint.sign = Vector2.zero;
		_lastPoint.pos = Vector2.zero;
		_lastPoint.lv = -1;
		_pathList.Add(_lastPoint);
		for (int i=0;i<fightInfos.Count;i++) {
			// Each entry stores a direction index relative to the previous point, so coordinates
			// and positions are rebuilt by chaining GetSign from the origin.
			int sign = fightInfos[i].point;
			TaixuMirageFightPoint point = GetSign(_lastPoint,sign);
			point.info = fightInfos[i];
			_pathList.Add(point);
			_lastPoint.nextPoint = point;
			_lastPoint = point;
		}
		int count = 0;
		_poolIndex = -1;
		// Stops an earlier deferred build so it cannot keep adding views for a route that has been
		// replaced.
		if (_coroutine != null) {
			Tick.StopCoroutineInvoke(_coroutine);
			_coroutine = null;
		}
		// Walks backward so the route end's view is built first and becomes _lastItem and
		// _selectItem before any work is deferred.
		for (int i=_pathList.Count-1;i>=0;i--) {
			TaixuMirageFightItem item = null;
			if (_poolItemList.Count > 0) {
				item = _poolItemList[0];
				item.gameObject.SetActive(true);
				_poolItemList.RemoveAt(0);
			} else {
				HotfixItem hi = NGUITools.AddChild(_group.gameObject,TaixuMirageFightItem).GetComponent<HotfixItem>();
				if (hi.panel == null) {
					hi.InitWithHotfixName(typeof(TaixuMirageFightItem).Name);
				}
				item = hi.panel as TaixuMirageFightItem;
				UIEventListener.Get(item.gameObject).onClick += OnItemClick;
				count++;
			}
			_itemList.Add(item);
			if (_lastPoint == _pathList[i]) {
				_lastItem = item;
				_selectItem = item;
				item.Init(_pathList[i],true);
			} else {
				item.Init(_pathList[i],false);
			}
			// count only rises for new instances, not pooled reuse. After 20 creations, indices
			// i-1 down to 0 are left to the coroutine; when i is 0 nothing remains.
			if (count >= MaxCount) {
				_poolIndex = i - 1;
				if (_poolIndex < 0) {
					break;
				} else {
					_coroutine = Tick.StartCoroutineInvoke(CoroutineInvoke());
				}
				break;
			}
		}
		RefreshNextList();
	}
	private Coroutine _coroutine = null;
	private IEnumerator CoroutineInvoke()
	{
		// The first yield puts the rest of the build on the next frame.
		yield return null;
		int createdCount = 0;
		for (int i=_poolIndex;i>=0;i--) {
			// Skips indices that are no longer in _pathList.
			if (_pathList.Count > i) {
				TaixuMirageFightItem item = null;
				if (_poolItemList.Count > 0) {
					item = _poolItemList[0];
					item.gameObject.SetActive(true);
					_poolItemList.RemoveAt(0);
				} else {
					HotfixItem hi = NGUITools.AddChild(_group.gameObject,TaixuMirageFightItem).GetComponent<HotfixItem>();
					if (hi.panel == null) {
						hi.InitWithHotfixName(typeof(TaixuMirageFightItem).Name);
					}
					item = hi.panel as TaixuMirageFightItem;
					UIEventListener.Get(item.gameObject).onClick += OnItemClick;
					createdCount++;
				}
				_itemList.Add(item);
				if (_lastPoint == _pathList[i]) {
					_lastItem = item;
					_selectItem = item;
					item.Init(_pathList[i],true);
				} else {
					item.Init(_pathList[i],false);
				}
				// Yields after every third newly created item. Reused pooled items never trigger a
				// yield, because createdCount stays unchanged for them.
				if (createdCount % 3 == 0) {
					yield return null;
				}
			}
		}
	}
	private void OnItemClick(GameObject go)
	{
		HotfixItem hi = go.GetComponent<HotfixItem>();
		if (hi != null && hi.panel != null) {
			TaixuMirageFightItem item = hi.panel as TaixuMirageFightItem;
			if (item != null && item.point != null) {
				// Points with info are travelled route points: selecting one swaps highlight state
				// and shows its details.
				if (item.point.info != null) {
					if (_selectItem != item) {
						if (_selectItem != null) {
							_selectItem.SetState(false);
						}
						_selectItem = item;
						_selectItem.SetState(true);
						if (_lastItem != null) {
							// Redraws the end view's arrows toward the current candidates.
							_lastItem.SetArrow(_nextList);
						}
						RefreshUI();
					}
				} else if (item.point.isNext) {
					for (int i=0;i<_nextItemList.Count;i++) {
						_nextItemList[i].canSelect.selected = false;
					}
					item.canSelect.selected = true;
				}
			}
		}
	}
	private void RefreshNextList()
	{
		_nextList.Clear();
		_nextList.AddRange(GetNextList(_lastPoint));
		// Whether the player may pick the direction; otherwise ToMove picks one at random.
		bool canSelect = TaixuMirageManager.isSelectNext;
		for (int i=0;i<_nextList.Count;i++) {
			TaixuMirageFightItem item = null;
			if (_poolItemList.Count > 0) {
				item = _poolItemList[0];
				item.gameObject.SetActive(true);
				_poolItemList.RemoveAt(0);
			} else {
				HotfixItem hi = NGUITools.AddChild(_group.gameObject,TaixuMirageFightItem).GetComponent<HotfixItem>();
				if (hi.panel == null) {
					hi.InitWithHotfixName(typeof(TaixuMirageFightItem).Name);
				}
				item = hi.panel as TaixuMirageFightItem;
				UIEventListener.Get(item.gameObject).onClick += OnItemClick;
			}
			item.Init(_nextList[i],false);
			item.SetCanSelect(canSelect);
			_nextItemList.Add(item);
		}
		if (_lastItem != null) {
			_lastItem.SetArrow(_nextList);
		}
		RefreshUI();
	}
	/// <summary>
	/// Type 1 yields up to six hex neighbours and type 3 up to four square neighbours, both
	/// filtered by IsInPath; type 2 yields both directions unfiltered; any other type yields none.
	/// </summary>
	private List<TaixuMirageFightPoint> GetNextList(TaixuMirageFightPoint last)
	{
		List<TaixuMirageFightPoint> values = new List<TaixuMirageFightPoint>();
		if (_type == 1) {
			List<TaixuMirageFightPoint> listNext = new List<TaixuMirageFightPoint>();
			for (int i=0;i<6;i++) {
				TaixuMirageFightPoint point = GetSign(last,i);
				point.isNext = true;
				if (!IsInPath(point)) {
					values.Add(point);
				}
			}
		} else if (_type == 2) {
			List<TaixuMirageFightPoint> listNext = new List<TaixuMirageFightPoint>();
			for (int i=0;i<2;i++) {
				TaixuMirageFightPoint point = GetSign(last,i);
				point.isNext = true;
				values.Add(point);
			}
		} else if (_type == 3) {
			List<TaixuMirageFightPoint> listNext = new List<TaixuMirageFightPoint>();
			for (int i=0;i<4;i++) {
				TaixuMirageFightPoint point = GetSign(last,i);
				point.isNext = true;
				if (!IsInPath(point)) {
					values.Add(point);
				}
			}
		}
		return values;
	}
	private TaixuMirageFightPoint GetSign(TaixuMirageFightPoint last,int index)
	{
		TaixuMirageFightPoint item = new TaixuMirageFightPoint();
		item.flagIndex = index;
		if (_type == 1) {
			// Angle is (index+0.5)·60°; index 0 gives 30°, an offset of (100, 173.2) at distance
			// 200.
			double radian = (index + 0.5f) * Math.PI / 3;
			float x = (float)(_distance * Math.Sin(radian));
			float y = (float)(_distance * Math.Cos(radian));
			item.pos = last.pos + new Vector2(x,y);
			switch (index) 
			{
				case 0:
					item.sign = last.sign + new Vector2(0,1);
					break;
				case 1:
					item.sign = last.sign + new Vector2(1,0);
					break;
				case 2:
					item.sign = last.sign + new Vector2(1,-1);
					break;
				case 3:
					item.sign = last.sign + new Vector2(0,-1);
					break;
				case 4:
					item.sign = last.sign + new Vector2(-1,0);
					break;
				case 5:
					item.sign = last.sign + new Vector2(-1,1);
					break;
			}
			// lv is hex distance from the origin in axial coordinates: max(|x|,|y|) when the signs
			// differ, else |x|+|y|. For example (1,-1) gives 1 and (1,1) gives 2.
			if (item.sign.x * item.sign.y < 0) {
				item.lv = (int)Math.Max(Math.Abs(item.sign.x),Math.Abs(item.sign.y));
			} else {
				item.lv = (int)Math.Abs(item.sign.x) + (int)Math.Abs(item.sign.y);
			}
		} else if (_type == 2) {
			// Angle is (index+2.5)·60°: index 0 gives 150° or (100, -173.2), and index 1 gives
			// 210° or (-100, -173.2). lv is not set in this branch.
			double radian = (index + 2.5f) * Math.PI / 3;
			float x = (float)(_distance * Math.Sin(radian));
			float y = (float)(_distance * Math.Cos(radian));
			item.pos = last.pos + new Vector2(x,y);
			switch (index) 
			{
				case 0:
					item.sign = last.sign + new Vector2(-1,0);
					break;
				case 1:
					item.sign = last.sign + new Vector2(0,-1);
					break;
			}
		} else if (_type == 3) {
			// Angle is (index+0.5)·90°, so steps are diagonal on screen while the coordinates move
			// along one axis; lv is the Chebyshev distance max(|x|,|y|).
			double radian = (index + 0.5f) * Math.PI / 2;
			float x = (float)(_distance * Math.Sin(radian));
			float y = (float)(_distance * Math.Cos(radian));
			item.pos = last.pos + new Vector2(x,y);
			switch (index) 
			{
				case 0:
					item.sign = last.sign + new Vector2(0,1);
					break;
				case 1:
					item.sign = last.sign + new Vector2(1,0);
					break;
				case 2:
					item.sign = last.sign + new Vector2(0,-1);
					break;
				case 3:
					item.sign = last.sign + new Vector2(-1,0);
					break;
			}
			item.lv = (int)Math.Max(Math.Abs(item.sign.x),Math.Abs(item.sign.y));
		}
		return item;
	}
	private bool IsInPath(TaixuMirageFightPoint point)
	{
		// Rejects points nearer the origin than the route end, so the route never moves inward.
		// With the end at lv 2, an lv 1 neighbour is rejected before any coordinate check.
		if (point.lv < _lastPoint.lv) {
			return true;
		}
		for (int i=0;i<_pathList.Count;i++) {
			if (point.sign == _pathList[i].sign) {
				return true;
			}
		}
		return false;
	}
	private void OnNextClick(GameObject go)
	{
		// In guide mode a random candidate is sent to GuideMove. OnTaixuFightMove ignores its
		// argument and reads the newest fightList entry.
		if (TaixuMirageManager.isGuide) {
			int index = _random.Next(0,_nextItemList.Count);
			TaixuMirageFightInfo mback = TaixuMirageManager.GuideMove(_nextItemList[index].point.flagIndex);
			OnTaixuFightMove(mback);
		} else {
			// duplicateType equal to this mode means a run is already here; 0 means no run
			// anywhere; any other value blocks entry with a tip.
			if (TaixuMirageManager.duplicateType == _type) {
				ToMove();
			} else if (TaixuMirageManager.duplicateType == 0) {
				DateTime serverTime = TimeManager.GetServerLocalDateTime();
				// Maps Sunday to 7, so days run 1 (Monday) to 7 for the weekUp lookup.
				int week = 0;
				switch (serverTime.DayOfWeek) {
					case DayOfWeek.Sunday:
						week = 7;
						break;
					default:
						week = (int)serverTime.DayOfWeek;
						break;
				}
				if (IsWeekUp(week)) {
					ToMove();
				} else {
					string msg = string.Format(LangDefined.GetText("{0}在{1}无奖励Up,是否开始行动?"),_fightDef.name,TimeUtil.GetDayOfWeekName((int)serverTime.DayOfWeek));
					UIManager.ShowAlert("DefaultConfirmAlertPanel",msg,(obj)=>{
						ToMove();
					},null);
				}
			} else {
				UIManager.ShowFloatTips(string.Format(LangDefined.GetText("您当前正在{0},无法进入{1}"),TaixuMirageManager.GetFightName(TaixuMirageManager.duplicateType),_fightDef.name),1);
			}
		}
	}
	public override void OnClose(GameObject button = null)
	{
	}
	private void OnTaixuFightMove(object obj)
	{
		OnFightMove(TaixuMirageManager.fightList[TaixuMirageManager.fightList.Count-1]);
	}
	private bool IsWeekUp(int num)
	{
		// A definition without weekUp counts as boosted on every day.
		if (_fightDef.weekUp == null) {
			return true;
		}
		for (int i=0;i<_fightDef.weekUp.Length;i++) {
			if (_fightDef.weekUp[i] == num) {
				return true;
			}
		}
		return false;
	}
	private void ToMove()
	{
		if (TaixuMirageManager.movePonit <= 0) {
			UIManager.ShowFloatTips(LangDefined.GetText("行动次数已耗尽,无法继续行动"),1);
			return;
		}
		if (_lastPoint.info != null) {
			if (_lastPoint.info.type == 2) {
				// A monster route end blocks moving until its state is 1; an event route end
				// blocks while its state is 1.
				if (_lastPoint.info.state != 1) {
					UIManager.ShowFloatTips(LangDefined.GetText("怪物未击杀,无法继续行动"),1);
					return;
				}
			} else if (_lastPoint.info.type == 4) {
				if (_lastPoint.info.state == 1) {
					UIManager.ShowFloatTips(LangDefined.GetText("未选择事件,无法继续行动"),1);
					return;
				}
			}
		}
		bool isSelect = TaixuMirageManager.isSelectNext;
		int index = -1;
		if (isSelect) {
			for (int i=0;i<_nextItemList.Count;i++) {
				if (_nextItemList[i].canSelect.selected) {
					index = i;
					break;
				}
			}
			if (index == -1) {
				UIManager.ShowFloatTips(LangDefined.GetText("前先选择前进方法"),1);
				return;
			}
		} else {
			// A random candidate with no onward points is swapped for the other candidate with the
			// highest lv, taking the first on ties. Candidates with lv [2,3,3] and a dead-end pick
			// at 0 switch to index 1. If no other candidate has lv above 0, the random pick stays.
			index = _random.Next(0,_nextItemList.Count);
			List<TaixuMirageFightPoint> nextPoints = GetNextList(_nextItemList[index].point);
			if (nextPoints.Count <= 0) {
				int maxLv = 0;
				for (int i=0;i<_nextItemList.Count;i++) {
					if (i == index) {
						continue;
					}
					if (maxLv < _nextItemList[i].point.lv) {
						maxLv = _nextItemList[i].point.lv;
						index = i;
					}
				}
			}
		}
		// Resets the panel's scroll offset so the tween in Play starts from the base panel
		// position.
		_panel.clipOffset = Vector3.zero;
		_panel.transform.localPosition = _panelPos;
		int flagIndex = _nextItemList[index].point.flagIndex;
		// Removing first keeps a single subscription however many times ToMove runs.
		TaixuMirageManager.OnFightMove -= OnFightMove;
		TaixuMirageManager.OnFightMove += OnFightMove;
		TaixuMirageManager.ReqFightMove(_type,flagIndex);
	}
	private void OnFightMove(object pos)
	{
		TaixuMirageFightInfo info = pos as TaixuMirageFightInfo;
		for (int i=0;i<_nextItemList.Count;i++) {
			TaixuMirageFightItem item = _nextItemList[i];
			// The server reply names the direction taken, which is matched against each
			// candidate's flagIndex. The match joins the route and becomes both end and selection;
			// all other candidates go back to the pool.
			if (item.point.flagIndex == info.point) {
				item.point.info = info;
				_lastPoint.nextPoint = item.point;
				if (_lastItem != null) {
					_lastItem.SetState(false);
				}
				if (_selectItem != null && _lastItem != _selectItem) {
					_selectItem.SetState(false);
				}
				_lastPoint = item.point;
				_pathList.Add(_lastPoint);
				item.SetState(true);
				item.SetCanSelect(false);
				_itemList.Add(item);
				_lastItem = item;
				_selectItem = item;
			} else {
				item.gameObject.SetActive(false);
				_poolItemList.Add(item);
			}
			
		}
		_nextItemList.Clear();
		// _nextItemList was just emptied, so RefreshNextList fills it with candidates from the new
		// route end.
		RefreshNextList();
		Play();
	}
	private void Play()
	{
		if (_selectItem != null) {
			// Negated local position centres the selected view; the tween runs only when the group
			// is not already there.
			Vector3 tar = _selectItem.transform.localPosition;
			tar.x = -tar.x;
			tar.y = -tar.y;
			tar.z = 0;
			if (tar != _group.transform.localPosition) {
				_group.from = _group.transform.localPosition;
				_group.to = tar;
				_group.ResetToStart();
				_group.PlayForward();
			}
		}
	}
	public override void OnDestory()
	{
	}
	public override void OnDisable() 
	{
		TaixuMirageManager.SetGuide();
		TaixuMirageManager.SetGuideEnd(true);
		UIEventListener.Get(_nextButton).onClick -= OnNextClick;
		// Removes click handlers from views as they return to the pool; OnEnable adds them back to
		// every pooled view, so each view has one handler while enabled.
		for (int i=0;i<_itemList.Count;i++) {
			_itemList[i].gameObject.SetActive(false);
			UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
			_poolItemList.Add(_itemList[i]);
		}
		_itemList.Clear();
		for (int i=0;i<_nextItemList.Count;i++) {
			_nextItemList[i].gameObject.SetActive(false);
			UIEventListener.Get(_nextItemList[i].gameObject).onClick -= OnItemClick;
			_poolItemList.Add(_nextItemList[i]);
		}
		_nextItemList.Clear();
		UIEventListener.Get(_addButton).onClick -= OnAddClick;
		AwardManager.OnExchanged -= OnExchanged;
		TaixuMirageManager.OnBuildTimeReset -= OnBuildTimeReset;
		TaixuMirageManager.OnFightSetEvent -= OnFightSetEvent;
		TaixuMirageManager.OnFightFinish -= OnFightFinish;
		TaixuMirageManager.OnFightMove -= OnFightMove;
		if (_coroutine != null) {
			Tick.StopCoroutineInvoke(_coroutine);
			_coroutine = null;
		}
	}
	public override void OnEnable() 
	{
		TaixuMirageManager.SetGuideEnd(false);
		UIEventListener.Get(_nextButton).onClick += OnNextClick;
		UIEventListener.Get(_addButton).onClick += OnAddClick;
		for (int i=0;i<_poolItemList.Count;i++) {
			UIEventListener.Get(_poolItemList[i].gameObject).onClick += OnItemClick;
		}
		AwardManager.OnExchanged += OnExchanged;
		TaixuMirageManager.OnBuildTimeReset += OnBuildTimeReset;
		TaixuMirageManager.OnFightSetEvent += OnFightSetEvent;
		// OnFightMove is not subscribed here; ToMove subscribes it just before each request.
		TaixuMirageManager.OnFightFinish += OnFightFinish;
	}
	private void OnFightFinish()
	{
		RefreshInfo();
	}
	private void OnFightSetEvent()
	{
		// In manual mode the candidates become selectable again once an event is settled.
		if (TaixuMirageManager.isSelectNext && _nextItemList != null) {
			for (int i=0;i<_nextItemList.Count;i++) {
				_nextItemList[i].SetCanSelect(true);
			}
		}
		RefreshInfo();
	}
	private void OnBuildTimeReset()
	{
		// Outside guide mode a reset closes this panel, opens the mode selection panel and ends
		// the current run.
		if (TaixuMirageManager.isGuide) {
			return;
		}
		UIManager.HideModule(HotfixUIModuleName.TaixuMirageFightPanel, true);
		UIManager.ShowModule(HotfixUIModuleName.TaixuMirageFightSelectPanel);
		UIManager.ShowAlert("DefaultAlertPanel",LangDefined.GetText("日夜转换，三界变动，您之前的冒险结束了。"));
	}
	private void OnExchanged(AwardTimesInfo obj)
	{
		_leftLabel.text = string.Format(LangDefined.GetText("剩余行动次数:{0}"),TaixuMirageManager.movePonit);
	}
	private void OnAddClick(GameObject go)
	{
		AwardExchangeInfo info = new AwardExchangeInfo();
		info = AwardExchangeInfo.GetAwardExchangeInfo(AwardDefined.GetInstance().GetAwardDefinition(HotProjectDefined.taixuBuyActionTimesCost));
		if (info.def != null) {
			bool isLimit = false;
			int limit = AwardManager.GetAwardIsLimit(info.def,ref isLimit);
			if (isLimit) {
				// Remaining purchases are the limit minus times already used; a limit of 5 with 5
				// used leaves 0 and shows the cap tip.
				info.limit = limit - AwardManager.GetTimes(HotProjectDefined.taixuBuyActionTimesCost);
				if (info.limit <= 0) {
					UIManager.ShowFloatTips(LangDefined.GetText("购买次数已达上限"),1);
					return;
				}
			}
			UIManager.ShowModule("AwardExchangePanel",info);
		}
	}
	
	public override void Start()
	{
		
	}
}
}
