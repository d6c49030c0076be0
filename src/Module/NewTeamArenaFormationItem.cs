/*
 * Draws one team member's row in the team arena lineup: formation heroes, pet, fight power, name,
 * head icon, remaining fights, and the formation and move buttons. Init picks the formation source
 * by who the member is. For the player it is the saved formation of fight way type 60, for a robot
 * a cached defence, and for another player a cached defence that is requested when absent. The
 * OnEnable subscriptions redraw the row when the player saves a formation or a matching defence
 * info arrives. Type and Index decide which buttons appear and whether the formation is hidden
 * behind locks.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Cache;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
	[HotfixItem(OwnerTypeList = new[] { typeof(NewTeamArenaFormationItem) })]
	public class NewTeamArenaFormationItem : IGameHotFixItemInterface

	{
		public NewTeamArenaHandler handler
		{
			get
			{
				return HotfixArenaManager.newTeamArenaHandler;
			}
		}

		private FriendInfoFormationGroup formationGroup;
		private TopArenaChampFormationPetItem pet;

		private UILabel fightPowerLabel;
		private PlayerHeadIcon playerHeadIcon;
		private UILabel nameLabel;

		private UIGrid moveGrid;
		private GameObject upBtn;
		private GameObject downBtn;

		private GameObject formationBtn;

		private GameObject leftTimes;
		private UILabel leftTimesLabel;

		// Lock overlays of every hero slot plus the pet slot, all switched together by SetUnShow.
		private List<GameObject> unShowList = new List<GameObject>();
		private int Type;
		private int Index;
		FriendTeamMemberInfo memberInfo;
		public override void Awake()
		{
			formationGroup = base.transform.Find("Formation/Heros").AddComponent<FriendInfoFormationGroup>();
			for (int i = 0; i < formationGroup.transform.childCount; i++)
			{
				unShowList.Add(formationGroup.transform.GetChild(i).Find("Lock").gameObject);
			}
			unShowList.Add(transform.Find("Formation/Pet/Lock").gameObject);
			pet = base.transform.Find("Formation/Pet/PetChampFormationItem").AddComponent<HotfixItem>().InitWithHotfixName(typeof(TopArenaChampFormationPetItem).Name).panel as TopArenaChampFormationPetItem;

			fightPowerLabel = base.transform.Find("Formation/FightPower").GetComponent<UILabel>();
			nameLabel = base.transform.Find("NicknameLabel").GetComponent<UILabel>();
			playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(base.transform.Find("PlayerHead"));
			moveGrid = base.transform.Find("MoveGrid").GetComponent<UIGrid>();
			upBtn = base.transform.Find("MoveGrid/UpBtn").gameObject;
			downBtn = base.transform.Find("MoveGrid/DownBtn").gameObject;

			formationBtn = base.transform.Find("FormationBtn").gameObject;

			leftTimes = base.transform.Find("LeftTimesLabel").gameObject;
			leftTimesLabel = base.transform.Find("LeftTimesLabel/Num").GetComponent<UILabel>();
		}

		public void Init(FriendTeamMemberInfo info, int index, int type)
		{
			// Stored first because RefreshForamtion, RefreshMyForamtion and RefreshBtn all branch
			// on Type and Index.
			this.Index = index;
			this.Type = type;
			this.memberInfo = info;

			if (memberInfo.userId == UserManager.roleId)
			{
				// Whether the team arena handler has a formation decides whether to draw; the
				// drawn data comes from the formation handler's type 60 setting.
				if (handler.GetFormation() != null)
				{
					RefreshMyForamtion(FightManager.formationHandler.GetFormation(60));
				}
				else
				{
					ClearForamtion();
				}
			}
			else if (ProjectSetting.IsRobot((int)memberInfo.userId))
			{
				ArenaDefenceInfo defendInfo;
				// Robot members are identified by their id cast to int, and their defence comes
				// only from the handler's cached templates, with no request when it is missing.
				if (handler.TryToGetDefendTemp((uint)memberInfo.userId, out defendInfo))
				{
					RefreshForamtion(defendInfo);
				}
				else
				{
					ClearForamtion();
				}
			}
			else
			{
				ArenaDefenceInfo defendInfo;
				// For real players the top arena handler's cache is checked; on a miss the row is
				// cleared and a request is sent. FormationHandler_OnDefenceInfoBack then draws any
				// later info whose user and fight way type match.
				if (HotfixArenaManager.topArenaHandler.HasFormatin(memberInfo.userId, 60, out defendInfo))
				{
					RefreshForamtion(defendInfo);
				}
				else
				{
					ClearForamtion();
					HotfixArenaManager.topArenaHandler.ReqFormation(memberInfo.userId, 60);
				}
			}
			RefreshInfo();
			RefreshBtn();
		}



		public override void OnEnable()
		{
			UIEventListener.Get(formationBtn).onClick += this.OnClickFormationBtn;
			UIEventListener.Get(upBtn).onClick += this.OnClickUpBtn;
			UIEventListener.Get(downBtn).onClick += this.OnClickDownBtn;
			FightManager.formationHandler.OnFormationSave += FormationHandler_OnFormationSave;
			FightManager.formationHandler.OnDefenceInfoBack += this.FormationHandler_OnDefenceInfoBack;


		}

		public override void OnDisable()
		{
			UIEventListener.Get(formationBtn).onClick -= this.OnClickFormationBtn;
			UIEventListener.Get(upBtn).onClick -= this.OnClickUpBtn;
			UIEventListener.Get(downBtn).onClick -= this.OnClickDownBtn;
			FightManager.formationHandler.OnFormationSave -= FormationHandler_OnFormationSave;
			FightManager.formationHandler.OnDefenceInfoBack -= this.FormationHandler_OnDefenceInfoBack;
		}
		public override void Start() { }

		public override void OnDestory() { }




		private void FormationHandler_OnDefenceInfoBack(ArenaDefenceInfo obj)
		{
			// Checking memberInfo guards against events that arrive before Init has set it.
			if (obj != null && memberInfo != null && obj.userId == memberInfo.userId && obj.fightWayType == 60)
			{
				RefreshForamtion(obj);
			}
		}

		private void FormationHandler_OnFormationSave(FightSettingInfo obj)
		{
			// Only the player's own row reacts to a saved formation, and only for fight way type
			// 60.
			if (memberInfo != null && memberInfo.userId == UserManager.roleId && obj != null && obj.fightWayType == 60)
			{
				RefreshMyForamtion(obj);
			}
		}


		private void ClearForamtion()
		{
			fightPowerLabel.text = string.Empty;
			formationGroup.Clear();
			pet.Init(null);
		}

		private void RefreshInfo()
		{
			// Members that FriendTeamManager doesn't find get no remaining-fight counter.
			if (FriendTeamManager.GetMember(memberInfo.userId) != null)
			{
				leftTimes.SetActive(true);
				// The player's own count comes from LeftFightTimes; for others, their fights are
				// subtracted from the maximum, e.g. max 3 with 1 fight shows 2/3.
				var leftCount = memberInfo.userId == UserManager.roleId ? handler.LeftFightTimes : handler.MaxFightTimes - handler.GetFightTimes(memberInfo.userId);
				leftTimesLabel.text = string.Format("{0}/{1}", leftCount, handler.MaxFightTimes);
			}
			else
			{
				leftTimes.SetActive(false);
			}

			nameLabel.text = memberInfo.Nickname;
			playerHeadIcon.Init(memberInfo.HeadImgId, memberInfo.HeadBorder);
		}

		private void RefreshForamtion(ArenaDefenceInfo info)
		{
			{
				// The Index 2 slot of a Type 3 row is hidden: power shows ???, the hero group is
				// cleared, the lock overlays show and the pet is cleared.
				if (Type == 3 && Index == 2)
				{
					fightPowerLabel.text = "???";
					formationGroup.Init((List<HeroInfo>)null, 86);
					SetUnShow(true);
					pet.Init(null);
					return;
				}
				else
				{
					fightPowerLabel.text = info.fightPower.ToString();
					formationGroup.Init(info.heros, 100, -1);
					SetUnShow(false);
					// This local shadows the pet field, which is why the item below is reached
					// through this.pet.
					PetNewInfo pet = null;
					// The pet is the first entry of a PetList list in emptyHotObject; a missing
					// key, another type or an empty list leaves it null.
					if (info.emptyHotObject != null && info.emptyHotObject.TryGetValue("PetList", out object value))
					{
						var pets = value as List<PetNewInfo>;
						if (pets != null && pets.Count > 0)
						{
							pet = pets[0];
						}
					}
					this.pet.Init(pet);
				}
			}
		}

		private void RefreshMyForamtion(FightSettingInfo info)
		{
			{
				if (Type == 3 && Index == 2)
				{
					fightPowerLabel.text = "???";
					formationGroup.Init((List<HeroInfo>)null, 86);
					SetUnShow(true);
					pet.Init(null);
					return;
				}
				else
				{
					SetUnShow(false);
					int power = 0;
					var heroList = new List<HeroInfo>();
					var petUid = 0u;
					if (info.petList != null && info.petList.Count > 0)
					{
						petUid = info.petList[0].uid;
					}
					// Heroes are rebuilt from local data by uid, and uids HeroManager can't find
					// are skipped and add no power; e.g. heroes of 1200 and 800 plus one unknown
					// uid show 2000.
					for (int i = 0; i < info.list.Count; i++)
					{
						var heroInfo = HeroManager.GetInfoByUid(info.list[i].uid);
						if (heroInfo != null)
						{
							heroInfo.cellIndex = info.list[i].cellIndex;
							heroList.Add(heroInfo);
							// fightPower is read while the hero's Pet entry holds this formation's
							// pet uid; the entry is then set back to "0" so the value doesn't stay
							// on the hero.
							heroInfo.passHotData["Pet"] = petUid.ToString();
							power += heroInfo.fightPower;
							heroInfo.passHotData["Pet"] = "0";
						}
					}
					fightPowerLabel.text = power.ToString();
					formationGroup.Init(heroList, 100, -1);
					PetNewInfo petInfo = null;
					if (info.petList != null && info.petList.Count > 0)
					{
						// The pet shown is looked up in PetNewManager by the first pet uid of the
						// saved formation.
						petInfo = PetNewManager.GetPetInfoByUid(info.petList[0].uid);
					}
					this.pet.Init(petInfo);
				}
			}
		}

		private void RefreshBtn()
		{
			// A Type 1 row shows the formation button only on the player's own row, and move
			// buttons only when the player leads the team. A Type 2 row always allows moves, and
			// any other type hides all three buttons.
			switch (Type)
			{
				case 1:
					{
						var isSelf = memberInfo.userId == UserManager.roleId;
						formationBtn.gameObject.SetActive(isSelf);
						if (FriendTeamManager.IsLeader(UserManager.roleId))
						{
							// Positions run 0 to 2, so Index 0 shows only the down button and
							// Index 2 only the up button.
							upBtn.gameObject.SetActive(Index > 0);
							downBtn.gameObject.SetActive(Index < 2);
						}
						else
						{
							upBtn.gameObject.SetActive(false);
							downBtn.gameObject.SetActive(false);
						}
						break;
					}
				case 2:
					formationBtn.gameObject.SetActive(false);
					upBtn.gameObject.SetActive(Index > 0);
					downBtn.gameObject.SetActive(Index < 2);
					break;
				default:
					formationBtn.gameObject.SetActive(false);
					upBtn.gameObject.SetActive(false);
					downBtn.gameObject.SetActive(false);
					break;
			}
		}

		private void OnClickFormationBtn(GameObject go)
		{
			// Opens the fight setting panel in save mode for fight way type 60; when a type 60
			// formation is saved, FormationHandler_OnFormationSave redraws this row.
			var param = new FightParam(60, null);
			param.isSaveMode = true;
			UIManager.ShowModule(HotfixUIModuleName.FightSettingPanel2, param);
		}

		private void OnClickUpBtn(GameObject go)
		{
			// The row's Index tells the event's listener which position to move.
			HotfixEventUtil.DispatchEvent("NewTeamArenaUpPos", Index);
		}

		private void OnClickDownBtn(GameObject go)
		{
			HotfixEventUtil.DispatchEvent("NewTeamArenaDownPos", Index);
		}

		private void SetUnShow(bool show)
		{
			// Passing true shows every lock overlay and false hides them all.
			for (int i = 0; i < unShowList.Count; i++)
			{
				unShowList[i].SetActive(show);
			}
		}
	}

}
