/*
 * Tests two screens of the started client: the doctor lab's task view with no task activity beside
 * it, and a naming item's time left. The constructor seeds the lab's activity row and one tier,
 * and records today as the day the lab last opened, before the start. Dispose hides both panels
 * and stops the loop. It re-reads the tier table as empty so no tier stays parsed, deletes the
 * saved open date and restores the server time zone.
 */
using System;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using LORLALIN;
using Qingame.Sproto;
using UnityEngine;
using Xunit;

namespace Hotfix.Tests
{
    // A doctor lab (activity 990161, one tier) with no task activity beside it, and a naming item (990162) that lasts a while longer,
    // on a server whose zone is three hours east of this machine's.
    public class DoctorLabAndNamingItemTests : ServerTestBase, IDisposable
    {
        const uint Lab = 990161, Naming = 990162;
        const string LabOpened = "ActivityLabDocLastOpentime";
        static readonly string[] Panels = { "ActivityDoctorLabPanel", "TopNamingPanel" };
        readonly HotFixLoop loop = new HotFixLoop();
        /// <summary>
        /// Saved because one test changes the server's zone offset, and Dispose writes this value
        /// back.
        /// </summary>
        readonly long zone = TimeManager.serverTimeZone;

        public DoctorLabAndNamingItemTests()
        {
            DefinedManager.xmls[ActivityDefined.Table] = "<root><row id='990161' type='doctor'/></root>";
            DefinedManager.xmls[ActivityExtendDefined.DoctorExtendTable] = "<root><row id='990161' group='1'/></root>";
            // The lab was opened today already, so its unlock view does not open by itself.
            PlayerPrefs.SetString(LabOpened, DateTime.UtcNow.ToString("yyyy-MM-dd"));
            SocketConnection.Pending.Clear();
            wxb.HotfixLoader.Load(System.Reflection.Assembly.Load("Hotfix"));
            GlobalLogic.StartHotfix(loop);
        }

        public void Dispose()
        {
            foreach (string panel in Panels)
            {
                UIManager.HideModule(panel);
            }
            loop.OnDestroy();
            wxb.HotfixLoader.Release();
            GlobalLogic.hotfix = null;
            DefinedManager.xmls.Remove(ActivityDefined.Table);
            // The lab's tiers are read again, as none.
            DefinedManager.xmls[ActivityExtendDefined.DoctorExtendTable] = "<root/>";
            // The static tier data is replaced by a fresh read, and only then is the table's xml
            // removed.
            DefinedManager.Read(ActivityExtendDefined.DoctorExtendTable, ActivityExtendDefined.GetInstance().Initializeactivity_doctorExtend);
            DefinedManager.xmls.Remove(ActivityExtendDefined.DoctorExtendTable);
            ActivityDefined.GetInstance().activityMap.Remove(Lab);
            ActivityManager.list.RemoveAll(p => p.id == Lab);
            ActivityManager.activityDoctorLabHandler.Reset();
            PlayerPrefs.DeleteKey(LabOpened);
            TimeManager.serverTimeZone = zone;
            SocketConnection.Pending.Clear();
        }

        [Fact]
        public void TheLabsEmptyTaskViewTakesTheActivityList()
        {
            UIManager.ShowModule("ActivityDoctorLabPanel");
            // The task button is clicked before the list is answered, so the answer arrives while
            // the task view is waiting for it.
            Click("ActivityDoctorLabPanel", "MainGroup/ButtonGrid/TaskBtn");

            // An empty answer with no list at all must leave the lab panel in view.
            Answer(ActivityManager.ListCommand, new SpTable());

            Assert.True(UIManager.IsModuleView("ActivityDoctorLabPanel"));
        }

        [Fact]
        public void TheNamingItemsTimeLeftIsCountedOnTheServersClock()
        {
            // The server's offset is the machine's own UTC offset plus three hours.
            TimeManager.serverTimeZone = (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalSeconds + 3 * 3600;
            long now = TimeManager.serverLocalTimestamp - TimeManager.serverTimeZone;
            // The end is 9030 seconds from now: 2 hours, 30 minutes and 30 seconds.
            ItemInfo item = ItemInfo.ToFromProto(new SpTable("Id", Naming, "Count", 1, "EndTime", now + 2 * 3600 + 30 * 60 + 30));

            UIManager.ShowModule("TopNamingPanel", item);

            // The label shows 2 hours 30 minutes with the 30 seconds dropped, which holds only if
            // the time left is counted on the server's clock.
            Assert.Equal("2小时30分后过期", UIManager.GetModule("TopNamingPanel").transform.Find("TimeLabel").GetComponent<UILabel>().text);
        }
    }
}
