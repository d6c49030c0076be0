/*
 * Holds one selectable entry, either an owned faerie or an item stack, and draws it as a cell of a
 * loop scroll view. FaeriesSelectItemInfo keeps a working selectCount apart from the committed
 * rawData, so a selection can be edited and then kept with SetData or dropped with Refresh.
 * FaeriesSelectItem reads its entry from the extended dictionary under the key info. It shows the
 * icon, a selected-of-available count for items, and a selected state whenever selectCount is
 * non-zero.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.Faeries;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	public class FaeriesSelectItemInfo
	{
		public FaeriesInfo faeriesInfo;
		public ItemInfo itemInfo;
		public uint selectCount;
		public uint rawData;
		public int sort;

		/// <summary>
		/// A faerie counts as one unit and an item as its stack size; an entry with neither has 0,
		/// so the panel can assign it no units.
		/// </summary>
		public uint count
		{
			get
			{
				if (faeriesInfo != null)
				{
					return 1;
				}
				else if (itemInfo != null)
				{
					return (uint)itemInfo.count;
				}

				return 0;
			}
		}

		public FaeriesSelectItemInfo(FaeriesInfo faeriesInfo)
		{
			this.faeriesInfo = faeriesInfo;
		}

		public FaeriesSelectItemInfo(ItemInfo info)
		{
			this.itemInfo = info;
		}

		public void Refresh()
		{
			selectCount = rawData;
		}

		public void SetData()
		{
			rawData = selectCount;
		}
	}

	public class FaeriesSelectItem : IGameHotFixLoopItemInterface
	{
		private CommonIcon _icon;
		private HotfixCurrencyLoopBaseInfo _baseInfo;

		public FaeriesSelectItemInfo info;

		public override void Awake()
		{
		}

		public override void Init(object obj)
		{
			if (_icon == null)
			{
				_icon = GameObjectPoolManager.iconCache.AddComponent(gameObject.transform.Find("Icon").gameObject);
			}

			// Info is reset first so a recycled cell without an info entry draws nothing from its
			// previous data.
			_baseInfo = obj as HotfixCurrencyLoopBaseInfo;
			info = null;

			if (_baseInfo.hotfixExtendedDict != null)
			{
				object _info;
				if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out _info))
				{
					info = _info as FaeriesSelectItemInfo;
				}
			}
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

		public override void OnItemSelected(bool flag)
		{
		}

		public override void PlayStartTween(float delay, float time)
		{
		}

		public override void RefreshUI()
		{
			if (info != null)
			{
				if (info.faeriesInfo != null)
				{
					HotCommonIcon.Init(_icon, info.faeriesInfo);
				}
				else if (info.itemInfo != null)
				{
					_icon.Init(info.itemInfo);
					_icon.numLabel = info.selectCount + "/" + info.count;
				}

				_icon.isSelect = info.selectCount != 0;
			}
		}

		public override void Start()
		{
		}
	}
}
