/*
 * Tests ThwackListControl and ConfigForm against a ThwackServer run in-process on a fixed port,
 * with one account and a folder of template files. ThwackSite is shared by every test in
 * ThwackTests as an xUnit class fixture, while each test's constructor sets matching credentials
 * and clears the list's static cache time. The tests list the server's monitors, import a checked
 * one, call the private CheckForWMI and UploadTemplateToThwack methods by reflection, and check
 * that an upload shows up in a fresh listing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using ThwackStandIn;
using Xunit;

namespace WmiMonitor.Tests
{
    /// <summary>
    /// One site for all the tests, at the address of the tests' App.config.
    /// </summary>
    public class ThwackSite : IDisposable
    {
        public static readonly string Templates = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates");

        /// <summary>
        /// The account given here matches the credentials ThwackTests sets, so logins succeed until
        /// a test changes the password.
        /// </summary>
        private readonly ThwackServer _server = new ThwackServer(18555, "alice", "secret", Templates);

        public ThwackSite()
        {
            _server.Start();
        }

        public void Dispose()
        {
            _server.Dispose();
        }
    }

    public class ThwackTests : AppTest, IClassFixture<ThwackSite>
    {
        private static readonly string Templates = ThwackSite.Templates;

        public ThwackTests()
        {
            CurrentConfig.Instance.ThwackUsername = "alice";
            CurrentConfig.Instance.ThwackPassword = "secret";
            // The list keeps the feed for a minute; each test reads it afresh.
            typeof(ThwackListControl).GetField("_lastCacheUpdate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.MinValue);
        }

        private static ListView LoadList(ThwackListControl list)
        {
            // InitializeList fills the list from the server before the ListView is looked up.
            list.InitializeList();
            return Find<ListView>(list, "listView1");
        }

        [Fact]
        public void ImportsTheCheckedMonitorWithTheUsersAccount()
        {
            bool? canGoOn = null;
            using (Form form = new Form())
            {
                // The callback records whether the wizard may move on, and the form is shown so
                // the control's handles exist.
                ThwackListControl list = new ThwackListControl(ok => canGoOn = ok);
                form.Controls.Add(list);
                form.Show();
                ListViewItem item = LoadList(list).Items.Cast<ListViewItem>().Single(i => i.Text == "Processor Detail");
                Assert.Equal("jmarlow", item.SubItems[1].Text);
                item.Checked = true;

                // The checked item is imported here; the callback must then report true and the
                // imported monitor must hold its four components in this order.
                list.BeforeNavigateForeward();

                Assert.True(canGoOn);
                Assert.Equal(new[] { "Idle Time (%)", "User Time (%)", "Threads", "Processes" },
                    list.ApplicationTemplateToImport.ComponentTemplates.Select(c => c.Name));
            }
        }

        [Fact]
        public void ImportStripsNonWmiComponentsAndFindsNoneInAMonitorWithoutThem()
        {
            MethodInfo checkForWmi = typeof(ThwackListControl).GetMethod("CheckForWMI", BindingFlags.NonPublic | BindingFlags.Instance);
            ApplicationTemplate mixed = ImportExportApmTemplates.ApplicationTemplateImportFromFile(Path.Combine(Templates, "print-server.apm-template"))[0];
            ApplicationTemplate web = ImportExportApmTemplates.ApplicationTemplateImportFromFile(Path.Combine(Templates, "web-site-availability.apm-template"))[0];
            using (ThwackListControl list = new ThwackListControl())
            {
                // CheckForWMI removes non-WMI components from the template it is given, so the
                // checks on mixed after this call see only the two WMI counters left.
                Assert.Equal("SomeFound", checkForWmi.Invoke(list, new object[] { mixed }).ToString());
                Assert.True(mixed.ComponentTemplates.All(c => c.Type == ComponentType.WmiPerformanceCounter));
                Assert.Equal(2, mixed.ComponentTemplates.Count);
                Assert.Equal("NoneFound", checkForWmi.Invoke(list, new object[] { web }).ToString());
            }
        }

        [Fact]
        public void AMonitorExportedFromTheConfigurationDialogShowsUpInTheList()
        {
            ApplicationTemplate mine = Monitor("My Counters", "Load", "SELECT Load FROM Cpu", null);
            CurrentConfig.Instance.Templates[mine.Name] = mine;
            using (MainForm main = new MainForm())
            using (ConfigForm config = new ConfigForm(main))
            using (ThwackListControl list = new ThwackListControl())
            {
                MethodInfo upload = typeof(ConfigForm).GetMethod("UploadTemplateToThwack", BindingFlags.NonPublic | BindingFlags.Instance);
                // The same args array serves both uploads, with its second slot left null for the
                // method's other parameter.
                object[] args = { mine, null };
                Assert.Equal(HttpStatusCode.OK, upload.Invoke(config, args));

                // The uploaded monitor is listed because the constructor cleared the cache time,
                // and its author column holds the configured user name.
                ListViewItem item = LoadList(list).Items.Cast<ListViewItem>().Single(i => i.Text == "My Counters");
                Assert.Equal("alice", item.SubItems[1].Text);

                CurrentConfig.Instance.ThwackPassword = "wrong";
                Assert.Equal(HttpStatusCode.Unauthorized, upload.Invoke(config, args));
            }
        }
    }
}
