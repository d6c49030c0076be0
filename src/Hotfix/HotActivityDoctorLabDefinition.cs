/*
 * Replaces ActivityDoctorLabDefinition's ParseExtend to copy group into passHotData when present
 * and always store a sequence.
 */
using System;
using System.Diagnostics;
using Dalnoro;
using Dalnoro.Defined;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Defined.ActivityDoctorLabDefinition))]
    public class HotActivityDoctorLabDefinition
    {
        [ReplaceFunction]
        public static void ParseExtend(ActivityDoctorLabDefinition source, BS2Info bS2Info, int[] node)
        {
            string info;

           if (bS2Info.TryGetValue(node, "group", out info))
            {
                source.passHotData["group"] = info;
            }
            // Stored even when the field is missing, so readers of sequence always find a key; an
            // empty value becomes "1".
            bS2Info.TryGetValue(node, "sequence", out info);
            source.passHotData["sequence"] = string.IsNullOrEmpty(info) ? "1" : info;
        }
    }
}
