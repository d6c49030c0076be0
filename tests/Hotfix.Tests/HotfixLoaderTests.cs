/*
 * Checks that loading the Hotfix assembly patches client methods and that releasing it restores
 * them. The cases are a plain method whose patch can reach the original, a panel's Unity OnEnable
 * and OnDisable callbacks, a table-parse hook that runs during StartHotfix, and wrappers that call
 * the very method they replace. The hot-fix's private static fields are read and set by reflection
 * to see what the patches did. Every test loads in try and releases in finally, since the loader
 * is process-wide; test parallelization is turned off for the same reason.
 */
using System;
using System.Reflection;
using Dalnoro.App.Fight;
using Dalnoro.App.Version;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hotfix.Tests
{
    public class HotfixLoaderTests
    {
        [Fact]
        public void PatchReplacesClientMethodAndReachesItsOriginal()
        {
            // The client's FightParam.SkipSaveType is patched by the hot-fix's HotFightParam.
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            try
            {
                // With the patch, 63 gives 5 while 12 comes back as 12. So the patch changes only
                // some values and lets the rest through.
                Assert.Equal(5, new FightParam(63).SkipSaveType());
                Assert.Equal(12, new FightParam(12).SkipSaveType());
            }
            finally
            {
                wxb.HotfixLoader.Release();
            }
            // After Release, the client's own method answers again and returns 63 unchanged.
            Assert.Equal(63, new FightParam(63).SkipSaveType());
        }

        /// <summary>
        /// Finds a static field of any visibility on a Dalnoro.Hotfix type in the Hotfix assembly.
        /// An unknown type name makes Type.GetType return null, and the GetField call then throws a
        /// NullReferenceException.
        /// </summary>
        static FieldInfo HotField(string type, string name)
        {
            return Type.GetType("Dalnoro.Hotfix." + type + ", Hotfix").GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        }

        [Fact]
        public void PanelsOnEnableAndOnDisablePatchesRunWhenItsGameObjectTurnsOnAndOff()
        {
            // HotEquipSynthesisPanel's OnEnable keeps the enabled panel, its OnDisable lets it go and hands the icons back.
            FieldInfo tracked = HotField("HotEquipSynthesisPanel", "_panel");
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            // The panel's OnEnable runs inside AddComponent, as the first assert shows, so the
            // hot-fix must be loaded before it.
            GameObject go = GameObject.CreatePlaceholder("EquipSynthesisPanel");
            try
            {
                EquipSynthesisPanel panel = go.AddComponent<EquipSynthesisPanel>();
                Assert.Same(panel, tracked.GetValue(null));
                Assert.NotNull(ClassPrivateTool.GetPrivateField(panel, "_resultIcon"));

                // Turning the object off runs OnDisable. Turning it back on runs OnEnable once
                // more and tracks the same panel again.
                go.SetActive(false);
                Assert.Null(tracked.GetValue(null));
                Assert.Null(ClassPrivateTool.GetPrivateField(panel, "_resultIcon"));

                go.SetActive(true);
                Assert.Same(panel, tracked.GetValue(null));
            }
            finally
            {
                // Destroyed at once rather than at frame end, so no panel stays tracked for a
                // later test.
                UnityEngine.Object.DestroyImmediate(go);
                wxb.HotfixLoader.Release();
            }
        }

        [Fact]
        public void PilePrizeParseExtendPatchRunsAsTheChallengeTableIsRead()
        {
            // HotActivityPilePrizeDefinition.ParseExtend keeps the optional columns and defaults sequence to 1; the hot-fix reads
            // the challenge table at the client's start, under the activity the client read from its own table.
            const uint id = 9101;
            // Two challenge rows share one id. The first gives awardId and no sequence; the second
            // gives sequence 3 and no awardId. This checks both a kept column and the default.
            DefinedManager.xmls[ActivityDefined.Table] = "<root><row id='9101'/></root>";
            DefinedManager.xmls["activity_challenge"] = "<root><row id='9101' subId='1' processType='2' awardId='55'/><row id='9101' subId='2' processType='2' sequence='3'/></root>";
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            LORLALIN.HotFixLoop loop = new LORLALIN.HotFixLoop();
            try
            {
                Dalnoro.App.GlobalLogic.StartHotfix(loop);
                // childList holds one ActivityChallengeDefinition per challenge row, in row order.
                var children = ActivityDefined.GetInstance().GetActivityDefinition(id).childList;
                ActivityPilePrizeDefinition first = ((ActivityChallengeDefinition)children[0]).def;
                ActivityPilePrizeDefinition second = ((ActivityChallengeDefinition)children[1]).def;
                Assert.Equal("55", first.passHotData["awardId"]);
                Assert.Equal("1", first.passHotData["sequence"]);
                Assert.False(second.passHotData.ContainsKey("awardId"));
                Assert.Equal("3", second.passHotData["sequence"]);
            }
            finally
            {
                loop.OnDestroy();
                wxb.HotfixLoader.Release();
                Dalnoro.App.GlobalLogic.hotfix = null;
                DefinedManager.xmls.Remove(ActivityDefined.Table);
                DefinedManager.xmls.Remove("activity_challenge");
                // The activity is removed from both the defined map and the manager's list, so a
                // later start reads it afresh.
                ActivityDefined.GetInstance().activityMap.Remove(id);
                Dalnoro.App.Activity.ActivityManager.list.RemoveAll(p => p.id == id);
            }
        }

        [Fact]
        public void WrapperThatCallsTheMethodItReplacesReachesTheOriginal()
        {
            // HotResvManager wraps ResvManager's own methods: each call runs the wrapper once, and its inner call the original.
            FieldInfo shopAuto = HotField("HotResvManager", "isShopAuto");
            FieldInfo shopAutoShow = HotField("HotResvManager", "isShopAutoShow");
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            try
            {
                // Two rounds show that each call clears isShopAutoShow again, not only the first
                // call after loading.
                for (int i = 0; i < 2; i++)
                {
                    shopAutoShow.SetValue(null, true);
                    ResvManager._LoadAssetParse(new GroupInfo { group = 1 });
                    Assert.False((bool)shopAutoShow.GetValue(null));
                }
                shopAuto.SetValue(null, true);
                // With isShopAuto set, TryStartAutoGroup returns false and leaves the flag set.
                Assert.False(ResvManager.TryStartAutoGroup("group"));
                Assert.True((bool)shopAuto.GetValue(null));
            }
            finally
            {
                wxb.HotfixLoader.Release();
                // Release leaves the hot-fix's static fields as they are, so the isShopAuto this
                // test set is put back by hand. isShopAutoShow already ends false.
                shopAuto.SetValue(null, false);
            }
        }
    }
}
