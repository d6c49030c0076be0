/*
 * Loads the "scratchCardUnit" table into a shared instance, keyed by each row's "subId", and looks
 * rows up by that key. Every GetInstance call asks DefinedManager for the table again. When it
 * comes back as XML text, that text is converted to a byte stream first. When the table is found,
 * Initialize replaces the whole dictionary.
 */
using Qingame.Utils;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Hotfix.src.ScriptAssets.Defined
{
    class ScratchCardUnitDefined
    {
        #region 定义ID
        const string scratchCardUnit = "scratchCardUnit";
        #endregion
        #region 所有变量保存
        uint campId;

        uint[] raceType;

        #endregion

        //单一实例
        private static ScratchCardUnitDefined _instance;
        private Dictionary<uint, ScratchCardUnitDefinition> _defDic;

        /// <summary>
        /// When TryByteStream2 fails, the existing instance is returned unchanged, with whatever
        /// dictionary it already had.
        /// </summary>
        public static ScratchCardUnitDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ScratchCardUnitDefined();
            }
            string xmlgContent;
            byte[] buffer;
            if (DefinedManager.TryByteStream2(scratchCardUnit, out buffer, out xmlgContent))
            {
                if (!string.IsNullOrEmpty(xmlgContent))
                {
                    buffer = ConfigUtil.XmlToByteStream2(xmlgContent);
                }

                _instance.Initialize(buffer);
            }

            return _instance;
        }
        public  ScratchCardUnitDefinition GetDefById(uint id)
        {
            // Unknown ids return null. GetInstance must have loaded the table at least once,
            // otherwise _defDic is still null here.
            if (_defDic.ContainsKey(id))
            {
                return _defDic[id];
            }
            return null;
        }
        private void Initialize(byte[] bytes)
        {
            var bs2 = ConfigUtil.ByteStreamToInfo2(bytes);
            // A fresh dictionary each time, so reloading drops every earlier row.
            _defDic = new Dictionary<uint, ScratchCardUnitDefinition>();
            for (int i = 0; i < bs2.nodeList.Count; i++)
            {
                var node = bs2.nodeList[i];
                var def = ScratchCardUnitDefinition.Create(bs2, node);
                // Dictionary.Add throws on a repeated key, so each row's subId must be unique;
                // rows without "subId" all map to 0.
                _defDic.Add( def.campId,def);
            }
        }

    }
    public class ScratchCardUnitDefinition
    {
        public uint campId;
        public uint[] raceType;
        /// <summary>
        /// Fields missing from the node come back as 0 for campId and null for raceType.
        /// </summary>
        public static ScratchCardUnitDefinition Create(BS2Info bS2Info, int[] node)
        {
            string value;
            return new ScratchCardUnitDefinition()
            {
                campId = bS2Info.TryGetValue(node, "subId", out value) ? value.ToUInt32() : 0,
                raceType = bS2Info.TryGetValue(node, "raceType", out value) ? value.ToUintArray() : null,
            };
        }
    }
}
