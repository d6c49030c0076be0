/*
 * Previews the monsters of a level's first wave and starts the fight setup for either the snow
 * zone or the sand green mode. Init takes an object array of level definition, opponent info and a
 * mode byte, and RefreshUI fills one pooled item per monster spawner and hides the rest. The fight
 * button hides this panel and opens FightSettingPanel2 with a FightParam whose callbacks point
 * back here. OnHandleItemFunc sets each hero's health from the mode's manager, and OnSaveCallBack
 * sends the battle request using the level id carried in extraInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;


namespace Dalnoro.Module
{
	public class SnowZoneOpponentPanel : IGameHotFixPanelInterface
	{
		private UILabel _titleLabel;
		private Transform _monster;
		private GameObject _fightButton;

		private LevelDefinition _def;
		private SnowZoneOpponentInfo _info;

		private byte _uiType;

		/// <summary>
		/// One item exists per child of Monster, built in Awake, and that count caps how many
		/// monsters RefreshUI can show.
		/// </summary>
		private List<SnowZoneOpponentItem> _itemList = new List<SnowZoneOpponentItem>();

		public override void Awake()
		{
			_titleLabel = base.transform.Find("Title/TitleLabel").GetComponent<UILabel>();
			_monster = base.transform.Find("Monster");
			for (int i = 0; i < _monster.childCount; i++)
			{
				HotfixItem itemHotfix = _monster.GetChild(i).AddComponent<HotfixItem>();
				itemHotfix.InitWithHotfixName(typeof(SnowZoneOpponentItem).Name);
				_itemList.Add(itemHotfix.panel as SnowZoneOpponentItem);
			}
			_fightButton = base.transform.Find("FightButton").gameObject;
		}

		/// <summary>
		/// Both fields are cleared first, so a call without a valid array keeps nothing from an
		/// earlier opening. The array is used only when it has exactly three entries and the third
		/// is a byte; each of the first two is kept only if it has the expected type.
		/// </summary>
		public override void Init(object obj = null, bool isResume = false)
		{
			_def = null;
			_info = null;
			if (obj is object[])
			{
				object[] intro = obj as object[];
				if (intro.Length == 3 && intro[2] is byte)
				{
					if (intro[0] is LevelDefinition)
					{
						_def = intro[0] as LevelDefinition;
					}
					if (intro[1] is SnowZoneOpponentInfo)
					{
						_info = intro[1] as SnowZoneOpponentInfo;
					}
					this._uiType = (byte)intro[2];
					RefreshUI();
				}
			}
			if (_def != null)
			{
				RefreshUI();
			}
		}
		
		/// <summary>
		/// Only the first wave is shown. index counts filled items separately from the spawner
		/// position, so spawners without a monster leave no gap: spawners [monster, none, monster]
		/// with four items fill items 0 and 1 and hide items 2 and 3.
		/// </summary>
		private void RefreshUI()
		{
			_titleLabel.text = string.Format(LangDefined.GetText("第{0}关"), _def.id);
			if (_def.waveList == null || _def.waveList.Length == 0)
			{
				return;
			}
			SnowZoneOpponentInfo opponentInfo = _info;
			WaveDefinition wave = _def.waveList[0];
			if (wave.spawnerList != null)
			{
				int index = 0;
				for (int i = 0; i < wave.spawnerList.Length; i++)
				{
					UnitSpawnerDefinition unitDef = wave.spawnerList[i];
					if (unitDef.monsterDef != null && index < this._itemList.Count)
					{
						SnowZoneOpponentItem item = _itemList[index];
						item.gameObject.SetActive(true);
						item.Init(unitDef);
						if (opponentInfo != null)
						{
							// Server info is matched to a spawner by cell index. An unmatched
							// spawner gets null, which SetInfo shows as alive.
							item.SetInfo(opponentInfo.list.Find((SnowZoneMonsterInfo p) =>
							{
								return p.index == unitDef.cellIndex;
							}));
						}
						index++;
					}
				}
				for (int i = index; i < this._itemList.Count; i++)
				{
					_itemList[i].gameObject.SetActive(false);
				}
			}
		}

		public override void OnClose(GameObject button = null) { }

		public override void OnDisable()
		{
			UIEventListener.Get(_fightButton).onClick -= OnFightClick;
		}

		public override void OnEnable()
		{
			UIEventListener.Get(_fightButton).onClick += OnFightClick;
		}

		private void OnFightClick(GameObject go)
		{
			if (_def != null)
			{
				UIManager.HideModule("SnowZoneOpponentPanel", true);
				TryFight();
			}
		}

		/// <summary>
		/// The two branches build the same FightParam and differ only in the fight way type and the
		/// section used for the scene background.
		/// </summary>
		private void TryFight()
		{
			if (_uiType == SnowZonePanel.ModeType_Snow)
			{
				FightParam fightParam = new FightParam();
				fightParam.fightWayType = 103;
				fightParam.showEnemy = false;
				fightParam.goCallBack = OnSaveCallBack;
				fightParam.extraInfo = _def.id;
				fightParam.isSaveMode = false;
				fightParam.OnHandleItemFunc = new Action<FightSettingHeroListItem>(OnHandleItemFunc);
				SectionDefinition section = DuplicateDefined.GetInstance().GetSectionDefinition(10008u);
				if (section != null)
				{
					fightParam.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(section.bgPreview);
				}
				UIManager.ShowModule("FightSettingPanel2", fightParam);
			}
			else
			{
				FightParam fightParam = new FightParam();
				fightParam.fightWayType = 107;
				fightParam.showEnemy = false;
				fightParam.goCallBack = OnSaveCallBack;
				fightParam.extraInfo = _def.id;
				fightParam.isSaveMode = false;
				fightParam.OnHandleItemFunc = new Action<FightSettingHeroListItem>(OnHandleItemFunc);
				SectionDefinition section = DuplicateDefined.GetInstance().GetSectionDefinition(10015u);
				if (section != null)
				{
					fightParam.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(section.bgPreview);
				}
				UIManager.ShowModule("FightSettingPanel2", fightParam);
			}
		}

		/// <summary>
		/// The battle request is sent only when the stored zone info exists and extraInfo is still
		/// the uint level id that TryFight set.
		/// </summary>
		private void OnSaveCallBack(FightParam obj)
		{
			if (_uiType == SnowZonePanel.ModeType_Snow)
			{
				UIManager.HideModule("FightSettingPanel2", true);
				if (HotFightSettingHandler.snowZoneInfo != null && obj.extraInfo is uint)
				{
					SnowZoneManager.ReqBattle(HotFightSettingHandler.snowZoneInfo, obj.isSkipFight, (uint)obj.extraInfo);
				}
			}
			else
			{
				UIManager.HideModule("FightSettingPanel2", true);
				if (HotFightSettingHandler.sandGreenInfo != null && obj.extraInfo is uint)
				{
					SandGreenManager.ReqBattle(HotFightSettingHandler.sandGreenInfo, obj.isSkipFight, (uint)obj.extraInfo);
				}
			}
		}

		/// <summary>
		/// A hero with no entry in the mode's manager is shown alive at full health. A known hero
		/// gets its stored ratio, or 0 when dead, and its mana is set to half.
		/// </summary>
		private void OnHandleItemFunc(FightSettingHeroListItem item)
		{
			HeroPathHeroInfo heroInfo = null;
			if (_uiType == SnowZonePanel.ModeType_Snow)
			{
				heroInfo = SnowZoneManager.GetHeroInfo(item.Info.uid);
			}
			else
			{
				heroInfo = SandGreenManager.GetHeroInfo(item.Info.uid);
			}
			if (heroInfo != null)
			{
				if (heroInfo.isDie)
				{
					item.isDied = true;
					item.hpRatio = 0;
				}
				else
				{
					item.isDied = false;
					item.hpRatio = heroInfo.hpRatio;
				}
				item.mpRatio = 0.5f;
			}
			else
			{
				item.isDied = false;
				item.hpRatio = 1f;
			}
			// The item's private _icon field is read by reflection so its name label can be
			// cleared.
			CommonIcon commonIcon = ClassPrivateTool.GetPrivateField(item, "_icon") as CommonIcon;
			commonIcon.nameLabel = string.Empty;
		}

		public override void OnDestory() { }

		public override void Start() { }
	}
	
	/// <summary>
	/// One monster slot of the preview, made of an icon created on first use and an HP bar.
	/// </summary>
	public class SnowZoneOpponentItem : IGameHotFixItemInterface
	{
		private CommonIcon _icon;
		private UISlider _bar;

		public override void Awake()
		{
			_bar = base.transform.Find("HpBar").GetComponent<UISlider>();
		}

		/// <summary>
		/// The icon is created on the first Init and reused afterwards. Each Init resets it to full
		/// colour with a full bar until SetInfo applies the saved state, and a showLevel of 0 falls
		/// back to the monster's level.
		/// </summary>
		public void Init(UnitSpawnerDefinition unitDef)
		{
			if (_icon == null)
			{
				_icon = AssetManager.AddUIComponent<CommonIcon>(gameObject);
				_icon.SetSize(85, 85, false);
			}
			_icon.Init(0,
				unitDef.monsterDef.unitId, unitDef.monsterDef.rank, 0, true, 0);
			_icon.numLabel = unitDef.monsterDef.showLevel == 0 ? unitDef.monsterDef.level.ToString() : unitDef.monsterDef.showLevel.ToString();
			_icon.SetGray(false);
			_bar.value = 1;
		}

		/// <summary>
		/// The bar is hp over hpMax, so 30 of 120 gives 0.25, and hp at or below 0 greys the icon.
		/// Null info leaves the bar as Init set it and removes the grey.
		/// </summary>
		public void SetInfo(SnowZoneMonsterInfo monsterInfo)
		{
			bool isDie = false;
			if (monsterInfo != null)
			{
				_bar.value = (float)monsterInfo.hp / monsterInfo.hpMax;
				if (monsterInfo.hp <= 0)
				{
					isDie = true;
				}
			}
			if (_icon != null)
			{
				_icon.SetGray(isDie);
			}
		}

		public override void OnDisable() { }

		public override void OnEnable() { }

		public override void OnDestory() { }

		public override void Start() { }
	}
}
