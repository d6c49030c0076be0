/*
 * Loads the gacha drop table from a config byte stream into GachaDefined's private _gachaDropList,
 * and lets callers take the drops of one group from it. InitialzieDrop must run first, because
 * GetGroup reads the same private list through reflection and returns a new filtered list.
 */
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    using Dalnoro.Defined;

    [AutoInitAndRelease]
    [ReplaceType(typeof(GachaDefined))]
    static public class HotGachaDefined
    {
        [ReplaceFunction]
        static public void InitialzieDrop(GachaDefined gachaDefined, byte[] bytes)
        {
            var _gachaDropList = ClassPrivateTool.GetPrivateField(gachaDefined,"_gachaDropList") as List<GachaDropDefinition>;
            // Clearing first means a second load replaces the table instead of appending to it.
            _gachaDropList.Clear();
            
            BS2Info dict = ConfigUtil.ByteStreamToInfo2(bytes);
            int nParseCount = dict.nodeList.Count;
            for (int i = 0; i < nParseCount; i++)
            {
                // One drop definition is created per parsed node, so the list keeps the node order
                // of the byte stream.
                GachaDropDefinition gachaDropDefinition = GachaDropDefinition.Create(dict, i);
                _gachaDropList.Add(gachaDropDefinition);
            }
            dict.Clear();
            ClassPrivateTool.SetPrivateField(gachaDefined, "_gachaDropList", _gachaDropList);
        }

        /// <summary>
        /// Scans the whole list on each call. Matching drops keep table order, and an unknown
        /// groupId yields an empty list.
        /// </summary>
        static public List<GachaDropDefinition> GetGroup(this GachaDefined gachaDefined,uint groupId)
        {
            var _gachaDropList = ClassPrivateTool.GetPrivateField(gachaDefined, "_gachaDropList") as List<GachaDropDefinition>;
            var groupDrops = new List<GachaDropDefinition>();
            for (int i = 0; i < _gachaDropList.Count; i++)
            {
                if (_gachaDropList[i].groupId == groupId)
                {
                    groupDrops.Add(_gachaDropList[i]);
                }
            }
            return groupDrops;
        }
    }
}
