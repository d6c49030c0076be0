/*
 * Drives the hot-fix's function guides through the client's GuideManager. Each test writes guide
 * tables into DefinedManager.xmls, loads the Hotfix assembly and starts it with a HotFixLoop, then
 * reads the manager's private guide list and state. The tables are read during StartHotfix, so
 * they must be in place before it. Undo reverses every step in a finally block, because the
 * manager, the loader and the tables are static and shared by every test in the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.App.Guide;
using Dalnoro.Defined;
using LORLALIN;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    public class GuideTests
    {
        const uint DeadlyTrain = 527; // src's DeadlyTrainFuncGuide: starts while the deadly train is open and its heroes unset

        /// <summary>
        /// Reads GuideManager's private static list of main-city guides by reflection. The list
        /// object itself is returned, so clearing it clears the manager's list.
        /// </summary>
        static List<BaseFuncGuideGroup> MainCityGuides()
        {
            return (List<BaseFuncGuideGroup>)ClassPrivateTool.GetStaticNoPublicField(typeof(GuideManager), "_mainCityFuncGuideMap");
        }

        /// <summary>
        /// Puts the shared static state back in order. It stops the loop and releases the hot-fix
        /// first. Then it drops the three tables and the given groups' rows from both defined
        /// singletons. Last, it empties the completion definitions, the guide list and the private
        /// set of completed guides, so a later test starts with no guides at all.
        /// </summary>
        static void Undo(HotFixLoop loop, params uint[] groups)
        {
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            // Reset so CheckFuncGuideStart in another test does not find the deadly train still
            // open.
            DeadlyTrainManager.isOpening = false;
            DefinedManager.xmls.Remove(NewGuideGroupsDefined.Table);
            DefinedManager.xmls.Remove(GuideControllerDefined.Table);
            DefinedManager.xmls.Remove(GuideManager.CompleteTable);
            foreach (uint id in groups)
            {
                NewGuideGroupsDefined.GetInstance().groups.Remove(id);
                GuideControllerDefined.GetInstance().dict.Remove(id);
            }
            GuideManager.completeDefinitions.Clear();
            GuideManager.ClearAll();
            MainCityGuides().Clear();
            ((HashSet<uint>)ClassPrivateTool.GetStaticNoPublicField(typeof(GuideManager), "_completeFuncGuides")).Clear();
        }

        [Fact]
        public void StartGivesEachGuideGroupTheHotfixFunctionGuideElseTheClientsOwn()
        {
            // 9999 has no hot-fix guide, so it checks the fallback. Comparing ids also checks that
            // the list keeps the table's row order.
            uint[] groups = { 501, 510, DeadlyTrain, 9999 };
            DefinedManager.xmls[NewGuideGroupsDefined.Table] = "<root>" + string.Concat(groups.Select(id => "<row id='" + id + "'/>")) + "</root>";
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            try
            {
                GlobalLogic.StartHotfix(loop);

                List<BaseFuncGuideGroup> guides = MainCityGuides();
                Assert.Equal(groups, guides.Select(g => g.id));
                Assert.IsType<GachaFuncGuideGroup>(guides[0]);    // swapped in by the hot-fix's AddOtherGuide
                Assert.IsType<HeroUpFuncGuide>(guides[1]);        // the hot-fix replaces 510 in the list and returns null
                Assert.IsType<DeadlyTrainFuncGuide>(guides[2]);
                Assert.IsType<CommonFuncGuide>(guides[3]);        // no hot-fix guide: the client's own
                // Every guide's controller is built for its own group id.
                Assert.All(guides, g => Assert.Equal(g.id, g.controller.guideId));
            }
            finally
            {
                Undo(loop, groups);
            }
        }

        [Fact]
        public void FunctionGuideChecksThenWalksItsStepsByClickAndByCompleteCondition()
        {
            // One group with two steps. Step 0 on MainScenePanel names the button by pathInfo and
            // waits for its click. Step 1 on DeadlyTrainPanel is ended by the complete-table row
            // whose index is 1.
            DefinedManager.xmls[NewGuideGroupsDefined.Table] = "<root><row id='527'/></root>";
            // Named to match the first step's pathInfo, so that step can find it and hook its
            // click.
            GameObject button = new GameObject("GuideTestButton");
            DefinedManager.xmls[GuideControllerDefined.Table] = "<root><row id='90001' groupId='527' indexId='0' type='1' panelName='MainScenePanel'"
                + " pathInfo='GuideTestButton' clickAction='1'/><row id='90002' groupId='527' indexId='1' type='0' panelName='DeadlyTrainPanel'/></root>";
            DefinedManager.xmls[GuideManager.CompleteTable] = "<root><row id='527' index='1' mainType='" + (int)GuideCompleteConditionType.LevelCheckpointPass + "'/></root>";
            wxb.HotfixLoader.Load(Assembly.Load("Hotfix"));
            HotFixLoop loop = new HotFixLoop();
            var started = new List<string>();
            // Records each started step as panel name plus index, e.g. "MainScenePanel0" for step
            // 0.
            Action<string, int> seen = (panel, index) => started.Add(panel + index);
            GuideQueueController.OnGuideStart += seen;
            try
            {
                GlobalLogic.StartHotfix(loop);
                // While the deadly train is closed the guide does not start. Opening it is the
                // only change before the second check.
                Assert.False(GuideManager.CheckFuncGuideStart());
                DeadlyTrainManager.isOpening = true;
                Assert.True(GuideManager.CheckFuncGuideStart());
                var guide = Assert.IsType<DeadlyTrainFuncGuide>(GuideManager.currentFuncGuide);

                // One engine step with zero time lets the started guide show its first step.
                EngineLoop.Step(0f);
                Assert.Equal(new[] { "MainScenePanel0" }, started);
                Assert.Equal(90001u, GuideManager.currentGuideInfo.id);

                // The first step's button goes on to the second step, which no longer listens to it.
                UIEventListener.Get(button).onClick(button);
                EngineLoop.Step(0f);
                Assert.Equal(new[] { "MainScenePanel0", "DeadlyTrainPanel1" }, started);
                Assert.Null(UIEventListener.Get(button).onClick);
                Assert.Equal(1, guide.controller.GetCurrentIndex());

                // The second step's complete condition, built by the client as the hot-fix gives none, ends the guide.
                guide.conditions.Single().Complete();
                // The condition is built from the single complete-table row. Finishing it marks
                // group 527 complete, clears the current guide and keeps it from starting again.
                Assert.Same(GuideManager.completeDefinitions[0], guide.lastCondition);
                Assert.True(GuideManager.IsFuncGuideComplete(DeadlyTrain));
                Assert.Null(GuideManager.currentFuncGuide);
                Assert.False(GuideManager.CheckFuncGuideStart());
            }
            finally
            {
                // Unhooked before Undo, so the static event no longer holds this test's list.
                GuideQueueController.OnGuideStart -= seen;
                UnityEngine.Object.Destroy(button);
                Undo(loop, DeadlyTrain);
            }
        }
    }
}
