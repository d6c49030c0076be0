/*
 * Loads the rankSystemReward table into a shared singleton and answers queries about rank award
 * rows by id, by rank type, or by rank type plus the value1 gear. GetInstance creates the instance
 * once and then re-reads the table on every call. When text content is supplied, it is converted
 * to a byte stream before Initialize parses it. Initialize adds one RankSystemRankAwardDefintion
 * per row to dic, which every query reads. GetRankTypeList builds its result on the first call and
 * keeps it.
 */
using System;
using System.Collections.Generic;
using Qingame.Collections;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    /// <summary>
    /// 排行榜定义
    /// </summary>
    public class RankSystemDefined
    {
        /// <summary>
        /// Table key that GetInstance passes to DefinedManager.TryByteStream2.
        /// </summary>
        private const string skill = "rankSystemReward";

        /// <summary>
        /// 构造方法
        /// </summary>
        public RankSystemDefined()
        {
        }

        /// <summary>
        /// 返回实例
        /// </summary>
        /// <returns></returns>
        public static RankSystemDefined GetInstance()
        {
            // Only the creation is guarded, so the loading below runs on each call and every
            // GetInstance call parses the table again.
            if (_instance == null)
            {
                _instance = new RankSystemDefined();
            }

            string content;
            byte[] bytes;
            // When the table is not available, the instance comes back with whatever dic already
            // holds, which is nothing on the first call.
            if (DefinedManager.TryByteStream2(skill, out bytes, out content))
            {
                // Non-empty text takes precedence over the byte array and replaces it after
                // conversion.
                if (!string.IsNullOrEmpty(content))
                {
                    bytes = ConfigUtil.XmlToByteStream2(content);
                }

                _instance.Initialize(bytes);
            }

            return _instance;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="bytes"></param>
        private void Initialize(byte[] bytes)
        {
            // dic is not cleared first, so rows from earlier loads remain after a reload.
            BS2Info bs2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2Info.nodeList.Count; i++)
            {
                int[] node = bs2Info.nodeList[i];

                RankSystemRankAwardDefintion info = RankSystemRankAwardDefintion.Create(bs2Info, node);
                // On a duplicate id the first row loaded is kept and later ones are ignored,
                // including rows read by a later reload, so a reload cannot change an existing
                // entry.
                if (!dic.ContainsKey(info.id))
                {
                    dic.Add(info.id, info);
                }
            }
        }

        /// <summary>
        /// GetDefintion
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public RankSystemRankAwardDefintion GetDefintion(uint id)
        {
            return dic.GetValue(id);
        }

        /// <summary>
        /// 通过类型获得排行榜奖励配置
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public RankSystemRankAwardDefintion GetDefinitionByType(uint type)
        {
            // Linear scan that returns the first row with a matching rankType in GetList order, or
            // null. Several rows can share a type, one per gear, and this returns only one of
            // them.
            List<RankSystemRankAwardDefintion> defs = dic.GetList();
            for (int i = 0; i < defs.Count; i++)
            {
                if (defs[i].rankType == type)
                {
                    return defs[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 通过类型得到档位获得排行榜奖励配置
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="gear">档位</param>
        /// <returns></returns>
        public RankSystemRankAwardDefintion GetDefinitionByTypeAndGear(uint type, int gear)
        {
            List<RankSystemRankAwardDefintion> defs = dic.GetList();
            for (int i = 0; i < defs.Count; i++)
            {
                // value1 holds the gear condition. For example, type 3 with gear 2 matches only a
                // row whose rankType is 3 and whose value1 is 2.
                if (defs[i].rankType == type && defs[i].value1 == gear)
                {
                    return defs[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 获得所有 RankSystemRankAwardDefintion 列表
        /// </summary>
        /// <returns></returns>
        public List<RankSystemRankAwardDefintion> GetRankAwardDefList()
        {
            return dic.GetList();
        }

        /// <summary>
        /// 通过 type 获得所有 RankSystemRankAwardDefintion 列表
        /// </summary>
        /// <param name="type">排行榜类型</param>
        /// <returns></returns>
        public List<RankSystemRankAwardDefintion> GetRankAwardDefListByType(uint type)
        {
            // FindAll returns a new list, which is empty when no row has this type.
            return dic.GetList().FindAll((RankSystemRankAwardDefintion def) => def.rankType == type);
        }

        /// <summary>
        /// 获得排行榜类型列表
        /// </summary>
        /// <returns></returns>
        public List<uint> GetRankTypeList()
        {
            // Built only on the first call. Later reloads through GetInstance do not rebuild it,
            // so it reflects the rows present at that first call.
            if (rankTypeList == null)
            {
                rankTypeList = new List<uint>();
                RankSystemRankAwardDefintion info;
                for (int i = 0; i < dic.GetList().Count; i++)
                {
                    info = dic.GetList()[i];
                    uint type = info.rankType;
                    // Type 0 is skipped, because Create assigns 0 when the rankType column is
                    // missing. Each type appears once, in order of first appearance: rows with
                    // types 2, 0, 2, 5 give [2, 5].
                    if (type != 0 && !rankTypeList.Contains(type))
                    {
                        rankTypeList.Add(type);
                    }
                }
            }

            return rankTypeList;
        }

        /// <summary>
        /// Rows keyed by id; every lookup method reads this collection.
        /// </summary>
        private DictionaryList<uint, RankSystemRankAwardDefintion> dic = new DictionaryList<uint, RankSystemRankAwardDefintion>();

        private static RankSystemDefined _instance;

        private List<uint> rankTypeList;
    }
}
