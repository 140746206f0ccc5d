/*
 * Drives the first-run GettingStartedForm wizard through its buttons and checks what it leaves in
 * settings, saved monitors, credentials and the main window. FirstStart lets a test act on the
 * wizard that appears when a MainForm is first shown, by polling the open forms from a timer.
 * Hosts come from the XML files AppTest writes, so a host with no file cannot be reached.
 * Afterwards the tests read the main form's private display map, the saved templates and the
 * settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WmiMonitor.UIControls;
using Xunit;

namespace WmiMonitor.Tests
{
    public class WizardTests : AppTest
    {
        /// <summary>
        /// Runs the first start of the main window; step drives the wizard once it is up.
        /// </summary>
        private static MainForm FirstStart(Action<GettingStartedForm> step)
        {
            // The timer starts before the main form is shown, so its ticks, run by whichever
            // message loop is active while the wizard is up, can find the wizard; it stops at the
            // first hit so step runs only once.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                GettingStartedForm wizard = Application.OpenForms.OfType<GettingStartedForm>().FirstOrDefault();
                if (wizard != null)
                {
                    timer.Stop();
                    step(wizard);
                }
            };
            timer.Start();
            MainForm form = new MainForm();
            form.Show();
            return form;
        }

        [Fact]
        public void FirstStartWithAPreBuiltMonitorPollsItAtOnce()
        {
            WriteHost("server1", null, null, "Win32_PerfFormattedData_PerfOS_Memory.AvailableMBytes=100");
            // a saved-monitors file longer than the defaults, which the first run replaces
            string saved = CurrentConfig.Instance.SavedMonitorsFileNameAndLocation;
            Directory.CreateDirectory(Path.GetDirectoryName(saved));
            // Spaces as long as the default monitors text plus trailing junk give a file longer
            // than the defaults that holds no valid monitor data.
            File.WriteAllText(saved, new string(' ', Properties.Resources.DefaultAppMonitors.Length) + "<junk/>");
            using (MainForm form = FirstStart(wizard =>
            {
                Find<ComboBox>(wizard, "cboHost").Text = "server1";
                Button next = Find<Button>(wizard, "btnNext");
                // The first Next leaves the host page for the monitor choice.
                next.PerformClick();
                ComboBox monitors = Find<ComboBox>(wizard, "cboMonitors");
                monitors.SelectedItem = "Windows Server Health";
                // Setting SelectedItem to a name the list lacks leaves it null.
                if (monitors.SelectedItem == null)
                {
                    // the pre-built monitors did not load: cancel, and the checks below fail
                    Find<Button>(wizard, "btnCancel").PerformClick();
                    return;
                }
                // Two more Next clicks finish the wizard.
                next.PerformClick();
                next.PerformClick();
            }))
            {
                Dictionary<string, QueryDisplayItem> rows = Field<Dictionary<string, QueryDisplayItem>>(form, "_queryDisplayMap");
                // Waits for the monitor's three rows; the 100 MB written to the host file must
                // fall in the memory counter's critical range.
                PumpUntil(() => rows.Count == 3);
                Assert.Equal(StatusType.Critical, rows["Available Memory (MB)"].Status);
                Assert.True(settings.Default.Initialized);
                Assert.Equal("server1", settings.Default.HostAddr);
                Assert.Equal("Windows Server Health", settings.Default.TemplateName);
                form.Close();
            }
        }

        [Fact]
        public void CancelLeavesTheProgramUninitialisedAndClosesIt()
        {
            // Cancelling the wizard should hide the main form, which PumpUntil waits for.
            using (MainForm form = FirstStart(wizard => Find<Button>(wizard, "btnCancel").PerformClick()))
            {
                PumpUntil(() => !form.Visible);
                Assert.False(settings.Default.Initialized);
                Assert.Null(CurrentConfig.Instance.Template);
            }
        }

        [Fact]
        public void BrowsedCountersBecomeANewSavedMonitor()
        {
            WriteHost("server1", "admin", "pw", "Cpu.Load=5", "Mem.Free=300");
            using (GettingStartedForm wizard = new GettingStartedForm())
            {
                wizard.Show();
                Find<ComboBox>(wizard, "cboHost").Text = "server1";
                Find<TextBox>(wizard, "txtUserName").Text = "admin";
                Find<TextBox>(wizard, "txtPassword").Text = "pw";
                Button next = Find<Button>(wizard, "btnNext");
                next.PerformClick();
                Find<RadioButton>(wizard, "radioBrowse").Checked = true;
                next.PerformClick();
                TreeView tree = Find<TreeView>(wizard, "treeWmi");
                Assert.Equal(new[] { "Cpu", "Mem" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                tree.Nodes[0].Checked = true;
                // A class node does not stay checked; only the property nodes under it can be
                // checked.
                Assert.False(tree.Nodes[0].Checked);
                tree.Nodes[0].Nodes[0].Checked = true;
                tree.Nodes[1].Nodes[0].Checked = true;
                // The two checked properties, one from each class, are carried through the last
                // two pages.
                next.PerformClick();
                next.PerformClick();

                Assert.Equal(DialogResult.OK, wizard.DialogResult);
            }
            // Reloading from disk shows the monitor was saved, not just kept in memory: it is
            // named after the host, with each component named Property (Class) and querying that
            // property from that class.
            CurrentConfig.Instance.LoadKnownTemplates();
            ApplicationTemplate saved = CurrentConfig.Instance.Templates["WMI counters on server1"];
            Assert.Equal(new Dictionary<string, string> { { "Load (Cpu)", "SELECT Load FROM Cpu" }, { "Free (Mem)", "SELECT Free FROM Mem" } },
                saved.ComponentTemplates.ToDictionary(c => c.Name, c => c.Settings["Query"].Value));
            Assert.Equal("admin", CurrentConfig.Instance.WmiCredential.UserName);
            Assert.True(settings.Default.Initialized);
        }

        [Fact]
        public void BrowsingAServerThatCantBeReachedShowsWhy()
        {
            using (GettingStartedForm wizard = new GettingStartedForm())
            {
                wizard.Show();
                Find<ComboBox>(wizard, "cboHost").Text = "nosuchhost";
                Button next = Find<Button>(wizard, "btnNext");
                next.PerformClick();
                Find<RadioButton>(wizard, "radioBrowse").Checked = true;
                next.PerformClick();
                // The hosts folder has no nosuchhost.xml, so browsing fails and the reason appears
                // in the error label.
                Assert.Equal("Remote server unreachable.", Find<Label>(wizard, "lblError").Text);
            }
        }
    }
}
