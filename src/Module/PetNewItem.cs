/*
 * Shows one pet as a cell in a hotfix loop list. Init pulls a PetNewInfo from the "petInfo" entry
 * of the cell data's extended dictionary and calls Refresh, which builds the icon once, then sets
 * the level, the quality sprite, the fight or dependents marker and the red point. While enabled,
 * the cell listens to pet, item, skin and offline events, and each handler redraws only the parts
 * affected. Awake must run before Init, since Refresh uses the child widgets it finds.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
	public class PetNewItem : IGameHotFixLoopItemInterface
	{
		private PetNewInfo _info;

		private CommonIcon _icon;

		private UILabel _levelLabel;

		private UISprite _rartify;

		private GameObject _isFight;

		private GameObject _isDependents;

		private GameObject _redPoint;

		/// <summary>
		/// Finds child widgets by fixed names. Rarity uses a null-conditional lookup, so that child
		/// may be absent.
		/// </summary>
		public override void Awake()
		{
			_levelLabel = gameObject.transform.Find("LevelLabel").GetComponent<UILabel>();
			_rartify = gameObject.transform.Find("Rarity")?.GetComponent<UISprite>();
			_isFight = gameObject.transform.Find("FightLabel").gameObject;
			_isDependents = gameObject.transform.Find("DependentsLabel").gameObject;
			_redPoint = gameObject.transform.Find("RedPoint").gameObject;
		}

		private void Refresh()
		{
			// The icon component is added on the first Refresh only, then reused when the cell is
			// recycled for another pet.
			if (_icon == null)
			{
				_icon = AssetManager.AddUIComponent<CommonIcon>(gameObject.transform.Find("ItemIcon"));
			}
			HotCommonIcon.Init(_icon, _info, false);
			_icon.SetSize(100, 100, isOpenButton: false);
			// Clears the count text so the icon shows no quantity.
			_icon.numLabel = "";
			_levelLabel.text = _info.level.ToString();
			HotNewPetQualityEnum.SetQualitySprite(_rartify, _info.definition.quality, true);
			// A nonzero mainPetId means this pet is attached to another pet, and then the
			// dependents marker replaces the fight marker. Otherwise the fight marker follows
			// isTeam: mainPetId 0 with isTeam true shows only the fight marker.
			if (_info.mainPetId != 0)
			{
				_isDependents.SetActive(value: true);
				_isFight.SetActive(value: false);
			}
			else
			{
				_isDependents.SetActive(value: false);
				_isFight.SetActive(_info.isTeam);
			}
			RefreshRed();
		}

		private void RefreshRed()
		{
			_redPoint.SetActive(PetNewManager.IsRedPoint(_info));
		}

		public override void Init(object obj)
		{
			if (obj != null)
			{
				// Null data, data of another type, or data without a PetNewInfo under "petInfo" is
				// ignored, and the previous pet stays shown.
				if (obj is HotfixCurrencyLoopBaseInfo hotfixCurrencyLoopBaseInfo && hotfixCurrencyLoopBaseInfo.hotfixExtendedDict.TryGetValue("petInfo", out var value) && value is PetNewInfo)
				{
					_info = value as PetNewInfo;
					Refresh();
				}
			}
		}

		public override void OnItemSelected(bool flag)
		{
			_icon.isSelect = flag;
		}

		public override void PlayStartTween(float delay, float time)
		{
		}

		public override void RefreshUI()
		{
		}

		public override void OnEnable()
		{
			// Each subscription here has a matching removal in OnDisable, so a disabled cell gets
			// no callbacks.
			PetNewManager.OnPetExchange += OnPetExchange;
			PetNewManager.OnOneClickLevelUp += OnOneClickLevelUp;
			PetNewManager.OnWearDependents += OnWearDependents;
			PetNewManager.OnOpenDependents += OnOpenDependents;
			PetNewManager.OnUpDependents += OnUpDependents;
			ItemManager.OnCountChange += OnCountChange;
			HotfixEventUtil.AddEventListener("NewPetDownLineEvent", NewPetDownLineEvent);
			PetSkinManager.OnPetSkinDown += OnPetSkinDown;
			PetSkinManager.OnPetSkinWaer += OnPetSkinWaer;
		}

		public override void OnDisable()
		{
			PetNewManager.OnPetExchange -= OnPetExchange;
			PetNewManager.OnOneClickLevelUp -= OnOneClickLevelUp;
			PetNewManager.OnWearDependents -= OnWearDependents;
			PetNewManager.OnOpenDependents -= OnOpenDependents;
			PetNewManager.OnUpDependents -= OnUpDependents;
			ItemManager.OnCountChange -= OnCountChange;
			HotfixEventUtil.RemoveEventListener("NewPetDownLineEvent", NewPetDownLineEvent);
			PetSkinManager.OnPetSkinDown -= OnPetSkinDown;
			PetSkinManager.OnPetSkinWaer -= OnPetSkinWaer;
		}

		private void OnPetSkinDown(PetNewInfo petInfo, PetSkinInfo skinInfo)
		{
			// Skin changes match the pet by reference and redraw only the icon, not the level or
			// markers.
			if (_info != null && _info == petInfo && !(_icon == null))
			{
				HotCommonIcon.Init(_icon, _info, false);
			}
		}

		private void OnPetSkinWaer(PetNewInfo petInfo, PetSkinInfo skinInfo)
		{
			if (_info != null && _info == petInfo && !(_icon == null))
			{
				HotCommonIcon.Init(_icon, _info, false);
			}
		}

		private void OnCountChange(uint arg1, long arg2)
		{
			// Any item count change rechecks the red point, whatever the item.
			RefreshRed();
		}

		private void OnUpDependents(uint uid, uint arg2)
		{
			if (_info != null && _info.uid == uid)
			{
				RefreshRed();
			}
		}

		private void OnOpenDependents(uint uid, uint arg2)
		{
			if (_info != null && _info.uid == uid)
			{
				RefreshRed();
			}
		}

		private void OnWearDependents(uint arg1, uint arg2)
		{
			// This handler has no uid filter, so every enabled cell recomputes its markers.
			if (_info != null)
			{
				if (_info.mainPetId != 0)
				{
					_isDependents.SetActive(value: true);
					_isFight.SetActive(value: false);
				}
				else
				{
					_isDependents.SetActive(value: false);
					_isFight.SetActive(_info.isTeam);
				}
				RefreshRed();
			}
		}

		private void OnOneClickLevelUp(uint uid)
		{
			if (_info != null && _info.uid == uid)
			{
				Refresh();
			}
		}

		private void NewPetDownLineEvent(object obj)
		{
			if (_info != null)
			{
				// Only the fight marker is reset here; the dependents marker is left as it is.
				_isFight.SetActive(_info.isTeam);
			}
		}

		private void OnPetExchange(uint uid1, uint uid2)
		{
			// An exchange involves two pets, so a cell matching either uid redraws fully.
			if (_info != null && (_info.uid == uid1 || _info.uid == uid2))
			{
				Refresh();
			}
		}

		public override void Start()
		{
		}

		public override void OnDestory()
		{
		}
	}
}
