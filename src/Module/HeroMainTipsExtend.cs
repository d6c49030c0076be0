/*
 * Shows a hero's detail panel. Awake finds the child widgets under InfoPanel by path and attaches
 * helper components. Init stores a HeroInfo and fills the title, the model, the skill icons and
 * the attribute, fight power and level texts. A click on the drag collider plays the hero's big
 * skill once the model has loaded, and a late-frame callback returns the model to idle when that
 * animation completes. The attribute button hides the Drow group by scaling it to zero and opens
 * AttrGroupPanel; that panel's OnClose message restores the scale, and OnEnable and OnDisable add
 * and remove these hooks as a pair.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Property;
using Dalnoro.App.Unit;
using Dalnoro.App.Util;
using Dalnoro.Utils;
using Dalnoro.Defined;
using Dalnoro.App.Guild;
using Dalnoro.Hotfix;
using Qingame.Utils.Pool;
using Qingame.Utils;
namespace Dalnoro.Module
{
	public class HeroMainTipsExtend : IGameHotFixItemInterface
	{
		private UIPanel _infoPanel;
		
		
		private UILabel _nameLabel;
		
		private UISprite _campSprite;
		
		private UISprite _proSprite;
		
		/// <summary>
		/// One label per child of HeroTitle/Grid, in child order; ShowHeroInfo shows only as many
		/// as the definition has location strings.
		/// </summary>
		private List<UILabel> _locations = new List<UILabel>();
		
		private UIModelView _showModel;
		
		private CommonIconHeroStar _starSelector;
		
		private GameObject _dragClickCollider;
		
		/// <summary>
		/// Null until the model's load callback runs, and TryShowAnimator does nothing while it is
		/// null.
		/// </summary>
		private HeroGetUnit _heroUnit;
		
		/// <summary>
		/// True while the big skill animation plays; it blocks further clicks and keeps the
		/// late-frame check registered.
		/// </summary>
		private bool _isSkillPaly;
		
		private List<HeroSkillItemShow> _skillList = new List<HeroSkillItemShow>();
		
		private UILabel _levelLabel;
		
		private UILabel _fightLabel;

		private AdvancedComponent _advancedComponent;
		
		/// <summary>
		/// Parallel to _attributeLabelList: index i holds the child "Label" of AttrLabel{i}.
		/// </summary>
		private List<UILabel> _attAddList;
		
		private List<UILabel> _attributeLabelList;

		private GameObject _attrOpenButton;

		/// <summary>
		/// Hidden by zero scale while AttrGroupPanel is open, not deactivated.
		/// </summary>
		private Transform _drow;

		private HeroInfo _heroInfo;

		public override void Awake()
		{
			_infoPanel = transform.Find ("InfoPanel").GetComponent<UIPanel> ();
			_infoPanel.addOrder = 6;
			Transform heroTitle = _infoPanel.transform.Find("HeroTitle");
			_starSelector = heroTitle.Find("Star").AddComponent<CommonIconHeroStar>();
			_nameLabel = heroTitle.Find("NameLabel").GetComponent<UILabel>();
			_campSprite = heroTitle.Find("CampSprite").GetComponent<UISprite>();
			_proSprite = heroTitle.Find("ProSprite").GetComponent<UISprite>();
			Transform heroLocationGrid = heroTitle.Find("Grid");
			for (int i = 0; i < heroLocationGrid.childCount; i++)
			{
				_locations.Add(heroLocationGrid.GetChild(i).GetComponent<UILabel>());
			}
			_dragClickCollider = _infoPanel.transform.Find("DragClickCollider").gameObject;
			_showModel = transform.Find("NewModel").AddComponent<UIModelView>();
			Transform heroDetail = _infoPanel.transform.Find("HeroInfoGroup");
			_levelLabel = heroDetail.Find("LevelLabel").GetComponent<UILabel>();
			_fightLabel = heroDetail.Find("FightLabel").GetComponent<UILabel>();
			_drow = heroDetail.Find("Drow");
			Transform attrTransform = _drow.Find("Attr/AttrGrid");
			_attributeLabelList = new List<UILabel>();
			_attAddList = new List<UILabel>();
			for (int i = 0; i < attrTransform.childCount; i++)
			{
				// Children must be named AttrLabel0 up to AttrLabel(childCount-1); a missing name
				// makes the lookup fail before GetComponent.
				UILabel attr = attrTransform.Find("AttrLabel" + i).GetComponent<UILabel>();
				_attAddList.Add(attr.transform.Find("Label").GetComponent<UILabel>());
				_attributeLabelList.Add(attr);
            }

			_advancedComponent = _drow.Find("AdvancedUp/Advanced").AddComponent<AdvancedComponent>();

			_attrOpenButton = _drow.Find("AttrOpenButton").gameObject;
			Transform skillTransform = _drow.Find("Skill");
			for (int i = 0; i < skillTransform.childCount; i++)
			{
				// Same naming rule as the attributes: Icon0 up to Icon(childCount-1).
				_skillList.Add(skillTransform.Find("Icon" + i).AddComponent<HeroSkillItemShow>());
			}
		}

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="heroInfo">英雄数据</param>
		public void Init(HeroInfo heroInfo)
		{
			_heroInfo = heroInfo;

			// A null hero stops here, but _heroInfo is already null, so later clicks on the model
			// or the attribute button do nothing while the old display stays.
			if (_heroInfo == null)
			{
				return;
			}
			
			ShowHeroInfo();
			RefreshSkill();
			RefreshHeroInfo();
		}

		private void ShowHeroInfo()
		{
			_isSkillPaly = false;
			_nameLabel.text = _heroInfo.name;

			_campSprite.spriteName = UIUtil.GetCommonIconCamp(_heroInfo.definition.camp);

			_proSprite.spriteName = UIUtil.GetCommonIconProfessionNoBg(_heroInfo.definition.profession);

			// i is shared by both loops: with 3 labels and 2 locations, labels 0 and 1 are filled,
			// the loop breaks at i = 2 and the second loop hides label 2; with no location array
			// all labels are hidden.
			int i = 0;
			if (_heroInfo.definition.location != null)
			{
				for (; i < _locations.Count; i++)
				{
					if (i >= _heroInfo.definition.location.Length)
					{
						break;
					}
				
					_locations[i].gameObject.SetActive(true);
					_locations[i].text = _heroInfo.definition.location[i];
				}
			}

			for (int j = i; j < _locations.Count; j++)
			{
				_locations[j].gameObject.SetActive(false);
			}
			_starSelector.Init(_heroInfo.rank);
			// Removing before adding keeps a repeated Init from subscribing the handler twice.
			_showModel.OnLoadComplete -= OnLoadComplete;
			_showModel.OnLoadComplete += OnLoadComplete;

			_showModel.InitNew(_heroInfo, 150, "idle");
			_isSkillPaly = false;
		}

		private void RefreshSkill()
		{
			// i counts the filled icon slots apart from j, because entries with skillId 0 are
			// skipped without using a slot, and skills beyond the slot count are dropped.
			int i = 0;
			HeroRankUpDefinition rankUpDef = _heroInfo.rankDef;
			if (rankUpDef != null)
			{
				int openIndex = ProjectDefined.GetInstance().GetSkillOpenIndexAdvanced(_heroInfo.advanced);
				for (int j = 0; j < rankUpDef.skillList.Count; j++)
				{
					HeroRankSkillDefinition skillDef = rankUpDef.skillList[j];
					if (i < _skillList.Count && skillDef.skillId != 0)
					{
						_skillList[i].gameObject.SetActive(true);
						// For an active hero the second argument is true only when the skill's
						// index is at most openIndex, which comes from the advanced level; when
						// isActive is false it is always true.
						if (_heroInfo.isActive)
						{
							if ((int) skillDef.index <= openIndex)
							{
								_skillList[i].Init(SkillDefined.GetInstance().GetSkillDefinition(skillDef.skillId, _heroInfo.skinId), true, skillDef.index, 90, _heroInfo.unitId);
							}
							else
							{
								_skillList[i].Init(SkillDefined.GetInstance().GetSkillDefinition(skillDef.skillId, _heroInfo.skinId), false, skillDef.index, 90, _heroInfo.unitId);
							}
						}
						else
						{
							_skillList[i].Init(SkillDefined.GetInstance().GetSkillDefinition(skillDef.skillId, _heroInfo.skinId), true, skillDef.index, 90, _heroInfo.unitId);
						}

						i++;
					}
				}
			}

			// Hides the slots that were not filled in this pass.
			for (int j = i; j < _skillList.Count; j++)
			{
				_skillList[j].gameObject.SetActive(false);
			}
		}

		private void RefreshHeroInfo()
		{
			// The UnitParam is borrowed from the pool, filled from the hero's unit, rank, level
			// and advanced data, and used for both the attribute labels and the fight power before
			// it goes back at the end; it must not be touched after PutObject.
			UnitParam unitParam = PoolCache.GetObject<UnitParam>();
			CreateUnitParam.CreateUnitParamAfferent(unitParam, _heroInfo.unitId, _heroInfo.definition, _heroInfo.rankDef, _heroInfo.rankDef.dataDefinition, _heroInfo.level, _heroInfo.rank, _heroInfo.advanced,            null);
			HeroUtil.GetHeroProDes(_attAddList, _attributeLabelList, unitParam, HotfixHeroUtil.MainHeroNewShow);
			
			_advancedComponent.ShowAdvancedByMaxLevel(_heroInfo.unitId, _heroInfo.advancedShow, _heroInfo.rankDef.levelMax, _heroInfo.rank);
			

			int benefitFightPower =UnitCalculateUtil.GetFightPower(unitParam);
			_fightLabel.text = benefitFightPower.ToString();
			PoolCache.PutObject<UnitParam>(unitParam);

			HeroRankUpDefinition rankUpDef = _heroInfo.rankDef;
			// Level is shown as current over maximum, the maximum coloured yellow, for example
			// 45/60.
			_levelLabel.text = string.Format("{0}/{1}", _heroInfo.level,TextColorUtil.GetYellow(rankUpDef.levelMax.ToString()));
		}

		

		private void OnLoadComplete(GameObject obj)
		{
			// Detaches itself so it runs once per load; ShowHeroInfo attaches it again for the
			// next model.
			_showModel.OnLoadComplete -= OnLoadComplete;
			_heroUnit = _showModel.unit.AddComponent<HeroGetUnit>();
			_heroUnit.Initialize();
		}

		private void OnModelClick(GameObject go)
		{
			TryShowAnimator();
		}

		private void TryShowAnimator()
		{
			// Clicks are ignored while a skill is still playing.
			if (_isSkillPaly)
			{
				return;
			}
			if (_heroInfo != null && _heroUnit != null  && _heroUnit.animator != null)
			{
				_heroUnit.Skill(_heroInfo.rankDef.bigSkillId , _heroInfo.skinId);
				_isSkillPaly = true;
				// Remove then add keeps a single registration of the per-frame check.
				Tick.RemoveFrameLateInvoke(AddFrameLateInvoke);
				Tick.AddFrameLateInvoke(AddFrameLateInvoke);
			}
		}

		private void AddFrameLateInvoke()
		{
			if (_isSkillPaly)
			{
				if (_heroUnit != null && _heroUnit.animator != null)
				{
					// When the current entry on track 0 reports complete, the model goes back to
					// idle and polling stops.
					if (_heroUnit.animator.state.GetCurrent(0).IsComplete)
					{
						_heroUnit.Idle();
						_isSkillPaly = false;
						Tick.RemoveFrameLateInvoke(AddFrameLateInvoke);
					}
				}
				else
				{
					// If the unit or its animator is gone, the flag is cleared and polling stops,
					// so it cannot block later clicks.
					_isSkillPaly = false;
					Tick.RemoveFrameLateInvoke(AddFrameLateInvoke);
				}
			}
			else
			{
				Tick.RemoveFrameLateInvoke(AddFrameLateInvoke);
			}
		}
		
		public override void OnDestory()
		{
		
		}

		public override void OnDisable()
		{
			UIEventListener.Get(_dragClickCollider).onClick -= OnModelClick;
			UIEventListener.Get(_attrOpenButton).onClick -= OnOpenAttrClick;
			UIManager.RemoveEventListener("AttrGroupPanel", "OnClose", OnMessageClose);
			// Also stops the late-frame check, so none runs while the panel is disabled.
			Tick.RemoveFrameLateInvoke(AddFrameLateInvoke);
		}

		public override void OnEnable()
		{
			UIEventListener.Get(_dragClickCollider).onClick += OnModelClick;
			UIEventListener.Get(_attrOpenButton).onClick += OnOpenAttrClick;
			UIManager.AddEventListener("AttrGroupPanel", "OnClose", OnMessageClose);
		}
		
		private void OnOpenAttrClick(GameObject go)
		{
			if (_heroInfo == null)
			{
				return;
			}
			// Zero scale hides the group while keeping it active; OnMessageClose sets the scale
			// back to one.
			_drow.transform.localScale = Vector3.zero;
			UIManager.ShowModule("AttrGroupPanel", _heroInfo);
		}
		
		private void OnMessageClose(object obj)
		{
			_drow.transform.localScale = Vector3.one;
		}
		
		public override void Start()
		{
		
		}
	}
}
