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
	/// <summary>
	/// Builds the rank-up result panel entirely in hotfix code: attribute rows, star icons,
	/// background loader and skill slots.
	/// </summary>
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroRankUpResultPanel))]
	internal class HotHeroRankUpResultPanel
	{
		[ReplaceFunction]
		public static void Awake(HeroRankUpResultPanel panel)
		{
			// Calls the base class BaseAwake instead of the original Awake. Everything the
			// original Awake set up must therefore be done here.
			ClassPrivateTool.CallPrivateMethod(panel, typeof(BaseAdaptiveMaskPanel), "BaseAwake");
			panel.maskClickClose = false;
			ClassPrivateTool.SetPrivateField(panel, "_isOpenTweenScale", true);
			panel.maskAlpha = 0.6f;
			panel.maskDepth = 1;
			UIPanel component = panel.transform.Find("TopPanel").GetComponent<UIPanel>();
			component.addOrder = 4;
			// _nameLabelList must already exist and is appended to. The other three lists are new.
			// All four are filled in the same order, so index i is the same row in each.
			List<UILabel> privateField = ClassPrivateTool.GetPrivateField(panel, "_nameLabelList") as List<UILabel>;
			List<UILabel> list = new List<UILabel>();
			ClassPrivateTool.SetPrivateField(panel, "_growPreLabelList", list);
			List<UILabel> list2 = new List<UILabel>();
			ClassPrivateTool.SetPrivateField(panel, "_growNextLabelList", list2);
			List<GameObject> list3 = new List<GameObject>();
			ClassPrivateTool.SetPrivateField(panel, "_proGroupList", list3);
			GameObject gameObject = component.transform.Find("Info").gameObject;
			ClassPrivateTool.SetPrivateField(panel, "_info", gameObject);
			GameObject gameObject2 = component.transform.Find("ProGroup").gameObject;
			ClassPrivateTool.SetPrivateField(panel, "_proGroup", gameObject2);
			// Children must be named AttributeLabel0 through AttributeLabel(childCount-1), each
			// with Label and NextLabel children. A missing name throws.
			for (int i = 0; i < gameObject2.transform.childCount; i++)
			{
				Transform transform = gameObject2.transform.Find("AttributeLabel" + i);
				list3.Add(transform.gameObject);
				privateField.Add(transform.GetComponent<UILabel>());
				list.Add(transform.Find("Label").GetComponent<UILabel>());
				list2.Add(transform.Find("NextLabel").GetComponent<UILabel>());
			}
			// The effect is optional and starts hidden.
			if (panel.transform.Find("Effect") != null)
			{
				GameObject gameObject3 = panel.transform.Find("Effect").gameObject;
				gameObject3.SetActive(value: false);
				ClassPrivateTool.SetPrivateField(panel, "_effect", gameObject3);
			}
			CommonIconHeroStar commonIconHeroStar = gameObject.transform.Find("QualityChange/Later").AddComponent<CommonIconHeroStar>();
			CommonIconHeroStar commonIconHeroStar2 = gameObject.transform.Find("QualityChange/Original").AddComponent<CommonIconHeroStar>();
			ClassPrivateTool.SetPrivateField(panel, "_starLater", commonIconHeroStar);
			ClassPrivateTool.SetPrivateField(panel, "_starOriginal", commonIconHeroStar2);
			UIDynamicLoader uIDynamicLoader = panel.transform.AddComponent<UIDynamicLoader>();
			// The path is "Dynamic/Bg".
			uIDynamicLoader.Init($"{"Dynamic"}/{"Bg"}", DynamicBgFixedId.HeroStarUp);
			uIDynamicLoader.offsetOrder = 1;
			ClassPrivateTool.SetPrivateField(panel, "_loader", uIDynamicLoader);
			Transform transform2 = panel.transform.Find("TopPanel/Skill/Grid");
			// Each slot's HeroSkillItem is swapped for a HotfixItem hosting
			// HeroRankUpSkillShowItem. ShowInfo reaches that item through its panel property.
			for (int j = 0; j < transform2.transform.childCount; j++)
			{
				UnityEngine.Object.Destroy(transform2.GetChild(j).GetComponent<HeroSkillItem>());
				transform2.GetChild(j).AddComponent<HotfixItem>().InitWithHotfixName("HeroRankUpSkillShowItem");
			}
			// Collected last, so it includes components added above.
			UITweener[] tweens = panel.transform.GetComponentsInChildren<UITweener>();
			ClassPrivateTool.SetPrivateField(panel, "_tweens", tweens);
		}
		[ReplaceFunction]
		public static void ShowInfo(HeroRankUpResultPanel panel)
		{
			HeroInfo privateField = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as  HeroInfo;
			CommonIconHeroStar commonIconHeroStar = ClassPrivateTool.GetPrivateField(panel, "_starOriginal") as CommonIconHeroStar;
			CommonIconHeroStar commonIconHeroStar2 = ClassPrivateTool.GetPrivateField(panel, "_starLater") as CommonIconHeroStar;
			List<GameObject> privateField2 = ClassPrivateTool.GetPrivateField(panel, "_proGroupList") as List<GameObject>;
			ClassPrivateTool.GetPrivateField(panel, "_skillItems");
			UILabel component = panel.transform.Find("TopPanel/Skill/Title/Label").GetComponent<UILabel>();
			// The hero already holds the new rank, so the old one is rank - 1. For example, rank 4
			// shows stars 3 then 4.
			byte star = (byte)(privateField.rank - 1);
			commonIconHeroStar.Init(star);
			commonIconHeroStar2.Init(privateField.rank);
			// One pooled UnitParam serves both builds. Its rank is switched between them, and it
			// goes back to the pool afterwards.
			UnitParam unitParam = PoolCache.GetObject<UnitParam>();
			CreateUnitParam.CreateMyUnitParamAllAttr(unitParam, privateField);
			unitParam.rank = star;
			DoubleTable fightAttribute = UnitAttributeUtil.CreateFixedAttribute(unitParam);
			unitParam.rank = privateField.rank;
			DoubleTable nextFightAttribute = UnitAttributeUtil.CreateFixedAttribute(unitParam);
			PoolCache.PutObject(unitParam);
			for (int i = 0; i < privateField2.Count; i++)
			{
				privateField2[i].SetActive(value: false);
			}
			HeroRankUpDefinition rankDef = privateField.rankDef;
			Transform transform = panel.transform.Find("TopPanel/Skill/Grid");
			GameObject gameObject = panel.transform.Find("Title/Words").gameObject;
			GameObject gameObject2 = panel.transform.Find("Title/Energize").gameObject;
			// At or above EnergizeStar, the panel lists energize skills and shows the Energize
			// title instead of Words.
			if (privateField.rank >= HeroStar.EnergizeStar)
			{
				component.text = LangDefined.GetText("解锁天赋");
				uint[] energizeSkills = rankDef.energizeSkills;
				for (int j = 0; j < transform.transform.childCount; j++)
				{
					HeroRankUpSkillShowItem heroRankUpSkillShowItem = transform.GetChild(j).GetComponent<HotfixItem>().panel as HeroRankUpSkillShowItem;
					heroRankUpSkillShowItem.gameObject.SetActive(value: true);
					// Slots beyond the number of energize skills are hidden.
					if (energizeSkills != null && j < energizeSkills.Length)
					{
						heroRankUpSkillShowItem.Init(SkillDefined.GetInstance().GetSkillDefinition(energizeSkills[j], privateField.skinId));
						heroRankUpSkillShowItem.HideLevel();
					}
					else
					{
						heroRankUpSkillShowItem.gameObject.SetActive(value: false);
					}
				}
				gameObject.gameObject.SetActive(value: false);
				gameObject2.gameObject.SetActive(value: true);
				// When the previous rank's definition exists, the rows are level cap, hp and atk.
				// Otherwise they are hp, atk and speed.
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
				component.text = LangDefined.GetText("技能提升");
				for (int k = 0; k < transform.transform.childCount; k++)
				{
					HeroRankUpSkillShowItem heroRankUpSkillShowItem2 = transform.GetChild(k).GetComponent<HotfixItem>().panel as HeroRankUpSkillShowItem;
					heroRankUpSkillShowItem2.gameObject.SetActive(value: true);
					// A null rankDef hides every skill slot.
					if (rankDef != null && k < privateField.rankDef.skillList.Count)
					{
						heroRankUpSkillShowItem2.Init(SkillDefined.GetInstance().GetSkillDefinition(privateField.rankDef.skillList[k].skillId, privateField.skinId));
					}
					else
					{
						heroRankUpSkillShowItem2.gameObject.SetActive(value: false);
					}
				}
				gameObject.gameObject.SetActive(value: true);
				gameObject2.gameObject.SetActive(value: false);
				SetAttribute(panel, 0, "hp", fightAttribute, nextFightAttribute);
				SetAttribute(panel, 1, "atk", fightAttribute, nextFightAttribute);
				SetAttribute(panel, 2, "speed", fightAttribute, nextFightAttribute);
			}
			if (transform != null)
			{
				transform.GetComponent<UIGrid>().Reposition();
			}
		}

		[ReplaceFunction]
		private static void OnDisable(HeroRankUpResultPanel panel)
		{
            __Hotfix_OnDisable.Invoke(panel);
			// Refreshes the item list after the original OnDisable.
			PropertyManager.ShowItemList("", 1);
		}

		private static void SetAttribute(HeroRankUpResultPanel panel, int index, string attrName, DoubleTable fightAttribute, DoubleTable nextFightAttribute)
		{
			List<UILabel> list = ClassPrivateTool.GetPrivateField(panel, "_growPreLabelList") as List<UILabel>;
			List<UILabel> privateField = ClassPrivateTool.GetPrivateField(panel, "_nameLabelList")  as List<UILabel>;
			List<UILabel> list2 = ClassPrivateTool.GetPrivateField(panel, "_growNextLabelList") as List<UILabel>;
			// Both values are floored before the gain is taken. For example, 1200.7 and 1350.2
			// show "1350 (+150)".
			double value = Math.Floor(fightAttribute.GetValue(attrName));
			list[index].text = value.ToString();
			privateField[index].text = AttributeDefined.GetInstance().GetName(attrName);
			double value2 = Math.Floor(nextFightAttribute.GetValue(attrName));
			int num = (int)(value2 - value);
			list2[index].text = value2.ToString() + " (+" + num + ")";
		}
		private static void SetAttribute(HeroRankUpResultPanel panel, int index, string attrName, uint levelOld, uint level)
		{
			List<UILabel> list = ClassPrivateTool.GetPrivateField(panel, "_growPreLabelList") as List<UILabel>;
			List<UILabel> privateField = ClassPrivateTool.GetPrivateField(panel, "_nameLabelList") as List<UILabel>;
			List<UILabel> list2 = ClassPrivateTool.GetPrivateField(panel, "_growNextLabelList") as List<UILabel>;
			list[index].text = levelOld.ToString();
			privateField[index].text = attrName;
			list2[index].text = level.ToString() + " (+" + (level - levelOld) + ")";
		}

		private static wxb.Hotfix __Hotfix_Awake;
		private static wxb.Hotfix __Hotfix_OnDisable;
		private static wxb.Hotfix __Hotfix_ShowInfo;
	}
}
