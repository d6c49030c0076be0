/*
 * One purchasable entry in the hero-path PVE store. Init looks up the shop definition and then its
 * award definition. It shows the first reward through a pooled CommonIcon, along with the first
 * cost's item icon and amount. Selection lives on the ToggleButton, and clicks go to OnClickItem,
 * which the store panel sets. The panel then reads Selected and AwardId to total the costs.
 */
using System.Reflection;
using UnityEngine;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.UI;

using Dalnoro.Hotfix;
namespace Dalnoro.Module
{
    public class HeroPathPVEShopItem : IGameHotFixItemInterface
    {
		private CommonIcon _commonIcon;
		private uint shopItemId;
		private ToggleButton _toggle;
		private HeroPathPVENode _data;
		private int idx;

		public System.Action<HeroPathPVEShopItem> OnClickItem;
		/// <summary>
		/// Reads and writes the ToggleButton's state directly; no other selection flag exists.
		/// </summary>
		public bool Selected
        {
			get { return _toggle.selected; }
			set { _toggle.selected = value; }
        }

		/// <summary>
		/// Looks up the shop definition on every read, using the id stored by Init.
		/// </summary>
		public uint AwardId
        {
			get { return HeroPathPVEDefined.GetInstance().GetShopDef(shopItemId).awardId; }
        }


		private UILabel _priceLabel;
		private ItemIconLoad _costItemIcon;
		private UILabel _cutLabel;
		private UILabel _nameLabel;
		private void GenAwake ()
		{
			#region
			_priceLabel = transform.Find("_priceLabel").GetComponent<UILabel>();
			_costItemIcon = transform.Find("_priceLabel/_costItemIcon").AddComponent<ItemIconLoad>() as ItemIconLoad;
			#endregion
			#region
			_cutLabel = transform.Find("bg/_cutLabel").GetComponent<UILabel>();
			_toggle = GetComponent<ToggleButton>();
			_nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
			#endregion
		}
        public override void Awake()
        {
			GenAwake();
        }
		
		/// <summary>
		/// If the shop or award definition is missing, nothing is redrawn and the entry keeps its
		/// previous content. Only reward[0] and cost[0] are shown. _commonIcon must already be
		/// held, so Init has to run while the item is enabled.
		/// </summary>
		public void Init(uint uid,HeroPathPVENode data,int idx)
		{
			this.idx = idx;
			shopItemId = uid;
			_data = data;
			var shopDef = HeroPathPVEDefined.GetInstance().GetShopDef(uid);
			if (shopDef != null)
			{
				var awardId = shopDef.awardId;
				var awardDef = AwardDefined.GetInstance().GetAwardDefinition(awardId);
				if (awardDef != null)
				{
					
					var item = awardDef.reward[0];
					var basepVo = UIUtil.UpdateIcon(_commonIcon, item.id, item.type, item.count, false, true, 0, _commonIcon.gameObject, TipsTriggerType.CLICK_HOLD, 2);


					var cost = awardDef.cost[0];
					_costItemIcon.Init(cost.id);
					// Uses the name returned by the icon update when there is one, and falls back
					// to the award definition's name.
					if (basepVo != null && !string.IsNullOrEmpty(basepVo.name))
						_nameLabel.text =  basepVo.name;
					else
						_nameLabel.text = awardDef.name;
					_priceLabel.text = cost.count.ToString();

					// The discount label is shown only when the award has a non-empty dis text.
					if (!string.IsNullOrEmpty(awardDef.dis))
					{
						_cutLabel.gameObject.SetActive(true);
						_cutLabel.text = awardDef.dis;
					}
					else
					{
						_cutLabel.gameObject.SetActive(false);
					}

				}
			}
		}
        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Takes a pooled icon only when none is held, and OnDisable gives it back, so the icon
        /// exists only while enabled.
        /// </summary>
        public override void OnEnable()
        {
			if (_commonIcon == null)
			{
				_commonIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, _commonIcon);
			}
			UIEventListener.Get(this.gameObject).onClick += OnClick;
        }

        public override void OnDisable()
        {
			if (_commonIcon != null)
			{
				GameObjectPoolManager.ManualDropToCache(_commonIcon);
				_commonIcon = null;
			}
			UIEventListener.Get(this.gameObject).onClick -= OnClick;
		}

        public void OnClick(GameObject btn)
		{
			OnClickItem?.Invoke(this);
		}

	}
}
