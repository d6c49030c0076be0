/*
 * Splits a stack of equipment into display entries for a selection list and sets the list title
 * from the equipment part. AddInscriptionArtifact turns each inscription in the group into its own
 * single-count copy in exList, up to the stack count. Any count left over goes into equipList as
 * one plain entry.
 */
namespace Dalnoro.Hotfix
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Dalnoro.App.Property;
    using Dalnoro.App.UI;
    using Dalnoro.Defined;
    using Dalnoro.Module;
    using wxb;

    [ReplaceType(typeof(EquipSelectPanel))]
    [AutoInitAndRelease]
    class HotEquipSelectPanel
    {
        /// <summary>
        /// Example: with equipInfo.count 5 and two inscriptions in groupInfo.dict, exList gets two
        /// copies with count 1 and equipList gets one copy with count 3.
        /// </summary>
        private static void AddInscriptionArtifact(EquipInfo wearInfo, List<EquipInfo> equipList, List<EquipInfo> exList, EquipInfo equipInfo, EquipInscriptionGroupInfo groupInfo)
        {
            long count = 0;
            var valueList = groupInfo.GetListAndSort();
            foreach (var inscriptionInfo in valueList)
            {
                // Stops once as many copies as the stack holds have been made, so exList never
                // gets more entries than equipInfo.count.
                if (count < equipInfo.count)
                {
                    EquipInfo copy = EquipInfo.CopyValueOnly(equipInfo);
                    copy.count = 1;
                    HotEquipInfoUtil.SetEquipInscriptionInfo(copy, inscriptionInfo);
                    exList.Add(copy);
                    ++count;
                }
                else
                {
                    break;
                }
            }

            if (equipInfo.count > groupInfo.dict.Count)
            {
                // The plain remainder is skipped only when the worn item has the same equipId and
                // carries no inscription.
                if (wearInfo == null || wearInfo.equipId != equipInfo.equipId || HotEquipInfoUtil.GetEquipInscriptionInfo(wearInfo) != null)
                {
                    EquipInfo normal = EquipInfo.CopyValueOnly(equipInfo);
                    normal.count = equipInfo.count - groupInfo.dict.Count;
                    equipList.Add(normal);
                }
            }
        }

        /// <summary>
        /// Part 5 and part 6 get their own title text, and every other part falls back to the
        /// general text.
        /// </summary>
        private static void HotfixSetTitle(int part, UILabel titleLabel)
        {
            switch (part)
            {
                case 5:
                    {
                        titleLabel.text = LangDefined.GetText("选择法宝");
                        break;
                    }
                case 6:
                    {
                        titleLabel.text = LangDefined.GetText("选择神器");
                        break;
                    }
                default:
                    {
                        titleLabel.text = LangDefined.GetText("选择装备");
                        break;
                    }
            }
        }
    }
}
