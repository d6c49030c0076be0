/*
 * One kit row: Init loads its icon, name and hover tip from the kit definition and stores the
 * allowed count, and RefreshNum shows how many remain of that count. The parent group sums the
 * value RefreshNum returns across rows.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Gear;
using Dalnoro.App.UI;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
	public class GearMainKitsItem : IGameHotFixItemInterface
	{
		private UILabel _nameLabel;
		private UILabel _numLabel;
		private IconLoad _icon;
		private uint _kitsId;
		private uint _num;

		public uint num
		{
			get
			{
				return _num;
			}
		}

		public override void Awake()
		{
			_numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
			_nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
		}

		/// <summary>
		/// When the kit id has no definition, icon, name and tip keep whatever they held before.
		/// </summary>
		public void Init(uint kitsId, uint num)
		{
			_kitsId = kitsId;
			_num = num;
			if(null == _icon)
			{
				_icon = transform.Find("Icon").AddComponent<IconLoad>();
			}
			var kitsDef = Dalnoro.Defined.GearDefined.GetInstance().GetKitsDef(_kitsId);
			if(kitsDef != null)
			{
				_icon.Init(HotfixAssetChildPath.IconGear, kitsDef.icon);
				_nameLabel.text = kitsDef.name;
				TipsManager.RegisterClick(HotfixUITipsSkinType.ToolNewTipsSkin, gameObject, Dalnoro.Enums.TipsType.Text, kitsDef.kitsDes);
			}
		}

		/// <summary>
		/// The used count is capped at the allowed number so the unsigned subtraction cannot wrap;
		/// with 2 allowed and 5 used it shows 0/2 and returns 2.
		/// </summary>
		public uint RefreshNum()
		{
			var g = GearManager.GetUseKitsCount(_kitsId);
			if(g > _num)
			{
				g = _num;
			}
			_numLabel.text = string.Format("{0}/{1}", _num - g, _num);
			return g;
		}

		public override void OnDestory()
		{

		}


		public override void OnDisable()
		{
			TipsManager.UnRegister(this.gameObject);
		}

		public override void OnEnable()
		{

		}

		public override void Start()
		{
		}

		public void Init()
		{
		}

	}
}
