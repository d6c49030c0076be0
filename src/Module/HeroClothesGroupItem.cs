/*
 * Draws one row of HeroClothesGroup's skin list. The loop scroll view calls Init with a
 * HotfixCurrencyLoopBaseInfo whose dictionary holds the ClothesInfo under "info" and, optionally,
 * the HeroInfo under "hero". RefreshUI draws the card texture, lock, name, level, frame, camp
 * icon, special marker and the in-use flag, whose meaning follows the static
 * HeroClothesGroup.isWear. While enabled, the row redraws itself on NewSkinManager events.
 */
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroClothesGroupItem : IGameHotFixLoopItemInterface
    {
		private ClothesInfo _info;

		private Dalnoro.App.Property.HeroInfo _heroInfo;

		private UITexture _card;
		private UnityEngine.GameObject _selectSprite;
		private UnityEngine.GameObject _lockSprite;
		private UILabel _nameLabel;
		private UnityEngine.GameObject _useFlag;
		private UILabel _useFlagLabel;
        private UILabel _levelLabel;

		private UISprite _cardKuang;
        private UISprite _camps;
		private UnityEngine.Transform _special;

		public override void Awake()
        {
			_card = this.gameObject.transform.Find("Card").GetComponent<UITexture>();
			_selectSprite = this.gameObject.transform.Find("SelectSprite").gameObject;
			_lockSprite = this.gameObject.transform.Find("LockSprite").gameObject;
			_nameLabel = this.gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
			_useFlag = this.gameObject.transform.Find("UseFlag").gameObject;

			_levelLabel = this.gameObject.transform.Find("LevelLabel").GetComponent<UILabel>();
			_cardKuang = this.gameObject.transform.Find("CardKuang").GetComponent<UISprite>();
			_camps = this.gameObject.transform.Find("Camps").GetComponent<UISprite>();
			_special = gameObject.transform.Find("Special");

			// The hide and show buttons are optional children. When present, they are kept hidden.
			UnityEngine.Transform value = this.gameObject.transform.Find("HideButton");
			if (value != null)
            {
				value.gameObject.SetActive(false);
			}
			value = this.gameObject.transform.Find("ShowButton");
			if (value != null)
			{
				value.gameObject.SetActive(false);
			}

			// The use-flag label is optional, so RefreshUI checks it for null before writing text.
			value = this._useFlag.transform.Find("UseLabel");
			if (value != null)
			{
				_useFlagLabel = value.GetComponent<UILabel>();
			}
		}
        public override void OnDestory()
        {
		}

        public override void OnDisable()
        {
			NewSkinManager.OnNewSkinLevelUp -= OnLevelUp;
			NewSkinManager.OnNewSkinWear -= OnClothesWear;
			NewSkinManager.OnNewSkinPut -= OnClothesPut;
			NewSkinManager.OnHideSkin -= this.OnHideSkin;
			NewSkinManager.OnNewSkinOnlyShow -= OnNewSkinOnlyShow;
		}
        public override void OnEnable()
        {
			NewSkinManager.OnNewSkinLevelUp += OnLevelUp;
			NewSkinManager.OnNewSkinWear += OnClothesWear;
			NewSkinManager.OnNewSkinPut += OnClothesPut;
			NewSkinManager.OnHideSkin += this.OnHideSkin;
			NewSkinManager.OnNewSkinOnlyShow += OnNewSkinOnlyShow;
		}

		/// <summary>
		/// Rows without a HeroInfo, such as those for another hero, never match a uid here.
		/// </summary>
		private void OnNewSkinOnlyShow(uint obj)
        {
			if (_heroInfo != null && _heroInfo.uid == obj)
			{
				RefreshUI();
			}
		}

		private void OnHideSkin(uint obj)
        {
			if (_heroInfo != null && _heroInfo.uid == obj)
			{
				RefreshUI();
			}
		}

		/// <summary>
		/// Sends a hide request only under these conditions: the skin is owned (uid nonzero), it is
		/// worn by this row's hero, and its type is not 3.
		/// </summary>
		private void OnHideClick(UnityEngine.GameObject go)
        {
			if (_heroInfo != null && _info.uid != 0 && _info.heroUid != 0 && _info.heroUid == _heroInfo.uid && _info.skinDefinition.type != 3)
            {
				NewSkinManager.ReqHideSkin(_heroInfo, true);
			}
		}

		/// <summary>
		/// Wear, take-off and level-up events redraw the row whatever uid they carry.
		/// </summary>
		private void OnClothesWear(uint obj)
        {
			RefreshUI();
		}

		private void OnClothesPut(uint obj)
        {
			RefreshUI();
		}

		private void OnLevelUp(uint obj)
        {
			RefreshUI();
		}

        public override void Start()
		{
		}

		/// <summary>
		/// _heroInfo is cleared first so a reused row does not keep a hero from its previous data
		/// when "hero" is absent.
		/// </summary>
		public override void Init(object obj)
		{
			HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
			_info = info.hotfixExtendedDict["info"] as ClothesInfo;

			_heroInfo = null;
			object hero;
			if (info.hotfixExtendedDict.TryGetValue("hero", out hero))
			{
				_heroInfo = hero as Dalnoro.App.Property.HeroInfo;
			}
			RefreshUI();
		}

		public override void OnItemSelected(bool flag)
		{
			this._selectSprite.SetActive(flag);
		}

		public override void PlayStartTween(float delay, float time)
		{

		}

        /// <summary>
        /// The card texture is set in the loader callback, so it may appear after the rest of the
        /// row is drawn.
        /// </summary>
        public override void RefreshUI()
        {
            AssetLoader<UnityEngine.Texture2D> loader = Dalnoro.App.Loader.AssetManager.iconLoader;
            loader.Load("Icon/UnitCard", _info.skinDefinition.card, tex =>
            {
                _card.mainTexture = tex;
            });

			_lockSprite.SetActive(!_info.isActive);
            _nameLabel.text = _info.skinDefinition.name;

            // In display mode, the flag shows only when this skin is the hero's displayed clothes,
            // and that needs a HeroInfo. In the other mode, it shows whenever any hero wears the
            // clothes (heroUid nonzero).
            if (HeroClothesGroup.isWear)
            {
				if (_heroInfo != null && HotHeroInfo.GetHeroShowClothes(_heroInfo) == _info.id)
				{
					_useFlag.SetActive(true);
					if (_useFlagLabel != null)
					{
						_useFlagLabel.text = LangDefined.GetText("穿戴中");
					}
				}
                else
                {
					_useFlag.SetActive(false);
				}
			}
            else
            {
				if (_info.heroUid == 0)
				{
					_useFlag.SetActive(false);
				}
				else
				{
					_useFlag.SetActive(true);
					if (_useFlagLabel != null)
					{
						_useFlagLabel.text = LangDefined.GetText("使用中");
					}
				}
			}

			_levelLabel.text = _info.level.ToString();

			_cardKuang.spriteName = UIUtil.GetHeroCardBg1((int)_info.definition.star);
			_camps.spriteName = UIUtil.GetCommonIconCamp(_info.definition.camp);

			if (_special != null)
            {
				// The special marker is shown only when passHotData has "special" set exactly to
				// "1". A missing key hides it.
				if (_info.definition.skinDefinition.passHotData.TryGetValue("special", out string special) && special == "1")
				{
					_special.gameObject.SetActive(true);
				}
                else
                {
					_special.gameObject.SetActive(false);
				}
			}
		}
    }
}
