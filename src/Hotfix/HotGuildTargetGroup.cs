/*
 * Makes GuildTargetGroup hand its work to a GuildEliteActionGroup. Awake attaches a HotfixItem set
 * up with that type's name, Init forwards to the panel that HotfixItem exposes, and OnEnable and
 * OnDisable are replaced with empty bodies. Init needs Awake to have run first so that the
 * HotfixItem exists.
 */
using UnityEngine;
using Dalnoro.App.Guild;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    ///公会jb
    /// </summary>
    [ReplaceType(typeof(GuildTargetGroup))]
    [AutoInitAndRelease]
    class HotGuildTargetGroup
    {
        [ReplaceFunction]
        static void Awake(GuildTargetGroup group) 
        {
            group.transform.AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildEliteActionGroup).Name);
        }

        [ReplaceFunction]
        static void OnEnable(GuildTargetGroup group) 
        {

        }

        [ReplaceFunction]
        static void OnDisable(GuildTargetGroup group) 
        {

        }

        [ReplaceFunction]
        public static void Init(GuildTargetGroup group)
        {
            (group.transform.GetComponent<HotfixItem>().panel as GuildEliteActionGroup).Init();
        }
    }
}
