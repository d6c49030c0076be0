/*
 * Runs a board-game activity panel: the player spends an action item, the server returns a roll,
 * and a token walks along the board tiles. Awake finds the child views and loads two six-face dice
 * texture sets. Init reads the board state into _monoInfo and places the token, while OnEnable and
 * OnDisable attach and detach the click, item-count, tick and event handlers. A roll goes from
 * OnMoveClick through OnNormalClick to ReqJoinActivity, and the "ActivityMonoStartAction" event
 * then calls Refresh, which merges rewards and runs StartAction. StartAction snaps the token,
 * stops at a crossroads, or starts the StartFight walk, and each branch ends by resetting the
 * handler's isCan flag and possibly scheduling the next automatic roll.
 */
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Utils;
namespace Dalnoro.Module
{
	/// <summary>
	/// Hotfix activity panel; the base class drives Awake, Init, OnEnable, OnDisable and OnDestory,
	/// and supplies activityInfo and transform.
	/// </summary>
	public class ActivityBigMonopolyPanel : IGameHotFixActivityPanelInterface
	{
		/// <summary>
		/// Number of dice faces, although the texture loops in Awake use the literal 6 instead of
		/// this constant.
		/// </summary>
		public const int MaxChromon = 6;

		private ItemIconLoad _badgesIcon;

		private ItemIconLoad _normalIcon;

		private ItemIconLoad _highIcon;

		private global::UILabel _costLabel;

		private global::UILabel _bagesCount;

		private MonopolySelectGroup _selectGroup;

		private MonopolySpeicalGroup _speicalGroup;

		private Transform _badges;

		private List<ActivityBigMonopolyItem> _itemList;

		private Coroutine _fightCoroutine;

		private global::TweenPosition _smallPerson;

		private UIUnitResView _unitRes;

		private MonoGameDate _monoInfo;

		private Transform _bage;

		private global::UILabel _desLabel;

		private TabBar _tabBar;

		private global::UITexture _pointButton;

		private List<Transform> _list;

		private ToggleButton _stateButton;

		private ToggleButton _automaticButton;

		private GameObject _stopContainer;

		private global::UILabel _crosslabel;

		private GameObject _helpBtn;

		/// <summary>
		/// While true, the next RefreshInfo places the token directly instead of animating.
		/// OnDisable sets it back to true, and OnJoinActivityEvent clears it.
		/// </summary>
		private bool _isFrist;

		/// <summary>
		/// Dice faces for the high-roll tab, loaded from the texture keys 201 to 206; index i-1
		/// holds face i.
		/// </summary>
		private List<Texture2D> _hTexList;

		/// <summary>
		/// Dice faces for the normal tab, loaded from the texture keys 101 to 106 and indexed the
		/// same way as _hTexList.
		/// </summary>
		private List<Texture2D> _nTexList;

		private global::UILabel _timeLabel;

		private Transform _resToolBar;

		/// <summary>
		/// True when no automatic run is active. Only a user click in OnNormalClick sets it to
		/// false.
		/// </summary>
		private bool _isStop;

		/// <summary>
		/// Rewards gathered across the rolls of one run. ShowItemGet shows them once and then
		/// clears them.
		/// </summary>
		private List<ItemGetInfo> _itemGetList;

		/// <summary>
		/// Used only to pick random faces while the dice flicker in StartFight.
		/// </summary>
		private System.Random _random = new System.Random();

		public override void ActivityListInfoToReset()
		{
		}

		public override void Awake()
		{
			TextureMount textureMount = base.transform.GetComponent<TextureMount>();
			_hTexList = new List<Texture2D>();
			_nTexList = new List<Texture2D>();
			// StartFight reads face - 1 from this list, so face i must land at index i-1.
			for (int i = 1; i <= 6; i++)
			{
				_hTexList.Add(textureMount.GetTexture((200 + i).ToString()));
			}
			// Keeps index 0 present, because RefreshRes and RefreshSelect always read element 0.
			if (_hTexList.Count <= 0)
			{
				_hTexList.Add(null);
			}
			for (int j = 1; j <= 6; j++)
			{
				_nTexList.Add(textureMount.GetTexture((100 + j).ToString()));
			}
			if (_nTexList.Count <= 0)
			{
				_nTexList.Add(null);
			}
			_badges = base.transform.Find("Badges");
			_badgesIcon = TransformExtend.AddComponent<ItemIconLoad>(_badges.Find("Icon"));
			_bagesCount = _badges.transform.Find("Count").GetComponent<global::UILabel>();
			// The select group is created at runtime as a hotfix panel and must exist before its
			// textures and depth are set.
			HotfixItem hotfixItem = TransformExtend.AddComponent<HotfixItem>(base.transform.Find("SelectGroup"));
			hotfixItem.gameObject.SetActive(true);
			hotfixItem.InitWithHotfixName("MonopolySelectGroup");
			_selectGroup = hotfixItem.panel as MonopolySelectGroup;
			_selectGroup.SetTex(_hTexList);
			// Both overlay groups draw 3 above this panel; for example, a panel depth of 10 gives
			// them depth 13.
			int depth = base.transform.GetComponent<global::UIPanel>().depth + 3;
			_selectGroup.transform.GetComponent<global::UIPanel>().depth = depth;
			_selectGroup.transform.GetComponent<global::UIPanel>().addOrder = 6;
			hotfixItem = TransformExtend.AddComponent<HotfixItem>(base.transform.Find("SpeicalGroup"));
			hotfixItem.gameObject.SetActive(true);
			hotfixItem.InitWithHotfixName("MonopolySpeicalGroup");
			_speicalGroup = (hotfixItem.panel as MonopolySpeicalGroup);
			_speicalGroup.transform.GetComponent<global::UIPanel>().depth = depth;
			_speicalGroup.transform.GetComponent<global::UIPanel>().addOrder = 6;
			_bage = base.transform.Find("Grid1");
			_itemList = new List<ActivityBigMonopolyItem>();
			_list = new List<Transform>();
			// One tile per child of Grid1. _itemList and _list share their index with
			// _monoInfo.latticeList, which RefreshInfo checks for a matching count.
			for (int k = 0; k < _bage.childCount; k++)
			{
				HotfixItem tileHotfixItem = TransformExtend.AddComponent<HotfixItem>(_bage.GetChild(k));
				tileHotfixItem.hotfixName = "ActivityBigMonopolyItem";
				tileHotfixItem.InitAwake();
				(tileHotfixItem.panel as ActivityBigMonopolyItem).textureMount = textureMount;
				_itemList.Add(tileHotfixItem.panel as ActivityBigMonopolyItem);
				_list.Add(tileHotfixItem.transform);
			}
			// The token's position tween; the walk reuses it by moving its from and to points one
			// tile at a time.
			_smallPerson = base.transform.Find("SmallPer").GetComponent<global::TweenPosition>();
			_unitRes = TransformExtend.AddComponent<UIUnitResView>(_smallPerson.transform.Find("Unit"));
			_unitRes.isHideShow = true;
			_pointButton = base.transform.Find("PointButton").GetComponent<global::UITexture>();
			_costLabel = _pointButton.transform.Find("CostLabel").GetComponent<global::UILabel>();
			_desLabel = base.transform.Find("Des/DesLabel").GetComponent<global::UILabel>();
			_crosslabel = base.transform.Find("Buff").GetComponent<global::UILabel>();
			_stateButton = base.transform.Find("Lock").GetComponent<ToggleButton>();
			_helpBtn = base.transform.Find("HelpBtn").gameObject;
			_isFrist = true;
			_tabBar = TransformExtend.AddComponent<TabBar>(base.transform.Find("TabBar"));
			// Tab 0 is the normal roll and tab 1 is the high roll; OnMoveClick branches on this
			// index.
			_tabBar.Initialize("item", 0);
			GameObject normalTabTarget = _tabBar.GetTabTarget(0);
			_normalIcon = TransformExtend.AddComponent<ItemIconLoad>(normalTabTarget.transform.Find("Icon"));
			GameObject highTabTarget = _tabBar.GetTabTarget(1);
			_highIcon = TransformExtend.AddComponent<ItemIconLoad>(highTabTarget.transform.Find("Icon"));
			_timeLabel = base.transform.Find("TimeLabel").GetComponent<global::UILabel>();
			_resToolBar = base.transform.Find("ResourcesToolBar");
			_automaticButton = base.transform.Find("Automatic").GetComponent<ToggleButton>();
			_stopContainer = base.transform.Find("Panel/StopContainer").gameObject;
		}

		public override void Init(ActivityInfo info)
		{
			// The panel opens idle, with the stop overlay hidden and no automatic run active.
			_stopContainer.SetActive(false);
			_isStop = true;
			// Fills the time label at once; removing before adding keeps repeated Init calls from
			// registering the tick twice.
			SecondsInvoke();
			Tick.RemoveSecondsInvoke(SecondsInvoke);
			Tick.AddSecondsInvoke(SecondsInvoke);
			if (_stateButton != null)
			{
				// When selected, this toggle skips the dice flicker and the step-by-step walk in
				// StartFight.
				_stateButton.selected = HotfixPlayerPrefsUtil.GetActivityMonoJumpAni();
			}
			_automaticButton.selected = HotfixPlayerPrefsUtil.GetActivityMonoAutomatic();
			if (info != null && info.definition != null)
			{
				_monoInfo = HotfixActivityManager.activityMonopolyHandler.GetMonoInfo(info.id);
				_desLabel.text = info.definition.des;
				// Restores the last chosen tab from prefs, matching what OnSelectChanged saves.
				_tabBar.SelectIndex = (HotfixPlayerPrefsUtil.GetActivityMonoSelect() ? 1 : 0);
				_crosslabel.text = string.Empty;
				// Hands the tile transforms to _monoInfo; OnDisable passes null to release them.
				_monoInfo.InitLinkList(_list);
				RefreshRes();
				_unitRes.Init(6u, 100f);
				RefreshInfo();
				ResInit();
			}
		}

		private void RefreshInfo()
		{
			// With no board data nothing is laid out, but ToAutomatic still runs so any pending
			// rewards can be shown.
			if (_monoInfo == null || _monoInfo.latticeList == null)
			{
				ToAutomatic();
				return;
			}
			_selectGroup.Init(_monoInfo);
			_speicalGroup.Init(_monoInfo);
			_selectGroup.gameObject.SetActive(false);
			_speicalGroup.gameObject.SetActive(false);
			// Stops before indexing tiles when the data and the scene tile counts differ.
			if (_monoInfo.latticeList.Count != _bage.childCount)
			{
				Debug.LogError("配置表异常");
				return;
			}
			if (_isFrist)
			{
				_isFrist = false;
				// Converts the current tile's world position into panel-local space, so the token
				// sits on that tile without a tween.
				_smallPerson.from = base.transform.InverseTransformPoint(_list[_monoInfo.ActivityInfoStep].TransformPoint(Vector3.zero));
				((global::UITweener)_smallPerson).ResetToStart();
				_smallPerson.transform.localPosition = _smallPerson.from;
				_smallPerson.enabled = false;
				// A pending special choice shows the card instead of starting an automatic roll.
				if (_monoInfo.isSelect)
				{
					_speicalGroup.gameObject.SetActive(true);
					_speicalGroup.ShowSpeicalCard();
				}
				else
				{
					ToAutomatic();
				}
				RefreshList();
			}
			else if (!_isFrist)
			{
				// Later refreshes follow a server result, so the move is animated through
				// StartAction.
				StartAction();
			}
		}

		private void RefreshList()
		{
			RefreshUI();
			if (_monoInfo != null && _monoInfo.latticeList != null)
			{
				for (int i = 0; i < _itemList.Count; i++)
				{
					LatticeInfo latticeInfo = _monoInfo.latticeList[i];
					// Tile 0 keeps its own level; every other tile takes its level from
					// _monoInfo.dic, keyed by the tile index as uint.
					if (i != 0)
					{
						latticeInfo.LatticeLevel = _monoInfo.dic[(uint)i];
					}
					_itemList[i].Init(latticeInfo);
				}
			}
		}

		/// <summary>
		/// Called every second through Tick to refresh the remaining-time text.
		/// </summary>
		private void SecondsInvoke()
		{
			string result = string.Empty;
			ActivityManager.GetActivityTimeDes(out result, base.activityInfo, true);
			_timeLabel.text = result;
		}

		/// <summary>
		/// Loads the icons for the two action items and the badge item, and shows face 0 of the
		/// selected tab's dice on the roll button.
		/// </summary>
		public void RefreshRes()
		{
			if (_monoInfo != null)
			{
				_normalIcon.Init(_monoInfo.normalActionId);
				_highIcon.Init(_monoInfo.highActionId);
				_badgesIcon.Init(_monoInfo.badgesId);
				if (_tabBar.SelectIndex == 0)
				{
					_pointButton.mainTexture = _nTexList[0];
				}
				else
				{
					_pointButton.mainTexture = _hTexList[0];
				}
				RefreshUI();
			}
		}

		private void RefreshUI()
		{
			if (_monoInfo != null)
			{
				if (_tabBar.SelectIndex == 0)
				{
					// A roll always costs one item, so the label reads "1/owned"; owning 5 normal
					// items shows "1/5".
					_costLabel.text = $"{1}/{ItemManager.GetItemCount(_monoInfo.normalActionId)}";
				}
				else
				{
					_costLabel.text = $"{1}/{ItemManager.GetItemCount(_monoInfo.highActionId)}";
				}
				_bagesCount.text = ItemManager.GetItemCount(_monoInfo.badgesId).ToString();
			}
		}

		/// <summary>
		/// Cancels any pending automatic roll so it cannot fire after the panel is destroyed.
		/// </summary>
		public override void OnDestory()
		{
			Tick.RemoveTimeoutInvoke((System.Action)AutomaticTimeoutInvoke);
			_isStop = true;
		}

		private void OnHelpClick(GameObject go)
		{
			UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("ActivityMonoTip"));
		}

		public override void OnDisable()
		{
			_isStop = true;
			ItemManager.OnCountChange -= OnCountChange;
			UIEventListener.Get(_pointButton.gameObject).onClick -= OnMoveClick;
			UIEventListener.Get(_badgesIcon.gameObject).onClick -= OnBadgesClick;
			ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
			// Stops a walk that is in progress so it does not keep moving the token after the
			// panel hides.
			if (_fightCoroutine != null)
			{
				Tick.StopCoroutineInvoke(_fightCoroutine);
			}
			HotfixEventUtil.RemoveEventListener("ActivityMonoStartAction", Refresh);
			if (_monoInfo != null)
			{
				_monoInfo.SetLastStep();
			}
			if (_stateButton != null)
			{
				UIEventListener.Get(_stateButton.gameObject).onClick -= OnStateClick;
			}
			UIEventListener.Get(_helpBtn.gameObject).onClick -= OnHelpClick;
			_tabBar.OnSelectChanged -= OnSelectChanged;
			_tabBar.OnSelectChanging -= OnSelectChanging;
			Tick.RemoveSecondsInvoke(SecondsInvoke);
			// Resets the flag so the next Init places the token directly.
			_isFrist = true;
			if (_monoInfo != null)
			{
				_monoInfo.InitLinkList(null);
			}
			SoundManager.StopPanelAudio();
			UIEventListener.Get(_automaticButton.gameObject).onClick -= OnAutomaticClick;
			UIEventListener.Get(_stopContainer).onClick -= OnStopContainerClick;
			Tick.RemoveTimeoutInvoke((System.Action)AutomaticTimeoutInvoke);
		}

		private void OnBadgesClick(GameObject go)
		{
			string value;
			// Jumps to the panel id stored as a string under "panelGotoId"; nothing happens when
			// the key or its data is missing.
			if (base.activityInfo != null && base.activityInfo.definition != null && base.activityInfo.definition.passHotData != null && base.activityInfo.definition.passHotData.TryGetValue("panelGotoId", out value))
			{
				PanelGoToUtil.GoTo(value.ToUInt32());
			}
		}

		public override void OnEnable()
		{
			ItemManager.OnCountChange += OnCountChange;
			UIEventListener.Get(_pointButton.gameObject).onClick += OnMoveClick;
			UIEventListener.Get(_badgesIcon.gameObject).onClick += OnBadgesClick;
			ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
			HotfixEventUtil.AddEventListener("ActivityMonoStartAction", Refresh);
			// Allows rolling again each time the panel is shown.
			HotfixActivityManager.activityMonopolyHandler.isCan = true;
			if (_stateButton != null)
			{
				UIEventListener.Get(_stateButton.gameObject).onClick += OnStateClick;
			}
			UIEventListener.Get(_helpBtn.gameObject).onClick += OnHelpClick;
			_tabBar.OnSelectChanged += OnSelectChanged;
			_tabBar.OnSelectChanging += OnSelectChanging;
			UIEventListener.Get(_automaticButton.gameObject).onClick += OnAutomaticClick;
			UIEventListener.Get(_stopContainer).onClick += OnStopContainerClick;
		}

		/// <summary>
		/// The overlay appears during an automatic run, and clicking it ends the run. The next
		/// AutomaticTimeoutInvoke or ToAutomatic call then shows the gathered rewards.
		/// </summary>
		private void OnStopContainerClick(GameObject go)
		{
			_stopContainer.SetActive(false);
			_isStop = true;
		}

		private void AutomaticTimeoutInvoke()
		{
			// After a stop, the scheduled tick only shows the rewards.
			if (_isStop)
			{
				ShowItemGet();
			}
			else if (_tabBar.SelectIndex == 0)
			{
				if (ItemManager.GetItemCount(_monoInfo.normalActionId) >= 1)
				{
					OnNormalClick(false);
					return;
				}
				// Running out of normal items ends the run and shows what was gathered.
				_isStop = true;
				_stopContainer.SetActive(false);
				Tick.RemoveTimeoutInvoke((System.Action)AutomaticTimeoutInvoke);
				ShowItemGet();
			}
		}

		private void OnAutomaticClick(GameObject go)
		{
			_automaticButton.selected = !_automaticButton.selected;
			HotfixPlayerPrefsUtil.SetActivityMonoAutomatic(_automaticButton.selected);
		}

		/// <summary>
		/// Returning false blocks the tab switch while an action is still marked as running.
		/// </summary>
		private bool OnSelectChanging(int arg)
		{
			if (!HotfixActivityManager.activityMonopolyHandler.isCan)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("游戏正在进行中"));
				return false;
			}
			return true;
		}

		private void OnSelectChanged(int obj)
		{
			HotfixPlayerPrefsUtil.SetActivityMonoSelect(obj == 1);
			RefreshSelect();
		}

		private void RefreshSelect()
		{
			if (_tabBar.SelectIndex == 0)
			{
				_pointButton.mainTexture = _nTexList[0];
			}
			else
			{
				_pointButton.mainTexture = _hTexList[0];
			}
			RefreshUI();
		}

		private void OnStateClick(GameObject go)
		{
			_stateButton.selected = !_stateButton.selected;
			HotfixPlayerPrefsUtil.SetActivityMonoJumpAnim(_stateButton.selected);
		}

		/// <summary>
		/// A join response for this activity that carries a param marks the panel as past its first
		/// refresh, so the next RefreshInfo animates instead of snapping.
		/// </summary>
		private void OnJoinActivityEvent(uint activityId, uint step, string type, int? param)
		{
			if (base.activityInfo != null && base.activityInfo.id == activityId && param.HasValue)
			{
				_isFrist = false;
			}
		}

		/// <summary>
		/// Event callback after a roll result: it merges the list from PropertyManager.GetAllList
		/// into _itemGetList, then redraws the board.
		/// </summary>
		private void Refresh(object obj)
		{
			List<ItemGetInfo> allList = PropertyManager.GetAllList();
			AddGetItem(allList);
			RefreshInfo();
		}

		private void AddGetItem(List<ItemGetInfo> items)
		{
			// The first batch is kept as the same list object, so later merges change that list in
			// place. Duplicates within this first batch are not combined.
			if (_itemGetList == null)
			{
				_itemGetList = items;
				return;
			}
			if (items != null)
			{
				for (int i = 0; i < items.Count; i++)
				{
					ItemGetInfo info = items[i];
					// Entries match on type and id; an existing count of 2 plus an incoming 3
					// becomes 5. Unmatched entries are appended.
					ItemGetInfo itemGetInfo = _itemGetList.Find((ItemGetInfo p) => p.type == info.type && p.id == info.id);
					if (itemGetInfo != null)
					{
						itemGetInfo.count += info.count;
						continue;
					}
					_itemGetList.Add(info);
				}
			}
		}

		private void StartAction()
		{
			List<Transform> path;
			if (_monoInfo == null)
			{
				ToAutomatic();
			}
			else if (_monoInfo.ActivityInfoStep >= 0 && _monoInfo.ActivityInfoStep < _list.Count)
			{
				// Forking id 8 sends the token back to tile 0 with the special card shown, then
				// resumes the automatic flow.
				if (_monoInfo.lastForkingId == 8)
				{
					_speicalGroup.gameObject.SetActive(true);
					_speicalGroup.ShowSpeicalCard();
					_smallPerson.from = base.transform.InverseTransformPoint(_list[0].TransformPoint(Vector3.zero));
					((global::UITweener)_smallPerson).ResetToStart();
					_smallPerson.transform.localPosition = _smallPerson.from;
					_smallPerson.enabled = false;
					_unitRes.Play("idle", true);
					HotfixActivityManager.activityMonopolyHandler.isCan = true;
					SoundManager.StopPanelAudio();
					RefreshList();
					ToAutomatic();
				}
				else if (_monoInfo.ActivityInfoStep == 0)
				{
					_smallPerson.from = base.transform.InverseTransformPoint(_list[0].TransformPoint(Vector3.zero));
					((global::UITweener)_smallPerson).ResetToStart();
					_smallPerson.transform.localPosition = _smallPerson.from;
					_smallPerson.enabled = false;
					_unitRes.Play("idle", true);
					HotfixActivityManager.activityMonopolyHandler.isCan = true;
					SoundManager.StopPanelAudio();
					RefreshList();
					ToAutomatic();
				}
				else
				{
					_speicalGroup.gameObject.SetActive(false);
					if (_monoInfo.lastForkingId != 0)
					{
						CorssRoadsDefinition corssRoadDefById = CorssRoadsDefined.GetInstance().GetCorssRoadDefById(_monoInfo.lastForkingId);
						if (corssRoadDefById != null)
						{
							_crosslabel.text = corssRoadDefById.des;
						}
						SetSmallPer();
						// At a crossroads the move ends here without walking. The exceptions are
						// forking id 4 with a tono type other than 4, or a new forking id of 7,
						// which fall through to the walk. For example, forking 2 with new forking
						// 0 ends here.
						if ((_monoInfo.lastForkingId != 4 || _monoInfo.currentTonoType == 4) && _monoInfo.lastNewFrokingId != 7)
						{
							HotfixActivityManager.activityMonopolyHandler.isCan = true;
							EndAction();
							return;
						}
					}
					else
					{
						_crosslabel.text = string.Empty;
					}
					// Any earlier walk coroutine is stopped first, so only one coroutine moves the
					// token at a time.
					path = _monoInfo.GetPath();
					if (path == null || path.Count <= 0)
					{
						EndAction();
					}
					else
					{
						if (_fightCoroutine != null)
						{
							Tick.StopCoroutineInvoke(_fightCoroutine);
						}
						_fightCoroutine = Tick.StartCoroutineInvoke(StartFight(path));
					}
				}
			}
			else
			{
				// A step outside the tile range resets the idle state without moving the token.
				HotfixActivityManager.activityMonopolyHandler.isCan = true;
				SoundManager.StopPanelAudio();
				RefreshList();
				ToAutomatic();
			}
		}

		public void PlaySound(string name, bool isLoop)
		{
			// Plays at 0.3 volume; a missing clip stops the current panel audio instead.
			AudioClip uIBaseAudioClip = AssetManager.GetUIBaseAudioClip(name);
			if (uIBaseAudioClip != null)
			{
				SoundManager.PlayPanelAudio(uIBaseAudioClip, isLoop, 0.3f);
			}
			else
			{
				SoundManager.StopPanelAudio();
			}
		}

		private IEnumerator StartFight(List<Transform> list)
		{
			SoundManager.StopPanelAudio();
			if (_monoInfo == null)
			{
				EndAction();
				yield break;
			}
			// Join type 2 or the skip toggle skips the flicker. Otherwise, while the roll is
			// nonzero, the loop runs 11 times (frameCount from 10 down to 0) at 0.1 s each,
			// picking random normal faces.
			if (_monoInfo.joinType != 2 && !_stateButton.selected)
			{
				int frameCount = 10;
				float speed = 0.1f;
				PlaySound("Chromon", isLoop: false);
				while (frameCount >= 0 && _monoInfo.GetTouzi != 0)
				{
					frameCount--;
					_pointButton.mainTexture = _nTexList[_random.Next(0, _nTexList.Count)];
					yield return new WaitForSeconds(speed);
				}
			}
			if (_monoInfo.GetTouzi != 0)
			{
				// The face is the absolute roll, halved when the new forking id is 3; a roll of -6
				// becomes 6, then 3, which shows texture index 2. Face 0 or a face above the set
				// size leaves the texture unchanged.
				int face = _monoInfo.GetTouzi;
				if (_monoInfo.GetTouzi < 0)
				{
					face = -face;
				}
				if (_monoInfo.lastNewFrokingId == 3)
				{
					face /= 2;
				}
				if (_tabBar.SelectIndex == 0)
				{
					if (face <= _nTexList.Count && face != 0)
					{
						_pointButton.mainTexture = _nTexList[face - 1];
					}
				}
				else if (face <= _hTexList.Count && face != 0)
				{
					_pointButton.mainTexture = _hTexList[face - 1];
				}
			}
			if (list.Count > 0 && !_stateButton.selected)
			{
				PlaySound("Walk", true);
				_unitRes.Play("walk", true);
			}
			// Walks one tile per 0.6 s and removes each reached tile from the path list; the
			// token's facing flips whenever the target lies to the left or right.
			while (list.Count > 0 && !_stateButton.selected)
			{
				_smallPerson.from = _smallPerson.transform.localPosition;
				_smallPerson.to = ((IGameHotFixItemInterface)this).transform.InverseTransformPoint(list[0].TransformPoint(Vector3.zero));
				if (_smallPerson.from.x > _smallPerson.to.x)
				{
					_unitRes.SetDirection(state: true);
				}
				else if (_smallPerson.from.x < _smallPerson.to.x)
				{
					_unitRes.SetDirection(state: false);
				}
				((global::UITweener)_smallPerson).ResetToStart();
				((global::UITweener)_smallPerson).PlayForward();
				((global::UITweener)_smallPerson).duration = 0.6f;
				yield return new WaitForSeconds(0.6f);
				list.RemoveAt(0);
			}
			// In skip mode, a short pause comes before the final placement.
			if (_stateButton.selected)
			{
				yield return new WaitForSeconds(0.05f);
			}
			EndAction();
			// Forking id 4 with a tono type other than 4 sends another roll request right away and
			// cancels any pending automatic tick.
			if (_monoInfo.lastForkingId == 4 && _monoInfo.currentTonoType != 4)
			{
				PropertyManager.OpenGet();
				Tick.RemoveTimeoutInvoke((System.Action)AutomaticTimeoutInvoke);
				ActivityManager.ReqJoinActivity(base.activityInfo.definition.id, 0u, 1, null, isPop: false, null);
			}
		}

		/// <summary>
		/// Common end of every move: it frees input, places the token on the current step, redraws
		/// the tiles and may schedule the next automatic roll.
		/// </summary>
		private void EndAction()
		{
			HotfixActivityManager.activityMonopolyHandler.isCan = true;
			SoundManager.StopPanelAudio();
			if (_monoInfo.isSelect)
			{
				_speicalGroup.gameObject.SetActive(true);
				_speicalGroup.ShowSpeicalCard();
			}
			_smallPerson.from = base.transform.InverseTransformPoint(_list[_monoInfo.ActivityInfoStep].TransformPoint(Vector3.zero));
			((global::UITweener)_smallPerson).ResetToStart();
			_smallPerson.transform.localPosition = _smallPerson.from;
			_smallPerson.enabled = false;
			_unitRes.Play("idle", true);
			RefreshList();
			ToAutomatic();
		}

		private void ShowItemGet()
		{
			// Rewards are shown only when the run has stopped or automatic mode is off, and only
			// if any were gathered.
			if ((_isStop || !_automaticButton.selected) && _itemGetList != null && _itemGetList.Count > 0)
			{
				// Manual rolls and high rolls use the generic reward panel. Automatic normal runs
				// use the activity summary panel, passing the number of rolls in the run.
				if (!_automaticButton.selected || _tabBar.SelectIndex == 1)
				{
					UIManager.ShowModule("ItemGetPanel", string.Empty, _itemGetList, (byte)1);
				}
				else
				{
					UIManager.ShowModule("ActivityBigMonopolyGetPanel", HotfixActivityManager.activityMonopolyHandler.times, _itemGetList);
				}
				// Clearing the list keeps the same rewards from being shown twice.
				_itemGetList = null;
			}
		}

		private void ToAutomatic()
		{
			// Removing any pending tick first keeps at most one automatic roll scheduled.
			Tick.RemoveTimeoutInvoke((System.Action)AutomaticTimeoutInvoke);
			if (_automaticButton.selected && !_isStop && _monoInfo != null && !_monoInfo.isSelect && _tabBar.SelectIndex == 0 && _monoInfo != null)
			{
				if (ItemManager.GetItemCount(_monoInfo.normalActionId) >= 1)
				{
					if (_speicalGroup.gameObject.activeSelf)
					{
						// A visible special card gets a 2 s delay instead of 1 s before the next
						// roll.
						Tick.AddTimeoutInvoke((System.Action)AutomaticTimeoutInvoke, 2f);
					}
					else
					{
						Tick.AddTimeoutInvoke((System.Action)AutomaticTimeoutInvoke, 1f);
					}
				}
				else
				{
					// With no items left, the run stops before scheduling, so the ShowItemGet call
					// below shows the rewards.
					_isStop = true;
					_stopContainer.SetActive(false);
				}
			}
			ShowItemGet();
		}

		private void ShowSpeical()
		{
			// Under the special group's Lattice child, shows Direction and hides Des, then shows
			// the group.
			Transform transform = _speicalGroup.transform.Find("Lattice");
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.Find("Direction").gameObject.SetActive(true);
				transform.Find("Des").gameObject.SetActive(false);
			}
			_speicalGroup.gameObject.SetActive(true);
		}

		private void SetSmallPer()
		{
			if (_monoInfo != null && _monoInfo.info != null && _monoInfo.info.definition != null)
			{
				_speicalGroup.gameObject.SetActive(true);
				_speicalGroup.ShowSpeicalCard();
				// Hides the card again in the crossroads case where StartAction goes on to walk.
				if (_monoInfo.lastForkingId == 4 && _monoInfo.currentTonoType != 4)
				{
					_speicalGroup.gameObject.SetActive(false);
				}
			}
		}

		private void OnMoveClick(GameObject go)
		{
			if (_tabBar.SelectIndex == 0)
			{
				OnNormalClick();
			}
			else
			{
				OnHighClick();
			}
		}

		/// <summary>
		/// isClick is false for automatic rolls, which hides the failure tips. The checks run in
		/// order: activity still open, no pending choice, not busy, then at least one normal item.
		/// </summary>
		private void OnNormalClick(bool isClick = true)
		{
			if (base.activityInfo != null && _monoInfo != null)
			{
				if (ActivityManager.GetActivityOpenState(base.activityInfo) != ActivityOpenState.Activity)
				{
					if (isClick)
					{
						UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
					}
				}
				else if (_monoInfo.isSelect)
				{
					if (isClick)
					{
						UIManager.ShowFloatTips(LangDefined.GetText("请选择随机事件"));
					}
				}
				else if (!HotfixActivityManager.activityMonopolyHandler.isCan)
				{
					if (isClick)
					{
						UIManager.ShowFloatTips(LangDefined.GetText("游戏正在进行中"));
					}
				}
				else if (ItemManager.GetItemCount(_monoInfo.normalActionId) >= 1)
				{
					if (isClick)
					{
						// A user click starts a new run: it clears the gathered rewards and the
						// roll counter, and shows the stop overlay in automatic mode.
						_itemGetList = null;
						_isStop = false;
						HotfixActivityManager.activityMonopolyHandler.times = 0;
						if (_automaticButton.selected)
						{
							_stopContainer.SetActive(true);
						}
					}
					PropertyManager.OpenGet();
					// Counts the rolls in the current run; ShowItemGet passes this count to the
					// summary panel.
					HotfixActivityManager.activityMonopolyHandler.times++;
					ActivityManager.ReqJoinActivity(base.activityInfo.definition.id, 0u, 1, null, isPop: false, null);
				}
				else if (isClick)
				{
					UIManager.ShowFloatTips(LangDefined.GetText("道具消耗不足"));
				}
			}
		}

		/// <summary>
		/// A high roll does not send a request here; it opens the select group when at least one
		/// high item is owned.
		/// </summary>
		private void OnHighClick()
		{
			if (base.activityInfo != null && _monoInfo != null)
			{
				if (ItemManager.GetItemCount(_monoInfo.highActionId) >= 1)
				{
					_selectGroup.gameObject.SetActive(true);
				}
				else
				{
					UIManager.ShowFloatTips(LangDefined.GetText("道具消耗不足"));
				}
			}
		}

		/// <summary>
		/// Any item count change refreshes the cost and badge labels, whatever the item id.
		/// </summary>
		private void OnCountChange(uint id, long count)
		{
			RefreshUI();
		}

		private void ResInit()
		{
			if (!(_resToolBar != null))
			{
				return;
			}
			if (base.activityInfo != null && base.activityInfo.definition.titleItemId != null && base.activityInfo.definition.titleItemId.Length > 0)
			{
				_resToolBar.gameObject.SetActive(true);
				// The resource bar is shown only when the definition lists title items, and is
				// placed at a fixed local position.
				_resToolBar.transform.localPosition = new Vector3(500f, 316f);
				List<ResourcesBarItemInfo> infoList = ComponentUtil.CreateResourceBar(base.activityInfo.definition.titleItemId);
				ResourcesToolBarInfo resourcesToolBarInfo = new ResourcesToolBarInfo();
				resourcesToolBarInfo.parent = _resToolBar.gameObject;
				resourcesToolBarInfo.infoList = infoList;
				uint[] relationIds = base.activityInfo.definition.relationIds;
				if (relationIds != null)
				{
					int i = 0;
					// Pairs each bar entry with the relation id at the same index, up to the
					// shorter length; for example, 3 entries and 2 ids give add buttons to the
					// first two at most.
					for (int pairCount = Math.Min(infoList.Count, relationIds.Length); i < pairCount; i++)
					{
						ActivityInfo acinfo = ActivityManager.GetActivityInfo(relationIds[i]);
						if (acinfo != null && acinfo.definition.type == "shop" && acinfo.definition.childList != null && acinfo.definition.childList.Count > 0)
						{
							// acinfo is declared inside the loop, so each button's closure opens
							// its own shop activity.
							infoList[i].addButtonBack = delegate
							{
								UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, acinfo);
							};
						}
					}
				}
				// The widget key is prefixed with this object's name, which keeps it distinct per
				// panel instance.
				UIManager.ShowWidget("ResourcesToolBar", base.gameObject.name + "ResourcesToolBar", resourcesToolBarInfo, "c", 0f, 0f);
			}
			else
			{
				_resToolBar.gameObject.SetActive(value: false);
			}
		}

		public override void Start()
		{
		}

		public override void CompleteBg(GameObject go)
		{
		}

		public override void CompleteTitle(GameObject go)
		{
		}
	}
}
