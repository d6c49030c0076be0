/*
 * Extends how a single bag slot draws itself. After the slot's own refresh, it shows or hides a
 * lock marker, and for some artifact equipment it builds and attaches inscription data before
 * re-initialising the icon. UpdateUI decides by itself whether the slot's red dot shows, reading
 * private fields through reflection helpers. OnDisable turns the icon's rarity-effect flag on
 * before the slot's own disable logic runs.
 */
using System;
using Dalnoro.App.Property;
using Dalnoro.Bag;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.App;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.Module;
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(BagItem))]
    [AutoInitAndRelease]
    class HotBagItem
    {
        private static wxb.Hotfix __Hotfix_RefreshUI;
        private static wxb.Hotfix __Hotfix_UpdateUI;
        private static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        private static void RefreshUI(BagItem source)
        {
            __Hotfix_RefreshUI.Invoke(source);
            // The marker is hidden first, so a slot whose info is not an ItemInfo ends with it
            // hidden. A slot with no LockFlag child skips both steps.
            var lockFlag = source.transform.Find("LockFlag");
            if (lockFlag != null)
                lockFlag.gameObject.SetActive(false);
            // 重写裂纹图鉴之后，将它们存到基础数据里面去
            if (source.Info is EquipInfo)
            {
                var temp = (source.Info as EquipInfo);
                // This applies only to artifact-part equips whose grow id is below TEXT_GROWID,
                // that have no EquipImage entry, and whose ArtifactBook entry is exactly the
                // string 1.
                if (temp != null && temp.definition.part == (byte)EEquipPart.Artifact &&
                    temp.definition.artifactGrowId < ArtifactEnhanceDefined.TEXT_GROWID && 
                    !temp.passHotData.ContainsKey("EquipImage") && temp.passHotData.ContainsKey("ArtifactBook") && 
                    temp.passHotData["ArtifactBook"] == "1")
                {
                    var defList = ArtifactEnhanceDefined.GetInstance().GetDefList(temp.equipId);
                    if (defList != null && defList.Count > 0)
                    {
                        // Inscription info is created only once. An equip that already has it
                        // keeps it, and its icon is not re-initialised here.
                        if (HotEquipInfoUtil.GetEquipInscriptionInfo(temp) == null)
                        {
                            var inscriptionInfo = new EquipInscriptionInfo();
                            inscriptionInfo.equipId = temp.equipId;
                            inscriptionInfo.SetArtifactBook(defList);
                            HotEquipInfoUtil.SetEquipInscriptionInfo(temp, inscriptionInfo);
                            // The icon is initialised again so that it reflects the newly attached
                            // inscription info.
                            source.Icon.Init(temp);
                        }
                    }
                }
            }
            if (source.Info is ItemInfo)
            {
                var temp = (source.Info as ItemInfo);
                if (temp != null && lockFlag != null)
                {
                    lockFlag.gameObject.SetActive(temp.IsLock());
                }
            }
        }
        
        [ReplaceFunction]
        private static void UpdateUI(BagItem source)
        {
            var _redPoint = source.GetPrivateField("_redPoint") as GameObject;
            var beiBao = source.Info;
            var item = source.GetPrivateField("_itemInfo") as ItemInfo;
            // 勾玉的小红点
            if (item != null && beiBao != null && Array.IndexOf(ProjectDefined.GetInstance().equipBoxIdList, beiBao.DataId()) != -1)
            {
                _redPoint.SetActive(HotfixPlayerPrefsUtil.GetBagItemRedShow((uint)BagPanelFlag.Other, item.itemId));
                return;
            }
            bool isShowRed = false;
            // The dot is cleared before the remaining checks, so a slot that matches none of them
            // ends with no red dot.
            _redPoint.SetActive(isShowRed);
            if (item != null && item.definition.section == (uint)EItemType.Select)
            {
                _redPoint.SetActive(HotfixPlayerPrefsUtil.GetBagItemRedShow((uint)BagPanelFlag.Other, item.itemId));
                return;
            }

            if (item != null)
            {
                // The dot needs both the item property and the stored flag. For example, a usable
                // item whose flag is cleared still falls through to the merge check.
                if (ItemDefined.GetInstance().IsCanUse(item.definition) &&
                    HotfixPlayerPrefsUtil.GetBagItemRedShow((uint)BagPanelFlag.Other, item.itemId))
                {
                    _redPoint.SetActive(true);
                    return;
                }
                if (ItemManager.IsCanMerge(item.definition) &&
                    HotfixPlayerPrefsUtil.GetBagItemRedShow((uint)BagPanelFlag.Other, item.itemId))
                {
                    _redPoint.SetActive(true);
                    return;
                }
            }
        }

        [ReplaceFunction]
        private static void OnDisable(BagItem source)
        {
            if (source.Icon != null)
            {
                // This is set before the BagItem's own OnDisable runs, so that step already sees
                // the flag as true.
                source.Icon.SetPrivateField("_isShowRarityEffect", true);
            }
            __Hotfix_OnDisable.Invoke(source);
        }
    }
}
