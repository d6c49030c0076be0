/*
 * Shows one treasure-seeking prize in the mine panel: its first reward as an icon, its remaining
 * claim count, and a highlight effect played after a successful seek. Init stores the prize
 * definition and the camp info; the icon is taken from the shared icon pool on first use and
 * returned on disable, so each enable fetches a fresh one. RefreshLimt reads claimed counts from
 * the camp info's per-prize dictionary, keyed by subId.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;
using Dalnoro.Defined;
using Dalnoro.App.AncientWars;
using Dalnoro.App.Utils;
using Qingame.Utils;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class AncientWarsMineItem : IGameHotFixItemInterface
    {
		private CommonIcon _icon;
		private UILabel _limitLabel;

		private AncientWarsCampInfo _info;
		private AncientWarsPrizeDefinition _def;
		/// <summary>
		/// Returns 0 when no prize has been set, which the panel compares against a seek reply's
		/// subId.
		/// </summary>
		public uint subId
		{
			get
			{
				if (_def != null)
				{
					return _def.subId;
				}
				return 0;
			}
		}
		private GameObject _effect;

		public override void Awake()
		{
			_limitLabel = transform.Find("LimitLabel").GetComponent<UILabel>();
			_effect = transform.Find("Effect").gameObject;
			_effect.SetActive(false);
		}

		public void Init(AncientWarsPrizeDefinition def,AncientWarsCampInfo info)
		{
			_def = def;
			_info = info;
			_effect.SetActive(false);
			if (_icon == null)
			{
				// The icon is attached only when none is held; OnDisable returns it to the pool
				// and clears it, so the next Init attaches again.
				_icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, _icon);
				_icon.transform.AddComponent<UIDragScrollView>();
			}
			RefreshLimt();
			// Only the first reward of the prize is shown; a prize with no rewards leaves the icon
			// as it was.
			if (_def.getList.list.Count > 0)
			{
				var r = _def.getList.list[0];
				_icon.SetSize(80, 80);
				UIUtil.UpdateIcon(_icon, r.id, r.type, r.count, false, true, 80, _icon.gameObject);
			}
		}

		public void RefreshLimt()
		{
			// A prizeNum of 0 is shown with the unlimited text instead of a count.
			if (_def.prizeNum == 0)
			{
				_limitLabel.text = LangDefined.GetText("无限制");
			}
			else
			{
				int count;
				// A prize with no entry leaves count at 0. With prizeNum 5 and 2 claimed the label
				// reads 3/5; with 7 claimed the remainder is clamped and reads 0/5.
				_info.getMineDict.TryGetValue(_def.subId, out count);
				long canGetNum = _def.prizeNum - count;
				if (canGetNum <= 0)
				{
					canGetNum = 0;
				}
				_limitLabel.text = canGetNum + "/" + _def.prizeNum;
			}
		}

		public void SetEffect()
		{
			// Switching the effect off before on re-activates it even when it was already showing.
			_effect.SetActive(false);
			_effect.SetActive(true);
		}

		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
			if (_icon != null)
			{
				GameObjectPoolManager.ManualDropToCache(_icon, true);
				_icon = null;
			}
		}

		public override void OnEnable()
		{
		}

		public override void Start()
		{
		}    
    }
}
