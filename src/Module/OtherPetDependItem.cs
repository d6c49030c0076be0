/*
 * Displays one dependent pet of another player's pet: name, level, rarity sprite, icon and seat
 * level. Awake resolves the labels, and Init stores the pet info, creates the icon once and draws
 * it through RefreshUI. SetSeatLevel is a separate call the owner makes after Init.
 */
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 其它玩家宠物的附属宠物
    /// </summary>
    public class OtherPetDependItem : IGameHotFixItemInterface
    {
        private UILabel _levelLabel;
        private UILabel _seatLevelLabel;
        private UILabel _nameLabel;
        private UISprite _rarity;
        private CommonIcon _icon;

        public PetNewInfo Info;

        public override void Awake()
        {
            var tf = gameObject.transform;

            _levelLabel         = tf.Find("Info/LevelLabel").GetComponent<UILabel>();
            _nameLabel          = tf.Find("Info/NameLabel").GetComponent<UILabel>();
            // The rarity sprite is optional in the prefab, so _rarity can be null here.
            _rarity             = tf.Find("RarityGroup/Rarity")?.GetComponent<UISprite>();
            _seatLevelLabel     = tf.Find("SeatLevelLabel").GetComponent<UILabel>();
        }

        public void SetSeatLevel(uint level)
        {
            _seatLevelLabel.text = string.Format("{0}", level);
        }

        public void Init(PetNewInfo info)
        {
            // Created lazily on the first Init so repeated Init calls on the same slot reuse one
            // CommonIcon.
            if (_icon == null)
            {
                var tf = gameObject.transform;
                _icon = AssetManager.AddUIComponent<CommonIcon>(tf.Find("Icon").gameObject);
            }

            Info = info;
            RefreshUI();
        }

        public void RefreshUI()
        {
            // Requires Info and its definition to be set, so call this only after Init.
            _nameLabel.text     = LangDefined.GetText(Info.definition.name);
            _levelLabel.text    = Info.level.ToString();
            HotNewPetQualityEnum.SetQualitySprite(_rarity, Info.definition.quality, true);
            HotCommonIcon.Init(_icon, Info, false);
            _icon.SetSize(100, 100, false);
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
