/*
 * Checks how the monitor polls WMI hosts and turns their answers into row and header statuses: a
 * full MainForm start from saved settings, refusal errors, repeated refreshes of a
 * WMIPollingContext, per-query failures, stopping and restarting a WMIPoller in the middle of a
 * poll, group roll-up, threshold evaluation and component copying. Hosts are written as files that
 * each poll rereads, so a test changes a value by writing the host again between refreshes. The
 * context tests call RefreshResults first, then build or update a QueryDisplayItem from the
 * resulting WmiRequest and read the status from that item.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WmiMonitor.UIControls;
using Xunit;

namespace WmiMonitor.Tests
{
    public class PollingTests : AppTest
    {
        /// <summary>
        /// Expected top-left pixel of the header status picture when a row is critical or the
        /// server refuses the poll.
        /// </summary>
        private static readonly Color Red = Color.FromArgb(200, 40, 40);

        private void SaveSetup(string host, string user, string password, ApplicationTemplate template)
        {
            CurrentConfig.Instance.Templates[template.Name] = template;
            CurrentConfig.Instance.SaveKnownTemplates();
            CurrentConfig.Instance.UseServer(host, user, password);
            settings.Default.TemplateName = template.Name;
            settings.Default.Initialized = true;
            settings.Default.Save();
            // Clearing the in-memory templates last makes MainForm load the monitor from the saved
            // file, as a later start of the program would.
            CurrentConfig.Instance.Templates.Clear();
        }

        [Fact]
        public void LaterStartPollsTheSavedMonitorAndShowsEachRowWithTheWorstStatusInTheHeader()
        {
            // Load 95 is above the critical level 90 of a Greater threshold; Free 300 is below the
            // warning level 500 of a Less threshold but not below its critical level 100; Queue
            // has no threshold. The rows therefore expect Critical, Warning and OK.
            WriteHost("server1", "admin", "pw", "Cpu.Load=95", "Mem.Free=300", "Disk.Queue=2");
            SaveSetup("server1", "admin", "pw", Monitor("Health",
                "Load", "SELECT Load FROM Cpu", new Threshold(80, 90, "StatisticData", true, ThresholdOperator.Greater),
                "Free", "SELECT Free FROM Mem", new Threshold(500, 100, "StatisticData", true, ThresholdOperator.Less),
                "Queue", "SELECT Queue FROM Disk", null));

            using (MainForm form = new MainForm())
            {
                form.Show();
                Dictionary<string, QueryDisplayItem> rows = Field<Dictionary<string, QueryDisplayItem>>(form, "_queryDisplayMap");
                PumpUntil(() => rows.Count == 3);

                Assert.Equal(StatusType.Critical, rows["Load"].Status);
                Assert.Equal(StatusType.Warning, rows["Free"].Status);
                Assert.Equal(StatusType.OK, rows["Queue"].Status);
                // The row description holds the value the host returned, as text.
                Assert.Equal("300", Field<StatusItem>(rows["Free"], "_statusItem").Description);
                // The header takes the worst row status, so the one Critical row turns it red.
                Assert.Equal(Red, ((Bitmap)Find<PictureBox>(form, "globalstatusPic").Image).GetPixel(0, 0));
                form.Close();
            }
        }

        [Theory]
        [InlineData("nosuchhost", "admin", "Remote server unreachable.")]
        [InlineData("server1", "intruder", "Unauthorized - Username or password is invalid.")]
        public void AServerThatRefusesThePollShowsTheErrorPanel(string host, string user, string message)
        {
            // Only server1 has a file, and it accepts only admin: the first case names a host with
            // no file, and the second names the right host with a wrong user.
            WriteHost("server1", "admin", "pw", "Cpu.Load=5");
            SaveSetup(host, user, "pw", Monitor("Health", "Load", "SELECT Load FROM Cpu", null));

            using (MainForm form = new MainForm())
            {
                form.Show();
                Label errorLabel = Find<Label>(form, "errorLabel");
                PumpUntil(() => errorLabel.Text == message);
                // A refused poll shows the error panel and also turns the header red.
                Assert.True(Find<Panel>(form, "errorPanel").Visible);
                Assert.Equal(Red, ((Bitmap)Find<PictureBox>(form, "globalstatusPic").Image).GetPixel(0, 0));
                form.Close();
            }
        }

        [Fact]
        public void EachPollReadsTheHostAgainAndTheRowFollowsItsThreshold()
        {
            // Greater with a warning level of 80 and a critical level of 90: 50 stays OK, 85
            // passes only the warning level, and 95 passes both, where critical wins.
            ApplicationTemplate template = Monitor("Health", "Load", "SELECT Load FROM Cpu", new Threshold(80, 90, "StatisticData", true, ThresholdOperator.Greater));
            CurrentConfig.Instance.UseServer("server1", "", "");
            WMIPollingContext context = new WMIPollingContext(null, template);
            QueryDisplayItem row = null;
            foreach (var step in new[] { new { Load = "50", Status = StatusType.OK }, new { Load = "85", Status = StatusType.Warning }, new { Load = "95", Status = StatusType.Critical } })
            {
                WriteHost("server1", null, null, "Cpu.Load=" + step.Load);
                context.RefreshResults();
                WmiRequest request = template.WmiQueries["Load"];
                // The row is built from the first result and then updated in place, so the later
                // steps check that UpdateQuery recomputes the status of an existing row.
                if (row == null)
                {
                    row = new QueryDisplayItem(request);
                }
                else
                {
                    row.UpdateQuery(request);
                }
                Assert.Equal(step.Status, row.Status);
                // The parsed value follows the latest host file, which shows that the context
                // rereads the host on each refresh.
                Assert.Equal(double.Parse(step.Load), request.Value);
            }
        }

        [Fact]
        public void AFailedQueryShowsItsOwnErrorAndClearsItWhenTheHostAnswersAgain()
        {
            // Load asks for a class the host lacks; Idle asks Mem for Free = 0 while the host
            // holds 300, so it matches no instance.
            ApplicationTemplate template = Monitor("Health",
                "Load", "SELECT Load FROM Cpu", null,
                "Idle", "SELECT Free FROM Mem WHERE Free = 0", null);
            CurrentConfig.Instance.UseServer("server1", "", "");
            WMIPollingContext context = new WMIPollingContext(null, template);
            WriteHost("server1", null, null, "Mem.Free=300");
            context.RefreshResults();
            QueryDisplayItem load = new QueryDisplayItem(template.WmiQueries["Load"]);
            QueryDisplayItem idle = new QueryDisplayItem(template.WmiQueries["Idle"]);

            // A missing class fails the query and counts as Critical, while an empty result is
            // only Unknown.
            Assert.Equal("Invalid WMI class specified.", Field<ErrorItem>(load, "_errorItem").Description);
            Assert.Equal(StatusType.Critical, load.Status);
            Assert.Equal("No result available for this WMI counter.", Field<ErrorItem>(idle, "_errorItem").Description);
            Assert.Equal(StatusType.Unknown, idle.Status);

            // Writing Cpu into the host lets the same context succeed on the next refresh without
            // being rebuilt.
            WriteHost("server1", null, null, "Cpu.Load=12");
            context.RefreshResults();
            load.UpdateQuery(template.WmiQueries["Load"]);
            Assert.True(template.WmiQueries["Load"].QueryResponseSucceeded);
            // UpdateQuery has to clear the earlier error, or the row would stay Critical.
            Assert.Equal(StatusType.OK, load.Status);

            // A value that is no number is no result either, not a zero.
            WriteHost("server1", null, null, "Cpu.Load=busy");
            context.RefreshResults();
            load.UpdateQuery(template.WmiQueries["Load"]);
            Assert.Equal("No result available for this WMI counter.", Field<ErrorItem>(load, "_errorItem").Description);
            Assert.Equal(StatusType.Unknown, load.Status);
        }

        [Fact]
        public void StopAndRestartWhileAPollIsUnderWayNeitherHangNorLeaveTheOldLoopRunning()
        {
            // The host file is a pipe, so the first poll waits in it until the feeder, started
            // later, puts a plain host file in its place and writes the host into the pipe.
            WriteHost("source", null, null, "Cpu.Load=5");
            // mkfifo puts a named pipe where the host file goes; opening it for reading blocks
            // until a process opens it for writing, which holds the first poll inside its read of
            // the host.
            Process.Start("mkfifo", Path.Combine(HostsFolder, "server1.xml")).WaitForExit();
            // timeout bounds the feeder to 60 seconds. Opening descriptor 3 on the pipe releases
            // the blocked reader. cp and mv then move a plain copy into the name, so later polls
            // read a normal file, and cat sends the host through the pipe, whose close at exit
            // gives the reader end of file.
            ProcessStartInfo feeder = new ProcessStartInfo("timeout", "60 sh -c 'exec 3>server1.xml; cp source.xml next; mv next server1.xml; cat source.xml >&3'") { UseShellExecute = false, WorkingDirectory = HostsFolder };
            CurrentConfig.Instance.UseServer("server1", "", "");
            CurrentConfig.Instance.Template = Monitor("Health", "Load", "SELECT Load FROM Cpu", null);
            using (Form window = new Form())
            {
                window.Show();
                int shown = 0;
                // Both callbacks only count, so any result or error that reaches the window after
                // the stops fails the final check.
                WMIPoller poller = new WMIPoller(window, delegate { shown++; }, delegate { shown++; });
                // A stop or restart that waited on a poller that waits on this thread would wait
                // for ever: the watchdog ends that wait.
                Thread test = Thread.CurrentThread;
                // After 15 seconds the watchdog interrupts the test thread, so a blocked Join,
                // Sleep or Wait there throws ThreadInterruptedException; the interrupt in finally
                // cuts the watchdog's own sleep short, and the catch lets it exit quietly.
                Thread watchdog = new Thread(() => { try { Thread.Sleep(15000); test.Interrupt(); } catch (ThreadInterruptedException) { } });
                watchdog.Start();
                try
                {
                    poller.Start();
                    // Half a second lets the first loop reach the pipe and block in it before the
                    // stop.
                    Thread.Sleep(500);
                    // The first loop's thread is kept so the test can check after the restart that
                    // it has ended.
                    Thread first = Field<Thread>(poller, "_pollingThread");
                    poller.Stop(false);
                    // The feeder starts only after the stop, so the first poll is still waiting
                    // when the loop is told to end, and it can finish only once the feeder writes.
                    Process.Start(feeder);
                    poller.Start();
                    // The assertion requires Start to have ended the old thread before it returns,
                    // so that two loops do not run at once.
                    Assert.False(first.IsAlive);
                    // This thread pumps no messages while it sleeps, so the new loop's results
                    // wait for it.
                    Thread.Sleep(1500);
                    poller.Stop(true);
                }
                finally
                {
                    watchdog.Interrupt();
                    // A second stop in finally covers a failure before the planned stop; the pump
                    // loop then delivers, over about 400 ms, any results already posted to the
                    // window.
                    poller.Stop(false);
                    for (int i = 0; i < 20; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(20);
                    }
                }
                // No callback ran even after the pumping, so results of the stopped loops are
                // dropped rather than shown.
                Assert.Equal(0, shown);
            }
        }

        [Fact]
        public void AGroupRollsUpOnlyItsChildrenAndKeepsTheLastOneAboveItsButton()
        {
            using (Form form = new Form())
            {
                BaseExpandableItem group = new BaseExpandableItem();
                form.Controls.Add(group);
                form.Show();
                BaseItem ok = new BaseItem { Height = 20, Status = StatusType.OK };
                BaseItem critical = new BaseItem { Height = 20, Status = StatusType.Critical };
                group.Add(ok);
                group.Add(critical);
                // DoEvents lets the pending layout run before the positions are compared.
                Application.DoEvents();
                // The group takes the worst status of its children, here Critical over OK.
                Assert.Equal(StatusType.Critical, group.Status);
                // The last child must end at or above the top edge of the expand button; on
                // failure the message gives both values.
                Assert.True(critical.Bottom <= group.mktButton.Top, critical.Bottom + " > " + group.mktButton.Top);

                group.Remove(critical);
                // After the removal the status is recomputed from the remaining child alone and
                // drops back to OK.
                Assert.Equal(StatusType.OK, group.Status);
            }
        }

        /// <summary>
        /// For Greater with 80 and 90, 95 passes both levels and is Critical, while 90 is not above
        /// 90 and is only Warning; GreaterOrEqual makes that same 90 Critical; Less with 500 and
        /// 100 makes 50 Critical; LessOrEqual makes 500 only Warning; Equal with critical 0 makes 0
        /// Critical.
        /// </summary>
        [Theory]
        [InlineData(ThresholdOperator.Greater, 80, 90, 95, Status.Critical)]
        [InlineData(ThresholdOperator.Greater, 80, 90, 90, Status.Warning)]
        [InlineData(ThresholdOperator.GreaterOrEqual, 80, 90, 90, Status.Critical)]
        [InlineData(ThresholdOperator.Less, 500, 100, 50, Status.Critical)]
        [InlineData(ThresholdOperator.LessOrEqual, 500, 100, 500, Status.Warning)]
        [InlineData(ThresholdOperator.Equal, 1, 0, 0, Status.Critical)]
        public void ThresholdStatusFollowsTheOperatorCheckingCriticalFirst(ThresholdOperator op, double warn, double critical, double value, Status expected)
        {
            // The name StatisticData and the flag true are the same in every case, so only the
            // operator, the levels and the value vary.
            Assert.Equal(expected, new Threshold(warn, critical, "StatisticData", true, op).CalculateStatus(value));
        }

        [Fact]
        public void AComponentListsOnlyTheThresholdsOfItsTypeAndACopyLeavesItsSourceAlone()
        {
            ComponentTemplate source = Monitor("Health", "Load", "SELECT Load FROM Cpu", null).ComponentTemplates[0];
            // The helper's component serves as the source; listing its displayable thresholds by
            // name checks that thresholds of other types are left out.
            Assert.Equal(new[] { "StatisticData" }, source.DisplayableThresholds.Select(t => t.Name));

            ComponentTemplate copy = new ComponentTemplate();
            copy.CopyComponent(source);
            // Changing a value on the copy marks that setting as set at instance level, while the
            // source keeps its template level and its query, which shows that CopyComponent gave
            // the copy settings of its own.
            copy.Settings["Query"].Value = "SELECT Free FROM Mem";
            Assert.Equal(SettingLevel.Instance, copy.Settings["Query"].SettingLevel);
            Assert.Equal(SettingLevel.Template, source.Settings["Query"].SettingLevel);
            Assert.Equal("SELECT Load FROM Cpu", source.Settings["Query"].Value);
        }

        [Fact]
        public void AnUnsetStatisticThresholdNeverFires()
        {
            ComponentTemplate component = Monitor("Health", "Load", "SELECT Load FROM Cpu", null).ComponentTemplates[0];
            Threshold threshold = component.StatisticDataThreshold;
            Assert.True(threshold.HasNoThresholds);
            // With no levels set, even double.MaxValue gives Available rather than a warning or
            // critical status.
            Assert.Equal(Status.Available, threshold.CalculateStatus(double.MaxValue));
            // Setting only the warning level turns on the warning check and leaves the critical
            // one unset.
            threshold.WarnLevel = 10;
            Assert.True(threshold.HasWarningThreshold);
            Assert.False(threshold.HasCriticalThreshold);
        }
    }
}
