/*
 * Lazily loads the "heroStrategy" config table into one shared list of recommendation records and
 * finds them by id. GetInstance fetches the bytes through DefinedManager.TryByteStream2,
 * rebuilding them from XML when a path comes back. It then passes them to Initialize, which parses
 * them with ConfigUtil.ByteStreamToInfo2 and creates one HeroStrategyDefiniton per node. If the
 * fetch fails, the list stays empty and every lookup returns null.
 */
using Qingame.Utils;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.UI;
using Dalnoro.Module;
using Qingame.Sproto;


namespace Dalnoro.Hotfix
{
    public class HeroStrategyDefined
    {
        /// <summary>
        /// Table name passed to DefinedManager.TryByteStream2.
        /// </summary>
        public const string strategy = "heroStrategy";
        /// <summary>
        /// Filled once by Initialize during the first GetInstance call and shared by all callers.
        /// </summary>
        public List<HeroStrategyDefiniton> _defList = new List<HeroStrategyDefiniton>();
        /// <summary>
        /// Null until the first GetInstance call; nothing here resets it afterwards.
        /// </summary>
        static HeroStrategyDefined _instance;
        public static HeroStrategyDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new HeroStrategyDefined();
                byte[] bytes;
                string path;
                if (DefinedManager.TryByteStream2(strategy, out bytes, out path))
                {
                    // A returned path wins: the bytes are rebuilt from that XML file before
                    // parsing.
                    if (!string.IsNullOrEmpty(path))
                    {
                        bytes = ConfigUtil.XmlToByteStream2(path);
                    }
                    // Runs only when the fetch succeeded; otherwise _defList stays empty.
                    _instance.Initialize(bytes);
                }
            }
            return _instance;
        }

        void Initialize(byte[] bytes)
        {
            // Clearing first means a rerun replaces rows instead of duplicating them.
            _defList.Clear();
            BS2Info bs2 = ConfigUtil.ByteStreamToInfo2(bytes);
            // Each node becomes one record, kept in table order.
            for (int i = 0; i < bs2.nodeList.Count; i++)
            {
                HeroStrategyDefiniton definition = HeroStrategyDefiniton.Create(bs2, bs2.nodeList[i]);
                _defList.Add(definition);
            }

            // The parse info is released once every node has been read into records.
            bs2.Clear();
        }

        /// <summary>
        /// Linear scan that returns the first record whose id matches. With duplicate ids, the
        /// earliest row wins, and the result is null when none matches.
        /// </summary>
        public HeroStrategyDefiniton GetDefintion(uint id)
        {
            foreach (var def in _defList)
                if (def.id == id) return def;
            return null;
        }
    }

    /// <summary>
    /// One strategy row of recommended ids and localized descriptions.
    /// </summary>
    public class HeroStrategyDefiniton
    {
        public uint id;
        public uint[] gachaStarScore;
        public string heroDes;
        public uint[] recommendHero;
        public uint recommendPet;
        public uint recommendArtifact;
        public string artifactDes;
        public uint recommendMagic;
        public uint magicId;
        public string magicDes;
        public uint[] recommendGemstone1;
        public uint[] recommendGemstone2;
        public string gemstoneDes;
        public uint[] recommendAwake;
        public uint recommendFurniture;
        public uint recommendDecorate;
        public string furnitureDes;

        /// <summary>
        /// Single ids are read with ToUInt32, and list columns with ToUintArray on commas. The five
        /// description columns pass through LangDefined.GetText, so the stored text is already
        /// localized.
        /// </summary>
        public static HeroStrategyDefiniton Create(BS2Info bS2Info, int[] node)
        {
            HeroStrategyDefiniton d = new HeroStrategyDefiniton();
            string value;
            bS2Info.TryGetValue(node, "id", out value);
            d.id = value.ToUInt32();
            bS2Info.TryGetValue(node, "recommendPet", out value);
            d.recommendPet = value.ToUInt32();
            bS2Info.TryGetValue(node, "recommendMagic", out value);
            d.recommendMagic = value.ToUInt32();
            bS2Info.TryGetValue(node, "magicId", out value);
            d.magicId = value.ToUInt32();
            bS2Info.TryGetValue(node, "recommendFurniture", out value);
            d.recommendFurniture = value.ToUInt32();
            bS2Info.TryGetValue(node, "recommendDecorate", out value);
            d.recommendDecorate = value.ToUInt32();
            bS2Info.TryGetValue(node, "recommendArtifact", out value);
            d.recommendArtifact = value.ToUInt32();
            bS2Info.TryGetValue(node, "gachaStarScore", out value);
            // Array columns such as gachaStarScore hold comma-separated numbers.
            d.gachaStarScore = value.ToUintArray(',');
            bS2Info.TryGetValue(node, "recommendHero", out value);
            d.recommendHero = value.ToUintArray(',');
            bS2Info.TryGetValue(node, "recommendGemstone1", out value);
            d.recommendGemstone1 = value.ToUintArray(',');
            bS2Info.TryGetValue(node, "recommendGemstone2", out value);
            d.recommendGemstone2 = value.ToUintArray(',');
            bS2Info.TryGetValue(node, "recommendAwake", out value);
            d.recommendAwake = value.ToUintArray(',');
            bS2Info.TryGetValue(node, "heroDes", out value);
            // Description columns are stored after localization, not as raw keys.
            d.heroDes = LangDefined.GetText(value);
            bS2Info.TryGetValue(node, "artifactDes", out value);
            d.artifactDes = LangDefined.GetText(value);
            bS2Info.TryGetValue(node, "magicDes", out value);
            d.magicDes = LangDefined.GetText(value);
            bS2Info.TryGetValue(node, "gemstoneDes", out value);
            d.gemstoneDes = LangDefined.GetText(value);
            bS2Info.TryGetValue(node, "furnitureDes", out value);
            d.furnitureDes = LangDefined.GetText(value);
            return d;
        }
    }
}
