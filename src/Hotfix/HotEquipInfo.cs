/*
 * Attaches equipment inscription data to EquipInfo and ItemGetInfo objects through their
 * emptyHotObject dictionaries. The replaced EquipInfo.ParseExtend builds an inscription group and
 * a single inscription from the proto object, and stores them with the setters of
 * HotEquipInfoUtil. Those extension methods keep the group under the key "InscriptionGroup" and
 * the single inscription under "Inscription", creating the dictionary on first write. The icon and
 * rank helpers derive their values from the stored single inscription's defList.
 */
using Qingame.Sproto;
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(EquipInfo))]
    class HotEquipInfo
    {
        [ReplaceFunction]
        private static void ParseExtend(EquipInfo info, SpObject spObject, string commandId)
        {
            //生成铭文组
            EquipInscriptionGroupInfo groupInfo = EquipInscriptionGroupInfo.CreateFromProto(spObject, info.equipId);
            // A null result leaves any earlier stored value in place rather than clearing it.
            if (groupInfo != null)
            {
                info.SetEquipInscriptionGroupInfo(groupInfo);
            }

            EquipInscriptionInfo inscrioptionInfo = EquipInscriptionInfo.CreateFromProtoHero(spObject, info.equipId);
            if (inscrioptionInfo != null)
            {
                info.SetEquipInscriptionInfo(inscrioptionInfo);
            }
        }
    }

    public static class HotEquipInfoUtil
    {
        /// <summary>
        /// 获取装备铭文的icon
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static uint GetEquipInscriptionIcon(this EquipInfo info)
        {
            // Returns the icon of the entry with the highest stoneId among entries with a nonzero
            // changeIcon. Example: entries (stone 5, icon 0), (stone 3, icon 7) and (stone 4, icon
            // 9) give 9. Because the comparison is strict and min starts at 0, ties keep the
            // earlier entry and entries with stoneId 0 are never chosen; no match gives 0.
            EquipInscriptionInfo inscrioptionInfo = info.GetEquipInscriptionInfo();
            uint min = 0;
            uint icon = 0;
            if (inscrioptionInfo != null)
            {
                List<ArtifactEnhanceDefinition> defList = inscrioptionInfo.defList;
                if (defList != null)
                    for (int i = 0; i < defList.Count; i++)
                    {
                        if (defList[i].changeIcon != 0 && defList[i].stoneId > min)
                        {
                            min = defList[i].stoneId;
                            icon = defList[i].changeIcon;
                        }
                    }
            }
            return icon;
        }

        /// <summary>
        /// 获取装备铭文的罕见度
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static byte GetEquipInscriptionRank(this EquipInfo info)
        {
            // Takes the highest enhanceId in defList. For example, a highest id of 3 returns 13,
            // while no inscription or all-zero ids return 0.
            EquipInscriptionInfo inscrioptionInfo = info.GetEquipInscriptionInfo();
            byte enhanceId = 0;
            if (inscrioptionInfo != null)
            {
                List<ArtifactEnhanceDefinition> defList = inscrioptionInfo.defList;
                if (defList != null)
                    for (int i = 0; i < defList.Count; i++)
                    {
                        if (defList[i].enhanceId > enhanceId)
                        {
                            enhanceId = defList[i].enhanceId;
                        }
                    }
                if (enhanceId != 0)
                {
                    enhanceId += 10;//兼容原来的99 -10代表铭文
                }
            }
            return enhanceId;
        }

        /// <summary>
        /// 获取一组铭文信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static EquipInscriptionGroupInfo GetEquipInscriptionGroupInfo(this EquipInfo info)
        {
            // Returns null when info or its dictionary is null, when the key is missing, or when
            // the stored value is of another type.
            if (info == null || info.emptyHotObject == null) return null;
            object value;
            info.emptyHotObject.TryGetValue("InscriptionGroup", out value);
            return value as EquipInscriptionGroupInfo;
        }

        /// <summary>
        /// Does nothing for a null info; otherwise it overwrites any group already stored.
        /// </summary>
        public static void SetEquipInscriptionGroupInfo(this EquipInfo info, EquipInscriptionGroupInfo groupInfo)
        {
            if (info != null)
            {
                if (info.emptyHotObject == null)
                {
                    info.emptyHotObject = new Dictionary<string, object>();
                }
                info.emptyHotObject["InscriptionGroup"] = groupInfo;
            }
        }

        /// <summary>
        /// Unlike the setters, this method assumes info is not null.
        /// </summary>
        public static void ClearEquipInscriptionGroupInfo(this EquipInfo info)
        {
            if (info.emptyHotObject != null)
            {
                info.emptyHotObject.Remove("InscriptionGroup");
            }
        }

        /// <summary>
        /// 获取单条铭文信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static EquipInscriptionInfo GetEquipInscriptionInfo(this EquipInfo info)
        {
            if (info == null || info.emptyHotObject == null) return null;
            object value;
            info.emptyHotObject.TryGetValue("Inscription", out value);
            return value as EquipInscriptionInfo;
        }

        public static void SetEquipInscriptionInfo(this EquipInfo info, EquipInscriptionInfo inscriptionInfo)
        {
            if (info != null)
            {
                if (info.emptyHotObject == null)
                {
                    info.emptyHotObject = new Dictionary<string, object>();
                }
                info.emptyHotObject["Inscription"] = inscriptionInfo;
            }
        }
        

        /// <summary>
        /// Reads the same "Inscription" key, but from an ItemGetInfo's own dictionary.
        /// </summary>
        public static EquipInscriptionInfo GetItemGetInfoInscriptionInfo(this ItemGetInfo info)
        {
            if (info == null || info.emptyHotObject == null) return null;
            object value;
            info.emptyHotObject.TryGetValue("Inscription", out value);
            return value as EquipInscriptionInfo;
        }

        public static void SetItemGetInfoInscriptionInfo(this ItemGetInfo info, EquipInscriptionInfo inscriptionInfo)
        {
            if (info != null)
            {
                if (info.emptyHotObject == null)
                {
                    info.emptyHotObject = new Dictionary<string, object>();
                }
                info.emptyHotObject["Inscription"] = inscriptionInfo;
            }
        }

        /// <summary>
        /// Like the group clear, this method expects a non-null info.
        /// </summary>
        public static void ClearEquipInscriptionInfo(this EquipInfo info)
        {
            if (info.emptyHotObject != null)
            {
                info.emptyHotObject.Remove("Inscription");
            }
        }
    }
}
