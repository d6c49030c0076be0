/*
 * Runs a board-game activity panel in which a figure walks along a ring of cells. Awake loads two
 * sets of dice-face textures, wraps the select group, the special group and every child of Grid1
 * in hotfix items, and caches UI references. Init fetches the activity's MonoGameDate, links the
 * cell transforms into it and fills the labels. A move is requested from a button click; the
 * "ActivityMonoStartAction" event then runs Refresh, RefreshInfo and StartAction, which rolls the
 * dice, walks the figure in a coroutine and ends in EndAction. The handler's isCan flag is checked
 * before a move is requested, and every path that finishes a move sets it back to true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Utils;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.App;
using Dalnoro.App.Item;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.Guide;
using Dalnoro.App.Loader;
using Dalnoro.App.Shop;
using Dalnoro.App.Login;
using Dalnoro.App.Chat;
using Dalnoro.App.Sound;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{
	/// <summary>
	/// Lifecycle hooks of the hotfix panel interface; event and click subscriptions made in
	/// OnEnable are undone one for one in OnDisable.
	/// </summary>
	public class ActivityBigMonopolyPanel2 : IGameHotFixActivityPanelInterface
	{
		/// <summary>
		/// Number of dice faces per texture set; Awake builds the keys "101" to "106" and "201" to
		/// "206" from it.
		/// </summary>
		public const int MaxChromon = 6;

		private ItemIconLoad _badgesIcon;
		private UILabel _bagesCount;

		private MonopolySelectGroup _selectGroup;
		private MonopolySpeicalGroup _speicalGroup;

		private Transform _badges;
		private List<ActivityBigMonopolyItem> _itemList;
		private Coroutine _fightCoroutine;
		private TweenPosition _smallPerson;
		private UIUnitResView _unitRes;
		private MonoGameDate _monoInfo;
		private Transform _bage;
		private UITexture _tweenTex;
		private GameObject _tweenPanel;
		private UILabel _desLabel;
		private GameObject _pointButton;
		private UILabel _costLabel;
		private GameObject _flyButton;
		private UILabel _flyCostLabel;
		private List<Texture2D> _hTexList;
		private List<Texture2D> _nTexList;
		private List<Transform> _list;
		private ToggleButton _stateButton;
		private UILabel _crosslabel;
		private GameObject _helpBtn;
		/// <summary>
		/// While true, the next RefreshInfo snaps the figure into place instead of animating;
		/// OnDisable sets it back to true and OnJoinActivityEvent clears it.
		/// </summary>
		private bool _isFrist;
		private UILabel _timeLabel;
		private Transform _resToolBar;
		/// <summary>
		/// Used only to pick a random face during the roll animation.
		/// </summary>
		private System.Random _random = new System.Random();
		public override void ActivityListInfoToReset()
		{
		}
		public override void Awake()
		{
			TextureMount mount = transform.GetComponent<TextureMount>();
			_hTexList = new List<Texture2D>();
			_nTexList = new List<Texture2D>();
			// Example: i = 1 gives key "201"; this set goes to the select group as its face
			// images.
			for (int i = 1; i <= MaxChromon; i++)
			{
				_hTexList.Add(mount.GetTexture((200 + i).ToString()));
			}
			if (_hTexList.Count <= 0)
			{
				_hTexList.Add(null);
			}

			// The "101" set is used by the roll animation and for the final face shown in
			// StartFight.
			for (int i = 1; i <= MaxChromon; i++)
			{
				_nTexList.Add(mount.GetTexture((100 + i).ToString()));
			}
			if (_nTexList.Count <= 0)
			{
				_nTexList.Add(null);
			}

			_badges = this.transform.Find("Badges");
			_badgesIcon = _badges.Find("Icon").AddComponent<ItemIconLoad>();
			_bagesCount = _badges.transform.Find("Count").GetComponent<UILabel>();
            
			// The child is wrapped in a HotfixItem and initialised by class name; its panel is
			// then cast to the hotfix type.
			var hItem = this.transform.Find("SelectGroup").AddComponent<HotfixItem>();
			hItem.gameObject.SetActive(true);
			hItem.InitWithHotfixName(typeof (MonopolySelectGroup).Name);
			_selectGroup = hItem.panel as MonopolySelectGroup;
			_selectGroup.SetTex(_hTexList);
			// The select group, the special group and the tween panel all get this panel's depth
			// plus 3 and addOrder 6, so they draw above the board.
			var depth = this.GetComponent<UIPanel>().depth + 3;
            _selectGroup.transform.GetComponent<UIPanel>().depth = depth;
            _selectGroup.transform.GetComponent<UIPanel>().addOrder = 6;
			hItem = this.transform.Find("SpeicalGroup").AddComponent<HotfixItem>();
			hItem.gameObject.SetActive(true);
			hItem.InitWithHotfixName(typeof(MonopolySpeicalGroup).Name);
			_speicalGroup = hItem.panel as MonopolySpeicalGroup;
			_speicalGroup.transform.GetComponent<UIPanel>().depth = depth;
			_speicalGroup.transform.GetComponent<UIPanel>().addOrder = 6;
			_bage = this.transform.Find("Grid1");
			_itemList = new List<ActivityBigMonopolyItem>();
			_list = new List<Transform>();
			// Child order under Grid1 sets the cell index, which must line up with latticeList;
			// _list keeps the same transforms for placing the figure.
			for (int i = 0; i < _bage.childCount; i++)
			{
                var hotfixItem = _bage.GetChild(i).AddComponent<HotfixItem>();
                hotfixItem.hotfixName = "ActivityBigMonopolyItem";
                hotfixItem.InitAwake();
				(hotfixItem.panel as ActivityBigMonopolyItem).textureMount = mount;
				_itemList.Add(hotfixItem.panel as ActivityBigMonopolyItem);
				_list.Add(hotfixItem.transform);
			}
			_smallPerson = this.transform.Find("SmallPer").GetComponent<TweenPosition>();
			_unitRes = _smallPerson.transform.Find("Unit").AddComponent<UIUnitResView>();
			_unitRes.isHideShow = true;
			_pointButton = this.transform.Find("PointButton").gameObject;
			_costLabel = _pointButton.transform.Find("CostLabel").GetComponent<UILabel>();
			_flyButton = this.transform.Find("FlyButton").gameObject;
			_flyCostLabel = _flyButton.transform.Find("CostLabel").GetComponent<UILabel>();
			_tweenPanel = this.transform.Find("TweenPanel").gameObject;
			_tweenPanel.transform.GetComponent<UIPanel>().depth = depth;
			_tweenPanel.transform.GetComponent<UIPanel>().addOrder = 6;
			_tweenTex = _tweenPanel.transform.Find("TweenTex").GetComponent<UITexture>();
			_desLabel = this.transform.Find("Des/DesLabel").GetComponent<UILabel>();
			_crosslabel = this.transform.Find("Buff").GetComponent<UILabel>();
			_stateButton = this.transform.Find("Lock").GetComponent<ToggleButton>();
			_helpBtn = this.transform.Find("HelpBtn").gameObject;
			_isFrist = true;
			_timeLabel = this.transform.Find("TimeLabel").GetComponent<UILabel>();
			_resToolBar = this.transform.Find("ResourcesToolBar");
		}

		public override void Init(ActivityInfo info)
		{
			// Called once so the time label is filled at once; removing before adding stops
			// repeated Init calls from registering the per-second callback twice.
			SecondsInvoke();
			Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
			Qingame.Utils.Tick.AddSecondsInvoke(SecondsInvoke);

			if (_stateButton != null)
			{
				// Restores the skip-animation toggle; while it is selected, StartFight skips the
				// roll and the walk.
				_stateButton.selected = HotfixPlayerPrefsUtil.GetActivityMonoJumpAni();
			}

			if (info != null && info.definition != null)
			{
				_monoInfo = HotfixActivityManager.activityMonopolyHandler.GetMonoInfo(info.id);
				_desLabel.text = info.definition.des;
				_crosslabel.text = string.Empty;
				// Gives the data the cell transforms so GetPath can return the cells to walk
				// through; OnDisable unlinks them with null.
				_monoInfo.InitLinkList(_list);
				RefreshRes();
				_unitRes.Init(6, 100f);

				RefreshInfo();
                ResInit();
            }
		}

		/// <summary>
		/// Hides the overlays and rebinds both groups, then either places the figure directly
		/// (first refresh) or animates the latest move through StartAction.
		/// </summary>
		private void RefreshInfo()
		{
			if (_monoInfo != null &&
			    _monoInfo.latticeList != null)
			{
				_tweenPanel.SetActive(false);
				_selectGroup.Init(_monoInfo);
				_speicalGroup.Init(_monoInfo);
				_selectGroup.gameObject.SetActive(false);
				_speicalGroup.gameObject.SetActive(false);
				// RefreshList indexes latticeList by cell index, so a count mismatch with Grid1
				// logs an error and stops before any placement or animation.
				if (_monoInfo.latticeList.Count != _bage.childCount)
				{
					UnityEngine.Debug.LogError("配置表异常");
					return;
				}

				if (_isFrist)
				{
					_isFrist = false;
					// TweenPosition works in local space, so the cell's world origin is turned
					// into this panel's local coordinates; ResetToStart, the direct position and
					// disabling pin the figure with no tween.
					_smallPerson.from = transform.InverseTransformPoint(_list[_monoInfo.ActivityInfoStep].TransformPoint(Vector3.zero));
                    _smallPerson.ResetToStart();
                    _smallPerson.transform.localPosition = _smallPerson.from;
					_smallPerson.enabled = false;
					if (_monoInfo.isSelect)
					{
						_speicalGroup.gameObject.SetActive(true);
						_speicalGroup.ShowSpeicalCard();
					}
					RefreshList();
				}
				else
				{
					if (_isFrist == false)
					{
						StartAction();

					}
				}


			}
		}

		/// <summary>
		/// Updates the labels, then passes each cell its lattice entry; cells from index 1 take
		/// their level from dic keyed by the index as uint (for example i = 3 reads dic[3u]), while
		/// cell 0 keeps its own. Every caller passes through the count check in RefreshInfo first.
		/// </summary>
		private void RefreshList()
		{
			RefreshUI();
			if (_monoInfo != null &&
			    _monoInfo.latticeList != null)
			{
				for (int i = 0; i < _itemList.Count; i++)
				{
					var info = _monoInfo.latticeList[i];
					if (i != 0)
					{
						info.LatticeLevel = _monoInfo.dic[(uint) i];
					}

					_itemList[i].Init(info);
				}
			}
		}

		/// <summary>
		/// Runs each second once Init has registered it, rewriting the remaining-time text.
		/// </summary>
		private void SecondsInvoke()
		{
			string timeDes = string.Empty;
			ActivityManager.GetActivityTimeDes(out timeDes, this.activityInfo, true);
			_timeLabel.text = timeDes;
		}

		public void RefreshRes()
		{
			if (_monoInfo != null)
			{

				_badgesIcon.Init(_monoInfo.badgesId);
				RefreshUI();
			}
		}

		/// <summary>
		/// Every move costs one item, so the labels read "1/owned"; for example, owning 5 normal
		/// action items shows "1/5".
		/// </summary>
		private void RefreshUI()
		{
			if (_monoInfo != null)
			{

				_costLabel.text = string.Format("{0}/{1}",1, ItemManager.GetItemCount(_monoInfo.normalActionId));
				_flyCostLabel.text = string.Format("{0}/{1}", 1, ItemManager.GetItemCount(_monoInfo.highActionId));
				_bagesCount.text = ItemManager.GetItemCount(_monoInfo.badgesId).ToString();
			}
		}

		public override void OnDestory()
		{
		}
		private void OnHelpClick(GameObject go)
		{
			UIManager.ShowModule("DesPanel" , TextDefined.GetInstance().GetDefinition("ActivityMonoTip"));
		}



		/// <summary>
		/// Undoes OnEnable, stops any running walk, lets the data record its last step, and resets
		/// _isFrist so the next enable snaps the figure instead of replaying a move.
		/// </summary>
		public override void OnDisable()
		{
			ItemManager.OnCountChange -= OnCountChange;
			UIEventListener.Get(_pointButton.gameObject).onClick -= OnNormalClick;
			UIEventListener.Get(_flyButton.gameObject).onClick -= OnHighClick;
			UIEventListener.Get(_badgesIcon.gameObject).onClick -= OnBadgesClick;
			ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
			if (_fightCoroutine != null)
			{
				Qingame.Utils.Tick.StopCoroutineInvoke(_fightCoroutine);
			}
			HotfixEventUtil.RemoveEventListener("ActivityMonoStartAction" , Refresh);
			if (_monoInfo != null)
			{
				_monoInfo.SetLastStep();
			}

			if (_stateButton != null)
			{
				UIEventListener.Get(_stateButton.gameObject).onClick -= OnStateClick;
			}
			UIEventListener.Get(_helpBtn.gameObject).onClick -= OnHelpClick;
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
			_isFrist = true;
			if (_monoInfo != null)
			{
				_monoInfo.InitLinkList(null);
			}
			SoundManager.StopPanelAudio();

		}
		/// <summary>
		/// Goes to a panel only when the activity's passHotData holds "panelGotoId"; the value is
		/// converted to uint before navigating.
		/// </summary>
		private void OnBadgesClick(GameObject go)
		{
			string panelGotoId;
			if (this.activityInfo != null && this.activityInfo.definition != null && this.activityInfo.definition.passHotData != null && this.activityInfo.definition.passHotData.TryGetValue("panelGotoId", out panelGotoId))
			{
				App.Utils.PanelGoToUtil.GoTo(panelGotoId.ToUInt32());
			}
		}

		public override void OnEnable()
		{
			ItemManager.OnCountChange += OnCountChange;
			UIEventListener.Get(_pointButton.gameObject).onClick += OnNormalClick;
			UIEventListener.Get(_flyButton.gameObject).onClick += OnHighClick;
			UIEventListener.Get(_badgesIcon.gameObject).onClick += OnBadgesClick;
			ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
			HotfixEventUtil.AddEventListener("ActivityMonoStartAction" , Refresh);
			// Sets the move lock back to true, so a move cut short by an earlier disable does not
			// block new ones.
			HotfixActivityManager.activityMonopolyHandler.isCan = true;
			if (_stateButton != null)
			{
				UIEventListener.Get(_stateButton.gameObject).onClick += OnStateClick;

			}
			UIEventListener.Get(_helpBtn.gameObject).onClick += OnHelpClick;
        }

		/// <summary>
		/// Returns false, and shows a tip, while a move is in progress.
		/// </summary>
		private bool OnSelectChanging(int arg)
		{
			if (HotfixActivityManager.activityMonopolyHandler.isCan == false)
			{


				UIManager.ShowFloatTips(LangDefined.GetText("游戏正在进行中"));
				return false;
			}
			return true;
		}

		private void OnSelectChanged(int obj)
		{
			// A value of 1 is saved as true and any other value as false.
			HotfixPlayerPrefsUtil.SetActivityMonoSelect(obj == 1 ? true : false);
			RefreshSelect();

		}

		private void RefreshSelect()
		{
			RefreshUI();
		}

		private void OnStateClick(GameObject go)
		{
			_stateButton.selected = !_stateButton.selected;
			HotfixPlayerPrefsUtil.SetActivityMonoJumpAnim(_stateButton.selected);
		}

		/// <summary>
		/// A join reply for this activity with a parameter clears _isFrist, so the following
		/// Refresh animates the move rather than snapping to it.
		/// </summary>
		private void OnJoinActivityEvent(uint activityId, uint step, string type, int? param)
		{
			if (this.activityInfo != null && this.activityInfo.id == activityId && param != null)
			{
				_isFrist = false;
			}
		}

		/// <summary>
		///刷新界面
		/// </summary>
		private void Refresh(object obj)
		{
			RefreshInfo();

		}

		/// <summary>
		/// Cases are tried in order: step outside the cell list, fork 8, step 0, then crossroad
		/// handling and finally the walk. Each early case sets isCan back to true and refreshes the
		/// cells.
		/// </summary>
		private void StartAction()
		{
			if (_monoInfo == null)
			{
				return;
			}

			if (_monoInfo.ActivityInfoStep < 0 || _monoInfo.ActivityInfoStep >= _list.Count)
			{
				HotfixActivityManager.activityMonopolyHandler.isCan = true;
				SoundManager.StopPanelAudio();
				RefreshList();
				return;
			}

			// Fork 8 shows the special card and places the figure on cell 0.
			if (_monoInfo.lastForkingId == 8)
			{
				_speicalGroup.gameObject.SetActive(true);
				_speicalGroup.ShowSpeicalCard();
                _smallPerson.from = transform.InverseTransformPoint(_list[0].TransformPoint(Vector3.zero));
                _smallPerson.ResetToStart();
                _smallPerson.transform.localPosition = _smallPerson.from;
                _smallPerson.enabled = false;
				_unitRes.Play("idle", true);
				HotfixActivityManager.activityMonopolyHandler.isCan = true;
				SoundManager.StopPanelAudio();
				RefreshList();
				return;
			}


			if (_monoInfo.ActivityInfoStep == 0)
			{
				_smallPerson.from = transform.InverseTransformPoint(_list[0].TransformPoint(Vector3.zero));
                _smallPerson.ResetToStart();
                _smallPerson.transform.localPosition = _smallPerson.from;
                _smallPerson.enabled = false;
				_unitRes.Play("idle", true);
				HotfixActivityManager.activityMonopolyHandler.isCan = true;
				SoundManager.StopPanelAudio();
				RefreshList();
				return;
			}

			_speicalGroup.gameObject.SetActive(false);
			if (_monoInfo.lastForkingId != 0)
			{
				var def = CorssRoadsDefined.GetInstance().GetCorssRoadDefById(_monoInfo.lastForkingId);
				if (def != null)
				{
					_crosslabel.text = def.des;
				}

				SetSmallPer();

				// Worked cases: fork 5 with new fork 0 ends at once; fork 5 with new fork 7 walks;
				// fork 4 with tono type 2 walks, and StartFight then sends another request.
				if ((_monoInfo.lastForkingId != 4 ||
					_monoInfo.currentTonoType == 4) && _monoInfo.lastNewFrokingId != 7)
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


			List<Transform> list = _monoInfo.GetPath();
			if (list == null ||
			    list.Count <= 0)
			{
				EndAction();
				return;
			}

			// Stops an earlier walk so two coroutines never move the figure at the same time.
			if (_fightCoroutine != null)
			{
				Qingame.Utils.Tick.StopCoroutineInvoke(_fightCoroutine);
			}
            _fightCoroutine = Qingame.Utils.Tick.StartCoroutineInvoke(StartFight(list));
		}

		/// <summary>
		/// Plays at volume 0.3; when the clip cannot be found, panel audio is stopped instead.
		/// </summary>
		public void PlaySound(string name, bool isLoop)
		{
			AudioClip clip = AssetManager.GetUIBaseAudioClip(name);
			if (clip != null)
			{
				SoundManager.PlayPanelAudio(clip, isLoop, 0.3f);
			}
			else
			{
				SoundManager.StopPanelAudio();
			}

		}

		/// <summary>
		/// Skips the dice when joinType is 2. It then walks the path and calls EndAction, and may
		/// send a follow-up request.
		/// </summary>
		private IEnumerator StartFight(List<Transform> list)
		{
			SoundManager.StopPanelAudio();
			if (_monoInfo == null)
			{
				EndAction();
				yield break;
			}

			if (_monoInfo.joinType != 2)
			{
				_tweenPanel.SetActive(true);
				//投骰子界面
				if (_stateButton.selected == false)
				{
					// i runs from 10 down to 0, so there are at most 11 random frames 0.1 s apart;
					// the roll ends early if GetTouzi turns 0.
					int i = 10;
					float speed = 0.1f;
					PlaySound("Chromon", false);
					while (i >= 0 && _monoInfo.GetTouzi != 0)
					{
						i--;
						_tweenTex.mainTexture = _nTexList[_random.Next(0, _nTexList.Count)];
                        yield return new WaitForSeconds(speed);
					}
				}

				if (_monoInfo.GetTouzi != 0)
				{
					// The face shown is the absolute roll, halved with integer division when the
					// new fork is 3. Example: -5 becomes 5, then 2, which shows _nTexList[1]; a
					// result of 0 or one above the face count keeps the last random frame.
					int result = _monoInfo.GetTouzi;
					if (_monoInfo.GetTouzi < 0)
					{
						result = -result;
					}

					if (_monoInfo.lastNewFrokingId == 3)
					{
						result = result / 2;
					}

					if (result <= _nTexList.Count &&
						result != 0)
					{
						_tweenTex.mainTexture = _nTexList[result - 1];
					}

				}

                yield return new WaitForSeconds(0.5f);

			}

			_tweenPanel.SetActive(false);
			if (list.Count > 0 && _stateButton.selected == false)
			{
				PlaySound("Walk", true);
				_unitRes.Play("walk", true);
			}

			// Each pass tweens from the current position to the next cell for 0.6 s and then
			// removes that cell, so the list from GetPath is used up; turning on the skip toggle
			// stops the walk after the current step.
			while (list.Count > 0 && _stateButton.selected == false)
			{
				_smallPerson.from = _smallPerson.transform.localPosition;
				_smallPerson.to = this.transform.InverseTransformPoint(list[0].TransformPoint(Vector3.zero));
				// The facing changes only when x changes, so a vertical step keeps the previous
				// direction.
				if (_smallPerson.from.x > _smallPerson.to.x)
				{
					_unitRes.SetDirection(true);
				}
				else if (_smallPerson.from.x < _smallPerson.to.x)
				{
					_unitRes.SetDirection(false);
				}
				_smallPerson.ResetToStart();
				_smallPerson.PlayForward();
				_smallPerson.duration = 0.6f;
				yield return new WaitForSeconds(0.6f);
				list.RemoveAt(0);
			}

			if (_stateButton.selected)
			{
				yield return new WaitForSeconds(0.05f);
			}


			// EndAction has already set isCan back to true, so the request below can go out at
			// once.
			EndAction();

			// The same fork and tono condition that made StartAction walk sends a further normal
			// move request once the walk ends.
			if (_monoInfo.lastForkingId == 4 &&
			    _monoInfo.currentTonoType != 4)
			{
				
				PropertyManager.OpenGet();
				ActivityManager.ReqJoinActivity(this.activityInfo.definition.id , 0 , 1);
			}


		}

		/// <summary>
		/// Snaps the figure to the cell at ActivityInfoStep; StartAction's range check runs before
		/// every path that reaches this.
		/// </summary>
		private void EndAction()
		{
			_tweenPanel.SetActive(false);
			HotfixActivityManager.activityMonopolyHandler.isCan = true;
			SoundManager.StopPanelAudio();
			if (_monoInfo.isSelect)
			{
				_speicalGroup.gameObject.SetActive(true);
				_speicalGroup.ShowSpeicalCard();
			}
			PropertyManager.ShowItemList();
			_smallPerson.from = transform.InverseTransformPoint(_list[_monoInfo.ActivityInfoStep].TransformPoint(Vector3.zero));
            _smallPerson.ResetToStart();
            _smallPerson.transform.localPosition = _smallPerson.from;
            _smallPerson.enabled = false;
			_unitRes.Play("idle", true);
			RefreshList();
		}
		/// <summary>
		/// Shows the special group after toggling the Direction and Des children under its Lattice.
		/// </summary>
		private void ShowSpeical()
		{
			Transform lat = _speicalGroup.transform.Find("Lattice");
			for (int i = 0; i < lat.childCount; i++)
			{
                lat.Find("Direction").gameObject.SetActive(true);
                lat.Find("Des").gameObject.SetActive(false);
			}
			_speicalGroup.gameObject.SetActive(true);
		}


		/// <summary>
		/// Shows the special card, except in the fork 4 case where tono type is not 4; StartFight
		/// then sends a new request for that case.
		/// </summary>
		private void SetSmallPer()
		{
			if (_monoInfo == null ||
				_monoInfo.info == null ||
				_monoInfo.info.definition == null)
			{
				return;
			}
			_speicalGroup.gameObject.SetActive(true);
			_speicalGroup.ShowSpeicalCard();

			if (_monoInfo.lastForkingId == 4 &&
				_monoInfo.currentTonoType != 4)
			{
				_speicalGroup.gameObject.SetActive(false);
			}
		}



		/// <summary>
		/// Checks, in order, that the activity is running, that no random event is waiting for a
		/// choice, that no move is in progress, and that at least one normal action item is owned,
		/// before sending a join request of type 1.
		/// </summary>
		private void OnNormalClick(GameObject go)
		{
			if (this.activityInfo == null ||
				_monoInfo == null)
			{
				return;
			}
			if (ActivityManager.GetActivityOpenState(this.activityInfo) != ActivityOpenState.Activity)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
				return;
			}
			if (_monoInfo.isSelect)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("请选择随机事件"));
				return;
			}

			if (HotfixActivityManager.activityMonopolyHandler.isCan == false)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("游戏正在进行中"));
				return;
			}

			if (ItemManager.GetItemCount(_monoInfo.normalActionId) >= 1)
			{
				PropertyManager.OpenGet();
				ActivityManager.ReqJoinActivity(this.activityInfo.definition.id , 0 , 1);
			}
			else
			{
				UIManager.ShowFloatTips(LangDefined.GetText("道具消耗不足"));
			}
		}
		/// <summary>
		/// Only opens the select group; the type 2 request itself is sent from a face click there.
		/// </summary>
		private void OnHighClick(GameObject go)
		{
			if (this.activityInfo == null ||
				_monoInfo == null)
			{
				return;
			}
			if (ItemManager.GetItemCount(_monoInfo.highActionId) >= 1)
			{
				_selectGroup.gameObject.SetActive(true);
			}

			else
			{
				UIManager.ShowFloatTips(LangDefined.GetText("道具消耗不足"));
			}
		}

		/// <summary>
		/// Any item change refreshes the labels, whatever the id.
		/// </summary>
		private void OnCountChange(uint id, long count)
		{
			RefreshUI();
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

		/// <summary>
		/// Shows the resource toolbar only when the definition has title items. Bars and
		/// relationIds are paired by index up to the shorter length; for example, 3 bars and 2 ids
		/// cover indices 0 and 1.
		/// </summary>
		private void ResInit()
		{
			if (_resToolBar != null)
			{
				if (this.activityInfo != null && this.activityInfo.definition.titleItemId != null && this.activityInfo.definition.titleItemId.Length != 0)
				{
					_resToolBar.gameObject.SetActive(true);
					_resToolBar.transform.localPosition = new Vector3(500, 316, 0);
					List<ResourcesBarItemInfo> resourceBars = ComponentUtil.CreateResourceBar(this.activityInfo.definition.titleItemId);
					ResourcesToolBarInfo resourcesBarInfo = new ResourcesToolBarInfo();
					resourcesBarInfo.parent = _resToolBar.gameObject;
					resourcesBarInfo.infoList = resourceBars;
					uint[] relationIds = this.activityInfo.definition.relationIds;
					if (relationIds != null)
					{
						for (int index = 0, iMax = Math.Min(resourceBars.Count, relationIds.Length); index < iMax; index++)
						{
							var acinfo = ActivityManager.GetActivityInfo(relationIds[index]);
							if (acinfo != null && acinfo.definition.type == "shop")
							{
								if (acinfo.definition.childList != null && acinfo.definition.childList.Count > 0)
								{
									// acinfo is declared inside the loop, so each bar's callback
									// opens the exchange panel for its own shop activity.
									resourceBars[index].addButtonBack = id =>
									{
										UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, acinfo);
									};
								}

							}
						}
					}
					UIManager.ShowWidget("ResourcesToolBar", gameObject.name + "ResourcesToolBar", resourcesBarInfo, "c", 0, 0);
				}
				else
				{
					_resToolBar.gameObject.SetActive(false);
				}
			}

		}
	}
}
