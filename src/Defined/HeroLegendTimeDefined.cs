/*
 * Builds the hero legend schedule table from the "heroLegend" config stream into a shared list of
 * HeroLegendTimeDefintion rows. GetInstance creates the singleton on first use. On every call
 * where DefinedManager.TryByteStream2 succeeds, it rebuilds the list, first converting an XML
 * payload to a byte stream when one is supplied. Initialize parses the stream into a BS2Info and
 * passes each node to HeroLegendTimeDefintion.Create, which maps named columns to fields. The
 * story classes have their own Create for nodes in the same format.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Security.Cryptography;
using Qingame.Utils;
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class HeroLegendTimeDefined
    {
        private void Initialize(byte[] bytes)
        {
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            // Clearing first makes each reload replace the rows instead of appending duplicates to
            // the shared list.
            defs.Clear();
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                int[] node = info.nodeList[i];
                HeroLegendTimeDefintion def = HeroLegendTimeDefintion.Create(info, node);
                defs.Add(def);
            }
        }

        public static HeroLegendTimeDefined _instance;
        public static string heroLegend = "heroLegend";
        /// <summary>
        /// The instance is reused, but its rows are reloaded on each call. When the stream lookup
        /// fails, the rows from the last successful load stay in place.
        /// </summary>
        public static HeroLegendTimeDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new HeroLegendTimeDefined();
            }

            byte[] bytes;
            string xml;
            if (DefinedManager.TryByteStream2(heroLegend, out bytes, out xml))
            {
                // A non-empty XML string takes precedence over the returned bytes and is converted
                // into the same byte stream format.
                if (!string.IsNullOrEmpty(xml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(xml);
                }

                _instance.Initialize(bytes);
            }

            return _instance;
        }

        public List<HeroLegendTimeDefintion> defs = new  List<HeroLegendTimeDefintion>();
    }

    public class HeroLegendTimeDefintion
    {
        public uint id;
        public uint group;
        public uint resId;
        public string name;
        public DateTime startTime;
        public DateTime endTime;
        public uint[] openType;
        public uint[] openParm;
        public uint[] unit;
        public uint[] unitDifficult;
        public static HeroLegendTimeDefintion Create(BS2Info bS2Info, int[] node)
        {
            HeroLegendTimeDefintion def = new HeroLegendTimeDefintion();
            string text;
            def.id = bS2Info.TryGetValue(node, "id", out text) ? text.ToUInt32() : 0;
            def.name = bS2Info.TryGetValue(node, "name", out text) ? LangDefined.GetText(text) : "";
            def.resId = bS2Info.TryGetValue(node, "resId", out text) ? text.ToUInt32() : 0;
            //yyyy,mm,dd,hh,mm,ss
            int[] dates = bS2Info.TryGetValue(node, "startTime", out text) ? text.ToIntArray() : null;
            if (dates != null && dates.Length >= 6)
            {
                def.startTime = new DateTime(dates[0], dates[1], dates[2], dates[3], dates[4], dates[5]);
            }
            else
            {
                def.startTime = DateTime.MinValue;
            }
            int[] datee = bS2Info.TryGetValue(node, "endTime", out text) ? text.ToIntArray() : null;
            if (datee != null && datee.Length >= 6)
            {
                def.endTime = new DateTime(datee[0], datee[1], datee[2], datee[3], datee[4], datee[5]);
            }
            else
            {
                def.endTime = DateTime.MinValue;
            }
            // Column names differ from field names here: openParam fills openParm, prizeUnit fills
            // unit and prizeDifficulty fills unitDifficult. Any missing column leaves its array
            // null.
            def.openType = bS2Info.TryGetValue(node, "openType", out text) ? text.ToUintArray() : null;
            def.openParm = bS2Info.TryGetValue(node, "openParam", out text) ? text.ToUintArray() : null;
            def.unit = bS2Info.TryGetValue(node, "prizeUnit", out text) ? text.ToUintArray() : null;
            def.unitDifficult = bS2Info.TryGetValue(node, "prizeDifficulty", out text) ? text.ToUintArray() : null;
            return def;
        }
    }

    public class HeroLegendStoryGroupDefintion
    {
        public uint id;
        public List<HeroLegendStoryDefintion> storys = new List<HeroLegendStoryDefintion>();
    }

    public class HeroLegendStoryDefintion
    {
        public uint id;
        public uint partId;
        public string name;
        public uint diaLogId;
        public static HeroLegendStoryDefintion Create(BS2Info bS2Info, int[] node)
        {
            string text;
            // Missing numeric columns fall back to 0 and a missing partName to an empty string.
            // The partName column is passed through LangDefined.GetText to fill name.
            HeroLegendStoryDefintion def = new HeroLegendStoryDefintion
            {
                id = bS2Info.TryGetValue(node, "id", out text) ? text.ToUInt32() : 0,
                partId = bS2Info.TryGetValue(node, "partId", out text) ? text.ToUInt32() : 0,
                name = bS2Info.TryGetValue(node, "partName", out text) ? LangDefined.GetText(text) : "",
                diaLogId = bS2Info.TryGetValue(node, "diaLogId", out text) ? text.ToUInt32() : 0
            };
            return def;
        }
    }
}
