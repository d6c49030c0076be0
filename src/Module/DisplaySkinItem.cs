/*
 * Draws one cell of the loop scroll view used by both the hero-skin and pet-skin lists. Init reads
 * the row wrapper: type 0 means clothes and any other type means a pet skin. An "info" entry gives
 * an owned instance and otherwise a "def" entry gives a catalog definition, so at most one of the
 * four data fields is set. RefreshUI draws from whichever field is set. The lock button sends lock
 * requests, and the manager events subscribed in OnEnable redraw the cell only when the uid
 * matches its own item.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Pet;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Enums;
using System;

namespace Dalnoro.Module
{
	public class DisplaySkinItem : IGameHotFixLoopItemInterface
	{
		private ClothesInfo _info;
		/// <summary>
		/// This is public so the hero group can recognise a catalog cell when GetInfo returns null.
		/// </summary>
		public ClothesDefinition def
		{
			get { return _def; }
		}
		private ClothesDefinition _def;

		public PetSkinInfo petInfo
		{
			get { return _petInfo; }
		}
		private PetSkinInfo _petInfo;
		public PetSkinDefinition petDef
		{
			get { return _petDef; }
		}
		private PetSkinDefinition _petDef;

		private IconLoad _card;
		private GameObject _selectSprite;
		private UILabel _nameLabel;
		private GameObject _useFlag;
		private UILabel _levelLabel;
		private UISprite _cardKuang;

		private UISprite _camps;
		private GameObject _mask1;
		private GameObject _mask2;
		private Transform _special;

		public override void Awake()
		{
			Transform tf = gameObject.transform;
			_card = tf.Find("Card").AddComponent<IconLoad>();
			_selectSprite = tf.Find("SelectSprite").gameObject;
			_special = tf.Find("Special");
			_useFlag = tf.Find("UseFlag").gameObject;
			_nameLabel = tf.Find("NameLabel").GetComponent<UILabel>();
			_levelLabel = tf.Find("LevelLabel").GetComponent<UILabel>();
			_cardKuang = tf.Find("CardKuang").GetComponent<UISprite>();
			_camps = tf.Find("Camps").GetComponent<UISprite>();
			_lockButton = tf.Find("LockButton").AddComponent<ToggleButton>();
			_mask1 = tf.Find("Mask1").gameObject;
			_mask2 = tf.Find("Mask2").gameObject;
		}

		public void IsSelect(bool isSelect)
		{
			_selectSprite.SetActive(isSelect);
		}

		public override void OnDestory()
		{

		}
		public override void OnDisable()
		{
			UIEventListener.Get(_lockButton).onClick -= OnLockButtonClick;
			NewSkinManager.OnNewSkinLock -= OnSkinLock;
			NewSkinManager.OnNewSkinLevelUp -= OnSkinLevelUp;
			PetSkinManager.OnSkinUp -= OnSkinUp;
			PetSkinManager.OnSkinLock -= OnSkinUp;
		}
		public override void OnEnable()
		{
			UIEventListener.Get(_lockButton).onClick += OnLockButtonClick;
			NewSkinManager.OnNewSkinLock += OnSkinLock;
			NewSkinManager.OnNewSkinLevelUp += OnSkinLevelUp;
			// The lock event shares the upgrade handler because both need only a redraw.
			PetSkinManager.OnSkinUp += OnSkinUp;
			PetSkinManager.OnSkinLock += OnSkinUp;
		}

		private void OnSkinUp(PetSkinInfo info)
		{
			// Only refreshes when the event (an upgrade or a lock) concerns this cell's own pet skin.
			if (_petInfo!=null && _petInfo.uid==info.uid)
			{
				RefreshUI();
			}
		}

		/// <summary>
		/// GetInfo returns only an owned clothes instance, so catalog and pet cells ignore this
		/// event.
		/// </summary>
		private void OnSkinLevelUp(uint uid)
		{
			var info = GetInfo();
			if (info != null && info.uid == uid)
			{
				RefreshUI();
			}
		}

		private void OnSkinLock(uint uid)
		{
			var info = GetInfo();
			if (info != null && info.uid == uid)
			{
				RefreshUI();
			}
		}



		private void OnLockButtonClick(GameObject go)
		{
			// A pet-skin row locks through the pet-skin request; its toggle follows on the lock event.
			if (_petInfo != null)
			{
				PetSkinManager.ReqLock(_petInfo);
				return;
			}
			// Clothes that are chosen for dispose cannot be locked until they are deselected.
			var info = GetInfo();
			if (NewSkinManager.disposeSelect.IndexOf(info.uid) == -1)
			{
				// The toggle is flipped first so the request carries the new state. The lock event
				// then redraws the cell from _info.isLock.
				_lockButton.selected = !_lockButton.selected;
				NewSkinManager.ReqClothesLock(_info.uid, _lockButton.selected);
			}
			else
			{
				UIManager.ShowFloatTips("需要先取消选择，才能锁定装束", 1f);
			}
		}
		protected ToggleButton _lockButton;
		public override void Start()
		{
		}

		private HotfixCurrencyLoopBaseInfo _baseInfo;

		/// <summary>
		/// All four fields are cleared first, because a reused cell would otherwise keep the
		/// previous row's data.
		/// </summary>
		public override void Init(object obj)
		{
			_info = null;
			_def = null;
			_petInfo = null;
			_petDef = null;
			_baseInfo = obj as HotfixCurrencyLoopBaseInfo;
			if (_baseInfo.hotfixExtendedDict != null)
			{
				if (_baseInfo.type == 0)
				{
					object info;
					if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out info))
					{
						_info = info as ClothesInfo;
						// This return means "def" is ignored whenever "info" is present. For
						// example, a row holding only {"def": d} with type 0 sets _def to d and
						// becomes a catalog cell.
						return;
					}
					object def;
					if (_baseInfo.hotfixExtendedDict.TryGetValue("def", out def))

					{
						_def = def as ClothesDefinition;
					}
				}
				else
				{
					object info;
					if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out info))
					{
						_petInfo = info as PetSkinInfo;
						return;
					}
					object def;
					if (_baseInfo.hotfixExtendedDict.TryGetValue("def", out def))
					{
						_petDef = def as PetSkinDefinition;
					}
				}
			}
		}

		public ClothesInfo GetInfo()
		{
			return _info;
		}

		public override void OnItemSelected(bool flag)
		{

		}
		/// <summary>
		/// 开始动画
		/// </summary>
		public override void PlayStartTween(float delay, float time)
		{

		}

		public override void RefreshUI()
		{
			// When neither info nor def is set, this draws nothing and leaves the cell as it was.
			if (_baseInfo.type == 0)
			{
				ClothesDefinition def = null;
				if (_info != null)
				{
					def = _info.definition;
				}
				else
				{
					def = _def;
				}
				if (def != null)
				{
					_card.Init("Icon/UnitCard", def.skinDefinition.card);
					_nameLabel.text = def.skinDefinition.name;
					if (_special != null)
					{
						string special;
						// The special marker shows only when the skin's "special" value is exactly
						// "1".
						if (def.skinDefinition.passHotData.TryGetValue("special", out special) && special=="1")
						{
							_special.gameObject.SetActive(true);
						}
						else
						{
							_special.gameObject.SetActive(false);
						}
					}

					_cardKuang.spriteName = UIUtil.GetHeroCardBg1((int)def.star);
					_camps.gameObject.SetActive(true);
					_camps.spriteName = UIUtil.GetCommonIconCamp(def.camp);
					// Mask2 belongs to pet skins, so it is always hidden for clothes.
					_mask2.SetActive(false);
					if (_info != null)
					{
						// The use flag shows when heroUid is nonzero.
						_useFlag.SetActive(_info.heroUid != 0);
						_levelLabel.text = _info.level.ToString();
						// The highlight is read from the shared dispose selection, so redraws keep
						// it in step with the group's toggling.
						IsSelect(NewSkinManager.disposeSelect.IndexOf(_info.uid) != -1);
						_lockButton.gameObject.SetActive(true);
						_lockButton.selected = _info.isLock;
						_mask1.SetActive(false);
					}
					else
					{
						_useFlag.SetActive(false);
						_lockButton.gameObject.SetActive(false);
						IsSelect(false);
						// Mask1 covers catalog entries that NewSkinManager.IsActive reports as not
						// active.
						_mask1.SetActive(!NewSkinManager.IsActive(def.id));
						// Catalog cells show the level of the definition that GetMaxDef returns
						// for the skin's star.
						var skinExpDef = ClothesExpDefined.GetInstance().GetMaxDef(def.star);
						if (skinExpDef != null)
						{
							_levelLabel.text = skinExpDef.level.ToString();
						}
					}
				}
            }
			else
			{
				// Pet skins have no special marker or camp icon.
				if (_special != null)
				{
					_special.gameObject.SetActive(false);
				}
				PetSkinDefinition def = null;
				if (_petInfo != null)
				{
					def = _petInfo.def;
				}
				else
				{
					def = _petDef;
				}
				if (def != null)
				{
					_card.Init("Icon/UnitCard", def.card);
					_nameLabel.text = def.name;
					_cardKuang.spriteName = UIUtil.GetHeroCardBg1((int)def.quality);
					_camps.gameObject.SetActive(false);
					_mask1.SetActive(false);
					if (_petInfo != null)
					{
						_useFlag.SetActive(_petInfo.petUid!=0);
						_levelLabel.text = _petInfo.level.ToString();
						IsSelect(false);
						_lockButton.gameObject.SetActive(true);
						_lockButton.selected = _petInfo.isLock;
						_mask2.SetActive(false);
					}
					else
					{
						_useFlag.SetActive(false);
						_lockButton.gameObject.SetActive(false);
						IsSelect(false);
						// Mask2 covers pet skins that PetSkinManager.IsActive reports as not
						// active.
						_mask2.SetActive(!PetSkinManager.IsActive(def.id));
						var attrList = PetSkinDefined.GetInstance().GetAttrList(def.id);
						if (attrList!=null)
						{
							// The label shows how many attribute entries the definition has.
							_levelLabel.text = attrList.Count.ToString();
						}
					}
				}
			}
		}
	}
}
