/*
 * Loads the eternal nightmare buff selection table into a list of rows holding id, priority and
 * max. Unlike the other tables, GetInstance reads the "eternalNightmareBuffSelect" stream only
 * when it first creates the singleton. Later calls return the same rows without reloading.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using Qingame.Utils;
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class HotfixEternalNightmareBuffDefined
    {

        private static HotfixEternalNightmareBuffDefined _instance;
        public const string buffSelect = "eternalNightmareBuffSelect";
        public static HotfixEternalNightmareBuffDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new HotfixEternalNightmareBuffDefined();

                byte[] bytes;
                string xml;
                // If this first lookup fails, _list is never assigned. The load is not retried, so
                // GetDefintions returns null for the life of the singleton.
                if (DefinedManager.TryByteStream2(buffSelect, out bytes, out xml))
                {
                    if (!string.IsNullOrEmpty(xml))
                    {
                        bytes = ConfigUtil.XmlToByteStream2(xml);
                    }

                    _instance.InitializeBuffSelect(bytes);
                }
            }

            return _instance;
        }
        
        List<EternalNightmareBuffSelectDefintion> _list;
        private void InitializeBuffSelect(byte[] bytes)
        {
            _list = new List<EternalNightmareBuffSelectDefintion>();
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                _list.Add(EternalNightmareBuffSelectDefintion.Create(info, info.nodeList[i]));
            }
        }

        /// <summary>
        /// Returns the stored list itself, so callers share the loaded rows and can modify them.
        /// </summary>
        public List<EternalNightmareBuffSelectDefintion> GetDefintions() 
        {
            return _list;
        }
    }

    public class EternalNightmareBuffSelectDefintion
    {
        public uint id;
        public int priority;
        public float max;
        public static EternalNightmareBuffSelectDefintion Create(BS2Info bS2Info, int[] node)
        {
            EternalNightmareBuffSelectDefintion def = new EternalNightmareBuffSelectDefintion();

            string text;
            _ = bS2Info.TryGetValue(node, "id", out text);
            def.id = text.ToUInt32();

            // priority is parsed as a signed int and max as a float, unlike the unsigned id.
            _ = bS2Info.TryGetValue(node, "priority", out text);
            def.priority = text.ToInt32();

            _ = bS2Info.TryGetValue(node, "max", out text);
            def.max = text.ToFloat();

            return def;
        }
    }
}
