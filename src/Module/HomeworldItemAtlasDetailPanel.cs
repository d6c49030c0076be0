/*
 * Shows the details of one furniture definition at a chosen level: its name, type, attributes for
 * that level, whether HomeworldManager reports it obtained, and its suit group when it belongs to
 * one. Init starts at the highest level. The add and cut buttons step curLevel within 1 to
 * levelDefs.Count, and each step rebuilds the view through RefreshInfo. The layout switches
 * between a tall and a short background and panel position, depending on whether the suit section
 * is shown.
 */
namespace Dalnoro.Module
{
using Dalnoro.Mount;
using System;
using System.Reflection;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.Enums;

internal class HomeworldItemAtlasDetailPanel : IGameHotFixPanelInterface
{
	private HomeworldFurnitureDefintion _def;
	private FurnitureSuitGroup suitGroup;
	private CommonIcon icon;
	private GameObject lockSprite;
	private GameObject unLockSprite;
	private Transform SuitGroupTr;
	private UITable uiTabel;
	private GameObject closeBtn;
	private UIWidget bg;
	private Transform _parentPanel;
	private UILabel _nameLabel;
	private UILabel _typeLabel;
	private UILabel _attrLabel;
	private GameObject addBtn;
	private GameObject cutBtn;
	/// <summary>
	/// Background height and panel y position for the suit layout (height, pos1) and for the layout
	/// without a suit (height2, pos2).
	/// </summary>
	private int height = 576;
	private int height2 = 246;
	private int pos1 = -18;
	private int pos2 = -172;
	private int curLevel;

	public override void Awake()
	{
		maskClickClose = false;
		_parentPanel = this.transform.Find("ParentPanel");
		_nameLabel = _parentPanel.Find("_nameLabel").GetComponent<UILabel>();
		_typeLabel = _parentPanel.Find("typeLabel/_typeLabel").GetComponent<UILabel>();
		_attrLabel = _parentPanel.Find("_attrLabel").GetComponent<UILabel>();
		suitGroup = new FurnitureSuitGroup();
		SuitGroupTr = _parentPanel.Find("Table/_suitGroup");
		suitGroup.Awake(SuitGroupTr);
		lockSprite = _parentPanel.Find("_LockBtn/_lockSpirte").gameObject;
		unLockSprite = _parentPanel.Find("_LockBtn/_unlockSpirte").gameObject;
		bg = _parentPanel.Find("Bg").GetComponent<UISprite>();
		uiTabel = _parentPanel.Find("Table").GetComponent<UITable>();
		closeBtn = _parentPanel.Find("CloseButton").gameObject;
		//加减
		addBtn = _parentPanel.Find("addBtn").gameObject;
		cutBtn = _parentPanel.Find("cutBtn").gameObject;
	}

	public override void Init(object obj = null, bool isResume = false)
	{
		// Any other argument leaves the previous definition and level in place.
		if (obj is HomeworldFurnitureDefintion)
		{
			_def = obj as HomeworldFurnitureDefintion;
			// Starts at the highest level, so with 3 level definitions the view opens at level 3
			// with the add button hidden.
			curLevel = _def.levelDefs.Count;
			RefreshInfo();
		}
	}
	public void RefreshInfo()
	{
		// A temporary info that carries only id and level, so the suit group and icon can draw the
		// chosen level of this definition.
		var info = new HomeworldFurnitureInfo();
		info.id = _def.id;
		info.level = (uint)curLevel;
		_nameLabel.text = _def.name;
		_typeLabel.text = FurnitureType.GetName(_def.type);
		_attrLabel.text = HomeworldDefined.GetInstance().GetAttrShow(_def, curLevel, true);
		unLockSprite.SetActive(HomeworldManager.HasGetFurniture(_def.id));
		lockSprite.SetActive(!HomeworldManager.HasGetFurniture(_def.id));
		if (_def.suit != 0)
		{
			SuitGroupTr.gameObject.SetActive(true);
			suitGroup.ShowSuit(info);
			_parentPanel.localPosition = new Vector3(0, pos1, 0);
			bg.height = height;
		}
		else
		{
			SuitGroupTr.gameObject.SetActive(false);
			_parentPanel.localPosition = new Vector3(0, pos2, 0);
			bg.height = height2;
		}
		// E.g. with 3 levels: at 3 only cut shows, at 2 both show, at 1 only add shows.
		addBtn.SetActive(curLevel < _def.levelDefs.Count);
		cutBtn.SetActive(curLevel > 1);
		// icon is only set between OnEnable and OnDisable.
		HotCommonIcon.InitFurniture(icon, info, -1);
		// Runs last so the table lays out after the suit group is shown or hidden.
		uiTabel.Reposition();
	}

	public override void OnClose(GameObject button = null)
	{
	}

	public override void Start()
	{
	}

	public override void OnDestory()
	{
	}

	public override void OnDisable()
	{
		if (this.icon != null)
		{
			GameObjectPoolManager.ManualDropToCache(this.icon, true);
			this.icon = null;
		}
		UIEventListener.Get(this.closeBtn).onClick -= this.OnCloseBtn;
		UIEventListener.Get(this.addBtn).onClick -= OnClickAdd;
		UIEventListener.Get(this.cutBtn).onClick -= OnClickCut;
	}

	public override void OnEnable()
	{
		if (this.icon == null)
		{
			this.icon = GameObjectPoolManager.iconCache.AddComponent(this._parentPanel.Find("Icon").gameObject);
		}
		UIEventListener.Get(this.closeBtn).onClick += this.OnCloseBtn;
		UIEventListener.Get(this.addBtn).onClick += OnClickAdd;
		UIEventListener.Get(this.cutBtn).onClick += OnClickCut;
	}

	private void OnCloseBtn(GameObject go)
	{
		UIManager.HideModule(HotfixUIModuleName.HomeworldItemAtlasDetailPanel, true);
	}

	public void OnClickAdd(GameObject btn)
	{
		// The same bounds that hide the buttons are checked again here, so a click cannot move
		// curLevel out of range.
		if (curLevel < _def.levelDefs.Count)
		{
			curLevel++;
			RefreshInfo();
		}
	}
	public void OnClickCut(GameObject btn)
	{
		if (curLevel > 1)
		{
			curLevel--;
			RefreshInfo();
		}
	}
}
}
