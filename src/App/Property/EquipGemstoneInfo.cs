/*
 * Builds gemstone records for equipment parts, either from Sproto objects or from Hashtables. Each
 * part record holds the part byte and the list of gems built from its SubList, and entries without
 * an Id are skipped. EquipGemstoneInfo loads its gemstone, item and quality definitions only when
 * they are first read and caches them. The definition and the quality definition are reloaded when
 * level changes. The 4197 and Hashtable builders create FairEquipGemestoneInfo instead, which
 * takes Index from the data and ignores Level and Exp.
 */
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.Defined;
using Dalnoro.Util;

namespace Dalnoro.App.Property
{
    public class EquipGemstonePartInfo
    {
        public byte part;
        public List<EquipGemstoneInfo> list = new List<EquipGemstoneInfo>();

        /// <summary>
        /// A missing SubList or an empty array gives a part with an empty list rather than null.
        /// </summary>
        public static EquipGemstonePartInfo InfoFromProto(SpObject sp)
        {
            EquipGemstonePartInfo curInfo = new EquipGemstonePartInfo();
            curInfo.part = sp["Part"].AsByte();

            if (sp["SubList"] != null)
            {
                var infoList = SpUtil.ToSpObjectArray(sp["SubList"]);
                if (infoList != null)
                {
                    for (int i = 0; i < infoList.Length; i++)
                    {
                        var info = infoList[i];
                        if (info["Id"] != null)
                        {
                            EquipGemstoneInfo curGemInfo = EquipGemstoneInfo.InfoFromProto(info);
                            curInfo.list.Add(curGemInfo);
                        }
                    }
                }
            }
            return curInfo;
        }
        
        /// <summary>
        /// Same walk as InfoFromProto, but each gem comes from InfoFromProto4197, so the list holds
        /// FairEquipGemestoneInfo objects fixed at their maximum level.
        /// </summary>
        public static EquipGemstonePartInfo InfoFromProto4197(SpObject sp)
        {
            EquipGemstonePartInfo curInfo = new EquipGemstonePartInfo();
            curInfo.part = sp["Part"].AsByte();

            if (sp["SubList"] != null)
            {
                var infoList = SpUtil.ToSpObjectArray(sp["SubList"]);
                if (infoList != null)
                {
                    for (int i = 0; i < infoList.Length; i++)
                    {
                        var info = infoList[i];
                        if (info["Id"] != null)
                        {
                            EquipGemstoneInfo curGemInfo = EquipGemstoneInfo.InfoFromProto4197(info);
                            curInfo.list.Add(curGemInfo);
                        }
                    }
                }
            }
            return curInfo;
        }
        
        /// <summary>
        /// Hashtable enumeration order is unspecified, so gems may come out in any order, unlike
        /// the array-based builders. Values that are not Hashtables are skipped along with entries
        /// that lack an Id.
        /// </summary>
        public static EquipGemstonePartInfo InfoFromHashTable(Hashtable eObj)
        {
            EquipGemstonePartInfo curInfo = new EquipGemstonePartInfo();
            curInfo.part = System.Convert.ToByte(eObj["Part"]);

            if (eObj["SubList"] != null)
            {
                var infoList = eObj["SubList"] as Hashtable;
                if (infoList != null)
                {
                    foreach (var key in infoList.Keys)
                    {
                        var tArr = infoList[key] as Hashtable;
                        if (tArr != null)
                        {
                            if (tArr["Id"] != null)
                            {
                                var curGemInfo = EquipGemstoneInfo.InfoFromHashTable(tArr);
                                curInfo.list.Add(curGemInfo);
                            }
                        } 
                    }
                }
            }
            return curInfo;
        }
        
    }

    public class FairEquipGemestoneInfo : EquipGemstoneInfo
    {
        /// <summary>
        /// 当前选中的第几个alist五行
        /// </summary>
        public uint index;
    }

    public class EquipGemstoneInfo
    {
        /// <summary>
        /// id
        /// </summary>
        public uint id;
        /// <summary>
        /// 当前等级
        /// </summary>
        public uint level;
        /// <summary>
        /// 当前经验
        /// </summary>
        public uint exp;
        /// <summary>
        /// 当前定义
        /// </summary>
        private GemstoneDefinition _def;
        /// <summary>
        /// 当前物品定义
        /// </summary>
        private ItemDefinition _itemDef;
        /// <summary>
        /// 最高等级
        /// </summary>
        private uint _maxLevel;
        /// <summary>
        /// 宝石品质定义
        /// </summary>
        private GemstoneQualityDefinition _qualityDef;
        /// <summary>
        /// 当前定义
        /// </summary>
        public GemstoneDefinition def
        {
            get
            {
                // The cache is keyed only on level: raising level makes the next read fetch the
                // definition for the new level.
                if (_def == null || _def.level != level)
                {
                    _def = GemstoneDefined.GetInstance().GetGemstoneDefinition(id, level);
                }
                return _def;
            }
        }

        /// <summary>
        /// 是否是最大等级
        /// </summary>
        public bool isMax
        {
            // True once level reaches maxLevel. For example, with a maximum of 5, levels 5 and
            // above count as max.
            get
            {
                if (level >= maxLevel)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// 最高等级
        /// </summary>
        public uint maxLevel
        {
            get
            {
                // Zero means not loaded yet. If GetGemstoneMax itself returns 0, the lookup runs
                // again on every read.
                if (_maxLevel == 0)
                {
                    _maxLevel = GemstoneDefined.GetInstance().GetGemstoneMax(id);
                }
                return _maxLevel;
            }
        }
        /// <summary>
        /// 定义
        /// </summary>
        public ItemDefinition itemDef
        {
            get
            {
                // Loaded once from id and never refreshed afterwards.
                if (_itemDef == null)
                {
                    _itemDef = ItemDefined.GetInstance().GetItemDefinition(id); 
                }
                return _itemDef;
            }
        }
        /// <summary>
        /// 宝石品质定义
        /// </summary>
        public GemstoneQualityDefinition qualityDef
        {
            get
            {
                // Reading def.quality goes through the def getter first, so a level change
                // refreshes both definitions here.
                if (_qualityDef == null || _qualityDef.level != level)
                {
                    _qualityDef = GemstoneDefined.GetInstance().GetGemstoneQualityDefinition(def.quality, level);
                }
                return _qualityDef;
            }
        }

        /// <summary>
        /// 创建信息
        /// </summary>
        public static EquipGemstoneInfo InfoFromProto(SpObject sp)
        {
            // A missing Level defaults to 1 and a missing Exp leaves exp at 0. Id is read without
            // a null check, and the part builders only call this for entries that have an Id.
            EquipGemstoneInfo info = new EquipGemstoneInfo();
            info.id = sp["Id"].AsUint();
            if (sp["Level"] != null)
            {
                info.level = sp["Level"].AsUint();
            }
            else
            {
                info.level = 1;
            }

            if (sp["Exp"] != null)
            {
                info.exp = sp["Exp"].AsUint();
            }

            return info;
        }
        
        /// <summary>
        /// Ignores any Level or Exp in the data. Level is taken from maxLevel, which looks up the
        /// maximum for id, so id must be set before that line.
        /// </summary>
        public static FairEquipGemestoneInfo InfoFromProto4197(SpObject sp)
        {
            FairEquipGemestoneInfo info = new FairEquipGemestoneInfo();
            info.id = sp["Id"].AsUint();
            if (sp["Index"] != null)
            {
                info.index = sp["Index"].AsUint();
            }
            else
            {
                info.index = 0;
            }
            info.level = info.maxLevel;
            return info;
        }
        
        /// <summary>
        /// Mirrors InfoFromProto4197 for Hashtable input, using Convert to read the boxed values. A
        /// missing Index leaves index at 0.
        /// </summary>
        public static FairEquipGemestoneInfo InfoFromHashTable(Hashtable subObj)
        {
            FairEquipGemestoneInfo info = new FairEquipGemestoneInfo();
            info.id = System.Convert.ToUInt32(subObj["Id"]);
            if (subObj["Index"] != null)
            {
                info.index = System.Convert.ToUInt32(subObj["Index"]);
            }
            else
            {
                info.index = 0;
            }
            info.level = info.maxLevel;
            return info;
        }


    }
}
