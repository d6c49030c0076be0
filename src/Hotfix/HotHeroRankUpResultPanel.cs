/*
 * Sets up and fills the hero rank-up result panel. Awake calls the base BaseAwake and then wires
 * the panel's private fields through reflection: index-aligned label lists for the attribute rows,
 * two star icons, a background loader and hotfix-driven skill items. ShowInfo reads the hero's
 * rank, shows the old and new stars, and computes fixed attributes at the previous and the current
 * rank. It then fills the skill slots and three attribute rows, choosing energize or normal
 * content by rank. Each SetAttribute overload writes one row as the current value, the name, and
 * the next value with its gain.
 */
using System;
using System.Collections.Generic;
using Qingame.Collections;
using Qingame.Sproto;
using Qingame.Utils;
using Qingame.Utils.Pool;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.App.Unit;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;


namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroRankUpResultPanel))]
	internal class HotHeroRankUpResultPanel
	{
		[ReplaceFunction]
		public static void Awake(HeroRankUpResultPanel panel)
		{
			ClassPrivateTool.CallPrivateMethod(panel, typeof(BaseAdaptiveMaskPanel), "BaseAwake");
			panel.maskClickClose = false;
			ClassPrivateTool.SetPrivateField(panel, "_isOpenTweenScale", true);
			panel.maskAlpha = 0.6f;
			panel.maskDepth = 1;
			UIPanel topPanel = panel.transform.Find("TopPanel").GetComponent<UIPanel>();
			topPanel.addOrder = 4;
			// _nameLabelList is taken from the panel and appended to, while the pre and next lists
			// are new; after the loop all three hold one entry per row in the same order, which
			// SetAttribute relies on when it indexes them.
			List<UILabel> nameLabels = ClassPrivateTool.GetPrivateField(panel, "_nameLabelList") as List<UILabel>;
			List<UILabel> growPreLabels = new List<UILabel>();
			ClassPrivateTool.SetPrivateField(panel, "_growPreLabelList", growPreLabels);
			List<UILabel> growNextLabels = new List<UILabel>();
			ClassPrivateTool.SetPrivateField(panel, "_growNextLabelList", growNextLabels);
			List<GameObject> proGroups = new List<GameObject>();
			ClassPrivateTool.SetPrivateField(panel, "_proGroupList", proGroups);
			GameObject infoObject = topPanel.transform.Find("Info").gameObject;
			ClassPrivateTool.SetPrivateField(panel, "_info", infoObject);
			GameObject proGroup = topPanel.transform.Find("ProGroup").gameObject;
			ClassPrivateTool.SetPrivateField(panel, "_proGroup", proGroup);
			// Expects the ProGroup children to be named AttributeLabel0 upward, one per child;
			// each row's own label holds the name, its Label child the current value and its
			// NextLabel child the next value.
			for (int i = 0; i < proGroup.transform.childCount; i++)
			{
				Transform attributeLabel = proGroup.transform.Find("AttributeLabel" + i);
				proGroups.Add(attributeLabel.gameObject);
				nameLabels.Add(attributeLabel.GetComponent<UILabel>());
				growPreLabels.Add(attributeLabel.Find("Label").GetComponent<UILabel>());
				growNextLabels.Add(attributeLabel.Find("NextLabel").GetComponent<UILabel>());
			}
			if (panel.transform.Find("Effect") != null)
			{
				// The Effect child is optional; when present it starts hidden and is stored in
				// _effect.
				GameObject effect = panel.transform.Find("Effect").gameObject;
				effect.SetActive(value: false);
				ClassPrivateTool.SetPrivateField(panel, "_effect", effect);
			}
			CommonIconHeroStar starLater = infoObject.transform.Find("QualityChange/Later").AddComponent<CommonIconHeroStar>();
			CommonIconHeroStar starOriginal = infoObject.transform.Find("QualityChange/Original").AddComponent<CommonIconHeroStar>();
			ClassPrivateTool.SetPrivateField(panel, "_starLater", starLater);
			ClassPrivateTool.SetPrivateField(panel, "_starOriginal", starOriginal);
			UIDynamicLoader bgLoader = panel.transform.AddComponent<UIDynamicLoader>();
			// Loads from the "Dynamic/Bg" path, built by interpolation, with the hero star-up
			// background id.
			bgLoader.Init($"{"Dynamic"}/{"Bg"}", DynamicBgFixedId.HeroStarUp);
			bgLoader.offsetOrder = 1;
			ClassPrivateTool.SetPrivateField(panel, "_loader", bgLoader);
			Transform skillGrid = panel.transform.Find("TopPanel/Skill/Grid");
			// Each skill slot swaps its HeroSkillItem for a HotfixItem running
			// HeroRankUpSkillShowItem, whose panel ShowInfo casts and fills; Unity's
			// Object.Destroy takes effect at the end of the frame.
			for (int j = 0; j < skillGrid.transform.childCount; j++)
			{
				UnityEngine.Object.Destroy(skillGrid.GetChild(j).GetComponent<HeroSkillItem>());
				skillGrid.GetChild(j).AddComponent<HotfixItem>().InitWithHotfixName("HeroRankUpSkillShowItem");
			}
			UITweener[] tweens = panel.transform.GetComponentsInChildren<UITweener>();
			ClassPrivateTool.SetPrivateField(panel, "_tweens", tweens);
		}
		[ReplaceFunction]
		public static void ShowInfo(HeroRankUpResultPanel panel)
		{
			HeroInfo heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as  HeroInfo;
			CommonIconHeroStar starOriginal = ClassPrivateTool.GetPrivateField(panel, "_starOriginal") as CommonIconHeroStar;
			CommonIconHeroStar starLater = ClassPrivateTool.GetPrivateField(panel, "_starLater") as CommonIconHeroStar;
			List<GameObject> proGroups = ClassPrivateTool.GetPrivateField(panel, "_proGroupList") as List<GameObject>;
			ClassPrivateTool.GetPrivateField(panel, "_skillItems");
			UILabel skillTitleLabel = panel.transform.Find("TopPanel/Skill/Title/Label").GetComponent<UILabel>();
			// The previous rank is one below the current one; e.g. rank 4 shows 3 stars in
			// Original and 4 in Later.
			byte star = (byte)(heroInfo.rank - 1);
			starOriginal.Init(star);
			starLater.Init(heroInfo.rank);
			// One pooled UnitParam yields both attribute tables, first at the previous rank and
			// then at the current rank, and it goes back to the pool afterwards.
			UnitParam unitParam = PoolCache.GetObject<UnitParam>();
			CreateUnitParam.CreateMyUnitParamAllAttr(unitParam, heroInfo);
			unitParam.rank = star;
			DoubleTable fightAttribute = UnitAttributeUtil.CreateFixedAttribute(unitParam);
			unitParam.rank = heroInfo.rank;
			DoubleTable nextFightAttribute = UnitAttributeUtil.CreateFixedAttribute(unitParam);
			PoolCache.PutObject(unitParam);
			// All attribute rows are hidden before the branches below write the row texts.
			for (int i = 0; i < proGroups.Count; i++)
			{
				proGroups[i].SetActive(value: false);
			}
			HeroRankUpDefinition rankDef = heroInfo.rankDef;
			Transform skillGrid = panel.transform.Find("TopPanel/Skill/Grid");
			GameObject wordsTitle = panel.transform.Find("Title/Words").gameObject;
			GameObject energizeTitle = panel.transform.Find("Title/Energize").gameObject;
			// At or above EnergizeStar, the slots show the rank's energize skills with their
			// levels hidden; slots beyond the array, or every slot if the array is null, are
			// hidden. E.g. two energize skills and three slots hide the third.
			if (heroInfo.rank >= HeroStar.EnergizeStar)
			{
				skillTitleLabel.text = LangDefined.GetText("解锁天赋");
				uint[] energizeSkills = rankDef.energizeSkills;
				for (int j = 0; j < skillGrid.transform.childCount; j++)
				{
					HeroRankUpSkillShowItem heroRankUpSkillShowItem = skillGrid.GetChild(j).GetComponent<HotfixItem>().panel as HeroRankUpSkillShowItem;
					heroRankUpSkillShowItem.gameObject.SetActive(value: true);
					if (energizeSkills != null && j < energizeSkills.Length)
					{
						heroRankUpSkillShowItem.Init(SkillDefined.GetInstance().GetSkillDefinition(energizeSkills[j], heroInfo.skinId));
						heroRankUpSkillShowItem.HideLevel();
					}
					else
					{
						heroRankUpSkillShowItem.gameObject.SetActive(value: false);
					}
				}
				wordsTitle.gameObject.SetActive(value: false);
				energizeTitle.gameObject.SetActive(value: true);
				// Looks up the definition one rank below. When it exists, the first row shows the
				// level cap change and hp and atk follow; otherwise the rows are hp, atk and
				// speed.
				HeroRankUpDefinition rankUpDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(rankDef.uintId, (byte)(rankDef.rank - 1));
				if (rankUpDef != null)
				{
					SetAttribute(panel, 0, LangDefined.GetText("等级上限"), rankUpDef.levelMax, rankDef.levelMax);
					SetAttribute(panel, 1, "hp", fightAttribute, nextFightAttribute);
					SetAttribute(panel, 2, "atk", fightAttribute, nextFightAttribute);
				}
				else
				{
					SetAttribute(panel, 0, "hp", fightAttribute, nextFightAttribute);
					SetAttribute(panel, 1, "atk", fightAttribute, nextFightAttribute);
					SetAttribute(panel, 2, "speed", fightAttribute, nextFightAttribute);
				}
			}
			else
			{
				// Below EnergizeStar, each slot shows the matching entry of the rank's skillList
				// and the rest are hidden; the words title replaces the energize title.
				skillTitleLabel.text = LangDefined.GetText("技能提升");
				for (int k = 0; k < skillGrid.transform.childCount; k++)
				{
					HeroRankUpSkillShowItem heroRankUpSkillShowItem = skillGrid.GetChild(k).GetComponent<HotfixItem>().panel as HeroRankUpSkillShowItem;
					heroRankUpSkillShowItem.gameObject.SetActive(value: true);
					if (rankDef != null && k < heroInfo.rankDef.skillList.Count)
					{
						heroRankUpSkillShowItem.Init(SkillDefined.GetInstance().GetSkillDefinition(heroInfo.rankDef.skillList[k].skillId, heroInfo.skinId));
					}
					else
					{
						heroRankUpSkillShowItem.gameObject.SetActive(value: false);
					}
				}
				wordsTitle.gameObject.SetActive(value: true);
				energizeTitle.gameObject.SetActive(value: false);
				SetAttribute(panel, 0, "hp", fightAttribute, nextFightAttribute);
				SetAttribute(panel, 1, "atk", fightAttribute, nextFightAttribute);
				SetAttribute(panel, 2, "speed", fightAttribute, nextFightAttribute);
			}
			// Repositions the grid after slots were shown or hidden, so that the visible items are
			// laid out together.
			if (skillGrid != null)
			{
				skillGrid.GetComponent<UIGrid>().Reposition();
			}
		}

		[ReplaceFunction]
		private static void OnDisable(HeroRankUpResultPanel panel)
		{
            __Hotfix_OnDisable.Invoke(panel);
			PropertyManager.ShowItemList("", 1);
		}

		private static void SetAttribute(HeroRankUpResultPanel panel, int index, string attrName, DoubleTable fightAttribute, DoubleTable nextFightAttribute)
		{
			List<UILabel> growPreLabels = ClassPrivateTool.GetPrivateField(panel, "_growPreLabelList") as List<UILabel>;
			List<UILabel> nameLabels = ClassPrivateTool.GetPrivateField(panel, "_nameLabelList")  as List<UILabel>;
			List<UILabel> growNextLabels = ClassPrivateTool.GetPrivateField(panel, "_growNextLabelList") as List<UILabel>;
			// Both values are floored before display, and the gain is their difference as an int;
			// e.g. 1234.7 and 1300.2 show 1234 and "1300 (+66)".
			double currentValue = Math.Floor(fightAttribute.GetValue(attrName));
			growPreLabels[index].text = currentValue.ToString();
			nameLabels[index].text = AttributeDefined.GetInstance().GetName(attrName);
			double nextValue = Math.Floor(nextFightAttribute.GetValue(attrName));
			int gain = (int)(nextValue - currentValue);
			growNextLabels[index].text = nextValue.ToString() + " (+" + gain + ")";
		}
		private static void SetAttribute(HeroRankUpResultPanel panel, int index, string attrName, uint levelOld, uint level)
		{
			List<UILabel> growPreLabels = ClassPrivateTool.GetPrivateField(panel, "_growPreLabelList") as List<UILabel>;
			List<UILabel> nameLabels = ClassPrivateTool.GetPrivateField(panel, "_nameLabelList") as List<UILabel>;
			List<UILabel> growNextLabels = ClassPrivateTool.GetPrivateField(panel, "_growNextLabelList") as List<UILabel>;
			// In the level cap row the name is shown as given and the gain is level minus
			// levelOld; e.g. 60 and 70 show 60 and "70 (+10)".
			growPreLabels[index].text = levelOld.ToString();
			nameLabels[index].text = attrName;
			growNextLabels[index].text = level.ToString() + " (+" + (level - levelOld) + ")";
		}

		private static wxb.Hotfix __Hotfix_Awake;
		private static wxb.Hotfix __Hotfix_OnDisable;
		private static wxb.Hotfix __Hotfix_ShowInfo;
	}
}
