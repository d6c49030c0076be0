/*
 * Replaces ActivityCarnivalDefinition's ParseExtend so that every carnival child definition gets a
 * sequence entry in passHotData, read from the node's sequence field.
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
    [wxb.ReplaceType(typeof(Dalnoro.Defined.ActivityCarnivalDefinition))]
    public class HotActivityCarnivalDefinition
    {
        [ReplaceFunction]
        public static void ParseExtend(ActivityCarnivalDefinition source, BS2Info bS2Info, int[] node)
        {
            string info;

            // The TryGetValue result is ignored, so a missing or empty field both fall back to
            // "1".
            bS2Info.TryGetValue(node, "sequence", out info);
            source.passHotData["sequence"] = string.IsNullOrEmpty(info) ? "1" : info;
        }
    }
}
