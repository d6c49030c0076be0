/*
 * Replaces MonsterDefined lookups so that monster definitions come from per-table
 * MonsterSubDefined instances. A monster id is mapped to a table name through
 * DuplicateListDefined, and that table is loaded and indexed by monsterId. Each MonsterDefinition
 * is built from its config node only the first time it is requested. Once every node of a table
 * has been built, the parsed config data is cleared. JianCha logs, for each duplicate entry, the
 * first monster key that its definition does not accept.
 */
using Qingame.Sproto;
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.Defined;
using Dalnoro.Enums;
namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(MonsterDefined))]
    [AutoInitAndRelease]
    class HotMonsterDefined
    {
        [ReplaceFunction]
        public static MonsterDefined GetInstance()
        {
            // The singleton lives in MonsterDefined's own non-public static _instance field. It is
            // created and stored there on the first call and returned unchanged afterwards.
            MonsterDefined def = ClassPrivateTool.GetStaticNoPublicField(typeof(MonsterDefined), "_instance") as MonsterDefined;
            if (def == null)
            {
                def = new MonsterDefined();
                ClassPrivateTool.SetStaticNoPublicField(typeof(MonsterDefined), "_instance", def);
            }
            return def;
        }

        #region override

        [ReplaceFunction]
        public static MonsterDefinition GetMonsterDefinition(MonsterDefined def, uint monsterId)
        {
            // Returns null when the id maps to no table or the table has no entry for it.
            var subDefined = MonsterSubDefined.GetInstance(monsterId);
            if (subDefined != null)
                return subDefined.GetMonsterDefinition(monsterId);
            return null;
        }

        [ReplaceFunction]
        public static uint GetUnitId(MonsterDefined def, uint monsterId)
        {
            // Returns 0 when no table or no definition exists for the id.
            var subDefined = MonsterSubDefined.GetInstance(monsterId);
            if(subDefined != null)
                return subDefined.GetUnitId(monsterId);
            return 0;

        }

        /// <summary>
        /// Each distinct duplicateName is checked once, using the first list entry with that name,
        /// and then the separate duplicate entry is checked.
        /// </summary>
        public static void JianCha()
        {
            List<string> names = new List<string>();
            var dulist = DuplicateListDefined.GetInstance().list;
            for (int i = 0; i < dulist.Count; i++)
            {
                if (!names.Contains(dulist[i].duplicateName))
                {
                    names.Add(dulist[i].duplicateName);
                    JianCha(MonsterSubDefined.GetInstance(dulist[i].monsterName), dulist[i]);
                }
            }
            JianCha(MonsterSubDefined.GetInstance(DuplicateListDefined.GetInstance().duplicate.monsterName), DuplicateListDefined.GetInstance().duplicate);
        }

        /// <summary>
        /// Stops at the first key of monster.list that def.IsMonster rejects. It logs each min/max
        /// range of def.list as a warning, then logs an error naming the table and the key.
        /// </summary>
        static void JianCha(MonsterSubDefined monster, DuplicateListDefinition def)
        {
            var dic = monster.list;
            foreach (var item in dic)
            {
                if (!def.IsMonster(item.Key))
                {
                    for (int i = 0; i < def.list.Count; i++)
                    {
                        Debug.LogWarning("min:" + def.list[i].min);
                        Debug.LogWarning("max:" + def.list[i].max);
                    }
                    Debug.LogError(def.monsterName + " Monster:" + item.Key);
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// One loaded monster table, cached in dict by table name.
        /// </summary>
        private class MonsterSubDefined
        {
            private string _monsterName;
            private BS2Info _bS2Info;
            /// <summary>
            /// Count of nodes not yet turned into definitions. When it reaches 0, the parsed data
            /// is cleared.
            /// </summary>
            int _dataCount;
            /// <summary>
            /// Creates and caches the instance on the first use of a name. On every call, it
            /// reloads the table when DefinedManager.TryByteStream2 succeeds, and a non-empty XML
            /// form is converted and used in place of the bytes. A reload rebuilds the index, so
            /// definitions already built for this table are dropped.
            /// </summary>
            public static MonsterSubDefined GetInstance(string name)
            {

                MonsterSubDefined subDefined = null;
                if (!dict.TryGetValue(name, out subDefined))
                {
                    subDefined = new MonsterSubDefined();
                    subDefined._monsterName = name;
                    dict.Add(name, subDefined);
                }
                byte[] bytes;
                string xml;
                if (DefinedManager.TryByteStream2(subDefined._monsterName, out bytes, out xml))
                {
                    Debug.LogWarning("monsterName:" + subDefined._monsterName );
                    if (!string.IsNullOrEmpty(xml))
                    {
                        bytes = ConfigUtil.XmlToByteStream2(xml);
                    }
                    subDefined.Initialize(bytes);
                }
                return subDefined;
            }
            public static MonsterSubDefined GetInstance(uint monsterId)
            {
                // The table name comes from DuplicateListDefined. A null or empty name logs an
                // error and returns null.
                string monsterName = DuplicateListDefined.GetInstance().GetMonsterDef(monsterId);
                if (!string.IsNullOrEmpty(monsterName))
                {
                    return GetInstance(monsterName);
                }
                Debug.LogError("MonsterSubDefined:" + monsterId);
                return null;
            }

            readonly Dictionary<uint, MonsterDefinition> _list = new Dictionary<uint, MonsterDefinition>();
            public Dictionary<uint, MonsterDefinition> list { get { return _list; } }

            /// <summary>
            /// Index of raw config nodes by monsterId, filled by Initialize.
            /// </summary>
            readonly Dictionary<uint, MonsterLibrary> _library = new Dictionary<uint, MonsterLibrary>();
            public Dictionary<uint, MonsterLibrary> library { get { return _library; } }
            /// <summary>
            /// Resets both dictionaries and the previous parsed data, parses the bytes, and indexes
            /// each node by its monsterId string converted to uint. A repeated monsterId makes
            /// Dictionary.Add throw.
            /// </summary>
            public void Initialize(byte[] bytes)
            {

                _list.Clear();
                _library.Clear();
                if (_bS2Info != null)
                {
                    _bS2Info.Clear();
                }
                _bS2Info = ConfigUtil.ByteStreamToInfo2(bytes);
                _dataCount = _bS2Info.nodeList.Count;
                for (int i = 0; i < _bS2Info.nodeList.Count; i++)
                {
                    var lib = new MonsterLibrary();
                    lib.node = _bS2Info.nodeList[i];
                    string _monsterName;
                    _bS2Info.TryGetValue(lib.node, "monsterId", out _monsterName);
                    lib.monsterId = _monsterName.ToUInt32();
                    _library.Add(lib.monsterId, lib);
                }
            }

            /// <summary>
            /// Builds a MonsterDefinition by reading each field of the node as a string and
            /// converting it. The name field is a text key resolved through LangDefined.
            /// </summary>
            MonsterDefinition Establish(MonsterLibrary lib)
            {
                string _monsterId;
                MonsterDefinition def = new MonsterDefinition();
                def.monsterId = lib.monsterId;

                _bS2Info.TryGetValue(lib.node, "unitId", out _monsterId);
                def.unitId = _monsterId.ToUInt32();

                _bS2Info.TryGetValue(lib.node, "petUnitId", out _monsterId);
                def.petUnitId = _monsterId.ToUInt32();

                _bS2Info.TryGetValue(lib.node, "level", out _monsterId);
                def.level = _monsterId.ToUInt32();

                _bS2Info.TryGetValue(lib.node, "showLevel", out _monsterId);
                def.showLevel = _monsterId.ToUInt32();

                _bS2Info.TryGetValue(lib.node, "name", out _monsterId);
                def.name = LangDefined.GetText(_monsterId);

                _bS2Info.TryGetValue(lib.node, "isBoss", out _monsterId);
                def.isBoss = _monsterId.ToBool();

                _bS2Info.TryGetValue(lib.node, "bloodNum", out _monsterId);
                def.bloodNum = _monsterId.ToByte();

                //4/26 怪物品级
                _bS2Info.TryGetValue(lib.node, "rank", out _monsterId);
                def.rank = _monsterId.ToByte();
                _bS2Info.TryGetValue(lib.node, "advanced", out _monsterId);
                def.advanced = _monsterId.ToByte();

                //怪物显示大小
                _bS2Info.TryGetValue(lib.node, "adDisplaySize", out _monsterId);
                def.adDisplaySize = _monsterId.ToFloat();
                // A size of 0, whether absent or zero, becomes 1.
                if (def.adDisplaySize == 0)
                {
                    def.adDisplaySize = 1;
                }

                //11/30 出场动画
                _bS2Info.TryGetValue(lib.node, "isEnterAnim", out _monsterId);
                def.isEnterAnim = _monsterId.ToBool();

                //4/26  模型Id
                _bS2Info.TryGetValue(lib.node, "modelId", out _monsterId);
                def.modelId = _monsterId.ToUInt32();
                // When modelId is 0, one is taken from the rank-up table. Rank 0 uses the rank of
                // the monster's unit definition, and any other rank uses the monster's own rank.
                // If no entry is found, modelId stays 0.
                if (def.modelId == 0)
                {
                    //rank为0，兼容旧表，妖精关卡配置
                    if (def.rank == 0)
                    {
                        //读取对应单位表的品级
                        UnitDefinition unitDef = UnitDefined.GetInstance().GetUnitDefinition(def.unitId);
                        if (unitDef != null)
                        {
                            HeroRankUpDefinition rankDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(def.unitId, unitDef.rank);
                            if (rankDef != null)
                            {
                                def.modelId = rankDef.modelId;
                            }
                        }
                    }
                    else//推图关卡配置
                    {
                        HeroRankUpDefinition rankDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(def.unitId, def.rank);
                        if (rankDef != null)
                        {
                            def.modelId = rankDef.modelId;
                        }
                    }
                }

                _bS2Info.TryGetValue(lib.node, "immuneType", out _monsterId);
                def.immuneType = _monsterId.ToByte();
                //读取怪物自身属性数据
                def.dataDef = UnitDataDefinition.Create(_bS2Info, lib.node);

                //怪物掉落
                _bS2Info.TryGetValue(lib.node, "drop", out _monsterId);
                def.drop = _monsterId.ToUInt32();

                //怪物掉落权重
                _bS2Info.TryGetValue(lib.node, "weight", out _monsterId);
                def.weight = _monsterId.ToFloat();

                ((BaseGameHotfixBsDefineExtend)def).ParseExtend(_bS2Info, lib.node);
                // The node is dropped after parsing, because the definition is cached and this
                // entry's node is not read again.
                lib.node = null;
                return def;
            }
            /// <summary>
            /// Unknown ids return null. The first call for an id builds and caches the definition
            /// and decrements _dataCount. For example, with 3 nodes, building the third distinct
            /// monster brings the count to 0 and clears the parsed data.
            /// </summary>
            public MonsterDefinition GetMonsterDefinition(uint monsterId)
            {
                MonsterLibrary lib;
                _library.TryGetValue(monsterId, out lib);
                if (lib == null)
                {
                    return null;
                }

                if (lib.def == null)
                {
                    lib.def = Establish(lib);
                    _dataCount--;
                    if (_dataCount <= 0)
                    {
                        _bS2Info.Clear();
                    }
                }
                return lib.def;
            }

            public uint GetUnitId(uint monsterId)
            {
                var mDef = GetMonsterDefinition(monsterId);
                if(mDef != null)
                {
                    return mDef.unitId;
                }
                return 0;
            }

            /// <summary>
            /// Cache of loaded tables by name, shared by all lookups.
            /// </summary>
            static Dictionary<string, MonsterSubDefined> dict = new Dictionary<string, MonsterSubDefined>();
        }

        /// <summary>
        /// Holds a monster id and its config node until the definition is built, then holds the
        /// built definition.
        /// </summary>
        private class MonsterLibrary
        {
            public uint monsterId;
            public MonsterDefinition def;
            public int[] node;
        }
    }
}
