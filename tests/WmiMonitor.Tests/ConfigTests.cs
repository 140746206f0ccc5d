/*
 * Drives the configuration dialog, the known-monitor list, template export and import, the about
 * box and the help button of the monitor application, mostly through its real forms. Each test
 * seeds the shared CurrentConfig.Instance and settings.Default before it builds a form, and
 * several tests reload those stores afterwards to check what was persisted. Modal dialogs block
 * the calling test, so a test first queues its dialog answers with Drive and only then makes the
 * call that opens the dialog; the answers run from a timer inside the dialog's message loop.
 * Private members are reached by reflection through Call and Field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using WmiMonitor.UIControls;
using Xunit;

namespace WmiMonitor.Tests
{
    public class ConfigTests : AppTest
    {
        /// <summary>
        /// Runs each step in turn from a timer, so that steps can answer modal dialogs; a step
        /// returns false while the dialog it needs is not up yet.
        /// </summary>
        private static void Drive(params Func<bool>[] steps)
        {
            // Index of the step still to succeed; the tick handler closes over it, so a step that
            // returns false is retried on the next tick, 50 ms later, until it returns true. With
            // zero steps the first tick stops the timer.
            int next = 0;
            // A Windows Forms timer raises Tick through the message loop of the UI thread, and a
            // modal dialog runs its own loop on that thread, so the steps keep running while
            // ShowDialog blocks the caller.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                if (next < steps.Length && steps[next]())
                {
                    next++;
                }
                // Checked after the step runs, so the timer stops on the same tick on which the
                // last step succeeds.
                if (next == steps.Length)
                {
                    timer.Stop();
                }
            };
            timer.Start();
        }

        private static T OpenForm<T>(string name) where T : Form
        {
            // OpenForms looks the form up by its Name and gives null when no open form has it; the
            // as cast also gives null for a form of another type, and Drive steps read either null
            // as not up yet.
            return Application.OpenForms[name] as T;
        }

        private static void Call(object owner, string method, params object[] args)
        {
            // An unknown method name makes GetMethod return null and the call throw
            // NullReferenceException; an exception inside the invoked method arrives wrapped in a
            // TargetInvocationException.
            owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        [Fact]
        public void OkInTheConfigurationDialogAppliesTheSettingsAndPollsTheNewServerAndMonitor()
        {
            // server2 is written with the user admin, the password pw and a Queue of 7, so a Queue
            // row showing 7 proves the poll reached server2 with the credentials typed into the
            // dialog.
            WriteHost("server1", null, null, "Cpu.Load=5");
            WriteHost("server2", "admin", "pw", "Disk.Queue=7");
            CurrentConfig.Instance.Templates["Cpu"] = Monitor("Cpu", "Load", "SELECT Load FROM Cpu", null);
            CurrentConfig.Instance.Templates["Disk"] = Monitor("Disk", "Queue", "SELECT Queue FROM Disk", null);
            // Both monitors are saved so that the known-monitor list opened from the dialog can
            // offer Disk.
            CurrentConfig.Instance.SaveKnownTemplates();
            CurrentConfig.Instance.UseServer("server1", "", "");
            settings.Default.TemplateName = "Cpu";
            // With Initialized and TemplateName set, the test expects MainForm to poll Cpu on
            // server1 as soon as it is shown.
            settings.Default.Initialized = true;
            settings.Default.Save();

            using (MainForm form = new MainForm())
            {
                form.Show();
                Dictionary<string, QueryDisplayItem> rows = Field<Dictionary<string, QueryDisplayItem>>(form, "_queryDisplayMap");
                // Waiting for the Load row ensures the first poll of server1 reached the display
                // before the configuration changes.
                PumpUntil(() => rows.ContainsKey("Load"));
                // The dialog is opened from the tray while the window is hidden, with the monitor's
                // group expanded; the new monitor's group starts collapsed all the same.
                WmiQueryType group = Field<WmiQueryType>(form, "_wmiQuery");
                group.Expand();
                form.Hide();

                ConfigForm config = null;
                // The answers are queued before LaunchConfigDlg because that call does not return
                // until the configuration dialog has closed.
                Drive(
                    () =>
                    {
                        config = OpenForm<ConfigForm>("configForm");
                        if (config == null)
                        {
                            return false;
                        }
                        Find<ComboBox>(config, "cboHost").Text = "server2";
                        Find<TextBox>(config, "txtUserName").Text = "admin";
                        Find<TextBox>(config, "txtPassword").Text = "pw";
                        Find<TrackBar>(config, "trackTransparency").Value = 60;
                        Find<CheckBox>(config, "chkTopMost").Checked = true;
                        // The Load click is posted rather than performed inline: it opens the
                        // modal monitor list, and an inline click would block this tick before it
                        // returns true, so later ticks would rerun this step instead of moving to
                        // the next.
                        config.BeginInvoke(new Action(() => Find<Button>(config, "btnLoad").PerformClick()));
                        return true;
                    },
                    () =>
                    {
                        frmKnownMonitorsList list = OpenForm<frmKnownMonitorsList>("frmKnownMonitorsList");
                        if (list == null)
                        {
                            return false;
                        }
                        Find<ListBox>(list, "lstMonitors").SelectedItem = "Disk";
                        Find<Button>(list, "btnOK").PerformClick();
                        return true;
                    },
                    () =>
                    {
                        // Waits until the list has closed, so OK on the configuration dialog is
                        // not pressed while the list's modal loop is still running.
                        if (OpenForm<frmKnownMonitorsList>("frmKnownMonitorsList") != null)
                        {
                            return false;
                        }
                        Find<Button>(config, "btnOK").PerformClick();
                        return true;
                    });
                Call(form, "LaunchConfigDlg");

                // Queue appears only after a poll of server2 with the Disk monitor has returned a
                // result.
                PumpUntil(() => rows.ContainsKey("Queue"));
                form.Show();
                Assert.False(group.pnlOuterContainer.Visible);
                Assert.Equal("7", Field<StatusItem>(rows["Queue"], "_statusItem").Description);
                // The trackbar value 60 becomes an opacity of 0.6, compared to two decimal places.
                Assert.Equal(0.6, form.Opacity, 2);
                Assert.True(form.TopMost);
                form.Close();
            }
            // Reload discards the in-memory values and rereads the saved settings, so the asserts
            // below check what OK persisted rather than what is cached.
            settings.Default.Reload();
            Assert.Equal("server2", settings.Default.HostAddr);
            // The new host goes to the front of the MRU list, ahead of server1.
            Assert.Equal(new[] { "server2", "server1" }, settings.Default.HostMru.Cast<string>());
            Assert.Equal("Disk", settings.Default.TemplateName);
            // The credentials are read back from their saved form, so the password must have been
            // stored when OK was pressed.
            WmiCredManager.Deserialize();
            Assert.Equal("pw", WmiCredManager.GetCredentialByName("server2").Password);
        }

        [Fact]
        public void DeleteRemovesTheMonitorFromTheListAndTheSavedFile()
        {
            CurrentConfig.Instance.Templates["Cpu"] = Monitor("Cpu", "Load", "SELECT Load FROM Cpu", null);
            CurrentConfig.Instance.Templates["Disk"] = Monitor("Disk", "Queue", "SELECT Queue FROM Disk", null);
            CurrentConfig.Instance.SaveKnownTemplates();
            // Opened for deletion with Cpu as the chosen monitor; pressing OK is all that carries
            // out the delete.
            using (frmKnownMonitorsList list = new frmKnownMonitorsList(frmKnownMonitorsList.Action.Delete, "Cpu"))
            {
                list.Show();
                Find<Button>(list, "btnOK").PerformClick();
                Assert.Equal(DialogResult.OK, list.DialogResult);
            }
            Assert.Equal(new[] { "Disk" }, CurrentConfig.Instance.Templates.Keys);
            // Rereading the saved templates proves the delete reached the file and not only the
            // in-memory dictionary.
            CurrentConfig.Instance.LoadKnownTemplates();
            Assert.Equal(new[] { "Disk" }, CurrentConfig.Instance.Templates.Keys);
        }

        [Fact]
        public void AnExportedMonitorFileReadsBackWhole()
        {
            string file = Path.Combine(HostsFolder, "Cpu.apm-template");
            // One query has a GreaterOrEqual threshold of 80 and 90 and the other has none, so the
            // round trip must keep both a threshold and its absence.
            ApplicationTemplate template = Monitor("Cpu",
                "Load", "SELECT Load FROM Cpu", new Threshold(80, 90, "StatisticData", true, ThresholdOperator.GreaterOrEqual),
                "Free", "SELECT Free FROM Mem", null);
            Assert.True(ImportExportApmTemplates.SaveSingleApplicationTemplateToFile(template, file));

            ApplicationTemplate read = ImportExportApmTemplates.ApplicationTemplateImportFromFile(file).Single();

            Assert.Equal("Cpu", read.Name);
            // The component order must survive the round trip as well as the query texts.
            Assert.Equal(new[] { "SELECT Load FROM Cpu", "SELECT Free FROM Mem" }, read.ComponentTemplates.Select(c => c.Settings["Query"].Value));
            Threshold threshold = read.WmiQueries["Load"].Threshold;
            Assert.Equal(new[] { 80.0, 90.0 }, new[] { threshold.WarnLevel, threshold.CriticalLevel });
            Assert.Equal(ThresholdOperator.GreaterOrEqual, threshold.ThresholdOperator);
            Assert.Null(read.WmiQueries["Free"].Threshold);
        }

        [Fact]
        public void AMonitorFileWithoutItsOptionalSettingsAndThresholdsReadsWithTheDefaults()
        {
            string file = Path.Combine(HostsFolder, "Cpu.apm-template");
            Assert.True(ImportExportApmTemplates.SaveSingleApplicationTemplateToFile(Monitor("Cpu", "Load", "SELECT Load FROM Cpu", null), file));
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("a", "http://schemas.valtemex.com/2007/08/APM");
            // The union selects the template-level Settings element and every Thresholds element;
            // the prefix a is bound to the file's namespace because XPath names without a prefix
            // match only elements in no namespace.
            foreach (XmlNode node in doc.SelectNodes("//a:ApplicationTemplate/a:Settings | //a:Thresholds", ns))
            {
                node.ParentNode.RemoveChild(node);
            }
            doc.Save(file);

            // Each read starts from the file, as reading one setting makes the missing ones.
            Assert.Empty(ImportExportApmTemplates.ApplicationTemplateImportFromFile(file).Single().DisplayableSettings);
            ApplicationTemplate read = ImportExportApmTemplates.ApplicationTemplateImportFromFile(file).Single();
            // With no settings left in the file, the frequency falls back to 300 seconds and the
            // component has no thresholds set.
            Assert.Equal(TimeSpan.FromSeconds(300), read.Frequency);
            Assert.True(read.ComponentTemplates[0].StatisticDataThreshold.HasNoThresholds);
        }

        [Fact]
        public void TheTrayMenuOpensTheAboutBoxAndOkClosesIt()
        {
            string text = null;
            using (MainForm form = new MainForm())
            {
                Drive(() =>
                {
                    aboutFrm about = OpenForm<aboutFrm>("aboutFrm");
                    if (about == null)
                    {
                        return false;
                    }
                    // The label texts are captured inside the step, while the about box is still
                    // open.
                    text = Find<Label>(about, "lblProductName").Text + " " + Find<Label>(about, "lblVersion").Text;
                    Find<Button>(about, "btnOK").PerformClick();
                    return true;
                });
                // The tray menu handler is invoked directly and returns only after the about box
                // has closed, so the text is in place for the assertion below.
                Call(form, "aboutToolStripMenuItem_Click", form, EventArgs.Empty);
            }
            Assert.Equal("ValteMex WMI Monitor Version 1.0.0", text);
        }

        [Fact]
        public void TheHelpButtonOpensTheHelpPageBesideTheProgram()
        {
            string viewer = Path.Combine(HostsFolder, "viewer.sh");
            string opened = Path.Combine(HostsFolder, "opened.txt");
            // The script writes its first argument into opened.txt, so the test can read which
            // address ShowHelp passed on.
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > " + opened + "\n");
            // chmod makes the script executable, and WaitForExit ensures that has happened before
            // ShowHelp can start it.
            System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
            // The test expects ShowHelp to start the program named in MONO_HELP_VIEWER with the
            // help page's address.
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            try
            {
                using (MainForm form = new MainForm())
                {
                    MainForm.ShowHelp(form);
                }
                // The viewer runs as a separate process, so the test waits; the length check
                // covers the moment when echo has created the file but not yet written to it.
                PumpUntil(() => File.Exists(opened) && File.ReadAllText(opened).Length > 0);
            }
            finally
            {
                // Cleared in finally so that a failed wait does not leave the viewer set for later
                // tests in the same process.
                Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", null);
            }
            // The address is a file URL built from the startup path, and the page itself must have
            // been copied beside the test assembly.
            Assert.Equal("file://" + Path.Combine(Application.StartupPath, "help/WmiMonitor.htm"), File.ReadAllText(opened).Trim());
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "help", "WmiMonitor.htm")));
        }
    }
}
