/*
 * Draws one row of the furniture selection list from the FurnitureSelectInfo and click callback
 * that FurnitureSelectPanel.RefreshUI stores under the keys "info" and "clickCallback". A click
 * hands the info to that callback and then redraws the row, so any selection change made there
 * shows at once.
 */
namespace Dalnoro.Module
{
using System;
using System.Reflection;
using Dalnoro.App.UI;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;

public class FurnitureSelectItem : IGameHotFixLoopItemInterface
{
	private GameObject _lockGo;
	private CommonIcon icon;
	private FurnitureSelectInfo info;
	private GameObject _roomFlag;
	public Action<FurnitureSelectInfo> clickCallback;
	public UnityEngine.Transform transform
	{
		get
		{
			return this.gameObject.transform;
		}
	}
	public override void Awake()
	{
		_lockGo = transform.Find("Lock").gameObject;
		_roomFlag = transform.Find("_setingFlagGo").gameObject;
	}

	public override void Init(object obj)
	{
		HotfixCurrencyLoopBaseInfo baseInfo = obj as HotfixCurrencyLoopBaseInfo;
		// The dictionary indexer throws if either key is missing, so every data entry must carry
		// both.
		this.info = baseInfo.hotfixExtendedDict["info"] as FurnitureSelectInfo;
		this.clickCallback = baseInfo.hotfixExtendedDict["clickCallback"] as Action<FurnitureSelectInfo>;
	}

	public override void RefreshUI()
	{
		//为了解决因在ItemIsSelectedChange像回调被调用回调，在回调中又触发列表的刷新，导致的列表项激活状态只执行了回调前的逻辑，回调后的没有执行
		if (this.gameObject.activeInHierarchy)
		{
			HotCommonIcon.InitFurniture(this.icon, info.source, -1);
			this.icon.isSelect = info.isSelect;
			this.icon.SetGray(info.source.isLock);
			this.icon.nameLabel = info.source.Def.name;
			_lockGo.gameObject.SetActive(info.source.isLock);
			// The room flag shows for any roomIdx other than -1.
			this._roomFlag.gameObject.SetActive(info.source.roomIdx != -1);
	}
	}

	public override void Start()
	{
	}

	public override void OnDestory()
	{
	}

	public override void OnItemSelected(bool flag)
	{
	}

	public override void PlayStartTween(float delay, float time)
	{
	}

	public override void OnEnable()
	{
		UIEventListener.Get(this.gameObject).onClick += this.OnClick;
		// The icon is borrowed from the pool while the row is enabled and returned in OnDisable,
		// so RefreshUI only has an icon between those two calls.
		if (this.icon == null)
		{
			this.icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, this.icon);
		}
	}

	public override void OnDisable()
	{
		UIEventListener.Get(this.gameObject).onClick -= this.OnClick;
		if (this.icon != null)
		{
			GameObjectPoolManager.ManualDropToCache(this.icon, true);
			this.icon = null;
		}
	}

	private void OnClick(GameObject go)
	{
		// The callback runs first so any change it makes to info.isSelect is drawn by the
		// RefreshUI after it.
		this.clickCallback?.Invoke(this.info);
		this.RefreshUI();
	}
}
}
