/*
 * Replaces ActivityDefinition's ParseExtend to copy optional node fields into passHotData as raw
 * strings. Other code reads them there, such as priority in ActivityCenterGroup's GridOper and
 * param in HotActivityDefinitionUtil. A field missing from the node leaves its key absent.
 */
using System;
using System.IO.Compression;
using System.Security.Cryptography;
using Object = UnityEngine.Object;
using Dalnoro.Enums;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using UnityEngine.Networking;
using Dalnoro;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Defined.ActivityDefinition))]
    public class HotActivityDefinition
    {
        [wxb.ReplaceFunction]
        public static void ParseExtend(ActivityDefinition source, BS2Info bS2Info, int[] node)
        {
            string s;
            if (bS2Info.TryGetValue(node, "isBattleShow", out s))
                source.passHotData.Add("isBattleShow", s);


            if (bS2Info.TryGetValue(node, "unitImgId", out s))
                source.passHotData.Add("unitImgId", s);

            if (bS2Info.TryGetValue(node, "panelGotoId", out s))
                source.passHotData.Add("panelGotoId", s);

            if (bS2Info.TryGetValue(node, "priority", out s))
                source.passHotData.Add("priority", s);

            if (bS2Info.TryGetValue(node, "vipLimit", out s))
                source.passHotData.Add("vipLimit", s);

            if (bS2Info.TryGetValue(node, "duplicateLimit", out s))
                source.passHotData.Add("duplicateLimit", s);

            if (bS2Info.TryGetValue(node, "levelLimit", out s))
                source.passHotData.Add("levelLimit", s);

            if (bS2Info.TryGetValue(node, "extendRelationId", out s))
                source.passHotData.Add("extendRelationId", s);

            if (bS2Info.TryGetValue(node, "matchStartLimit", out s))
                source.passHotData.Add("matchStartLimit", s);

            if (bS2Info.TryGetValue(node, "funcOpenId", out s))
                source.passHotData.Add("funcOpenId", s);

            if (bS2Info.TryGetValue(node, "modelOffset", out s))
                source.passHotData.Add("modelOffset", s);

            if (bS2Info.TryGetValue(node, "param", out s))
                source.passHotData.Add("param", s);

            // Unlike the carnival and doctor lab parsers, this one adds no key when sequence is
            // missing; only a present but empty value becomes "1".
            if (bS2Info.TryGetValue(node, "sequence", out s))
                source.passHotData.Add("sequence", string.IsNullOrEmpty(s) ? "1" : s);

            if (bS2Info.TryGetValue(node, "isHideTime", out s))
                source.passHotData.Add("isHideTime", s);


            // centerFlag is 0 when the field is missing, and a zero flag sets unInShowPanel.
            source.centerFlag = (Enums.CenterType)(bS2Info.TryGetValue(node, "centerFlag", out s) ? s.ToByte() : (byte)0);
            source.unInShowPanel = source.centerFlag == 0;

            // Only serverLimitInterval also requires a non-empty value; the other keys are stored
            // even when empty.
            if (bS2Info.TryGetValue(node, "serverLimitInterval", out s) && !string.IsNullOrEmpty(s))
            {
                source.passHotData.Add("serverLimitInterval", s);
            }
        }
    }
}
