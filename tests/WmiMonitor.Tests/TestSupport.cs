/*
 * Gives each xUnit test a fresh program state plus shared helpers. The constructor points
 * WMI_HOSTS at a new temporary folder, deletes the saved-monitors folder, resets settings and
 * empties CurrentConfig, and Dispose clears the variable and removes that folder. WriteHost fills
 * the folder with per-host XML, Monitor builds templates in memory, and PumpUntil, Find and Field
 * let tests wait on and reach into forms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WmiMonitor.Tests
{
    /// <summary>
    /// Each test starts from a new user: default settings, no saved monitors or credentials, and
    /// its own folder of WMI host files.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly string HostsFolder;

        protected AppTest()
        {
            // The GUID keeps repeated or parallel runs from sharing a hosts folder.
            HostsFolder = Path.Combine(Path.GetTempPath(), "wmi-hosts-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(HostsFolder);
            Environment.SetEnvironmentVariable("WMI_HOSTS", HostsFolder);
            // The app-data folder is derived from the saved-monitors path and removed recursively,
            // so no earlier test's monitors survive.
            string appData = Path.GetDirectoryName(CurrentConfig.Instance.SavedMonitorsFileNameAndLocation);
            if (Directory.Exists(appData))
            {
                Directory.Delete(appData, true);
            }
            settings.Default.Reset();
            // Runs after the deletion, so credentials are reread with the saved files gone.
            WmiCredManager.Deserialize();
            CurrentConfig.Instance.Templates.Clear();
            CurrentConfig.Instance.Template = null;
            CurrentConfig.Instance.WmiCredential = null;
        }

        public virtual void Dispose()
        {
            Environment.SetEnvironmentVariable("WMI_HOSTS", null);
            Directory.Delete(HostsFolder, true);
        }

        /// <summary>
        /// Writes HOST.xml with one instance per class; values are "Class.Property=value".
        /// </summary>
        protected void WriteHost(string host, string user, string password, params string[] values)
        {
            StringBuilder xml = new StringBuilder();
            // A null user writes no attributes; otherwise both are written, a null password as
            // empty text.
            xml.AppendFormat("<host{0}>", user == null ? "" : string.Format(" user=\"{0}\" password=\"{1}\"", user, password));
            foreach (string value in values)
            {
                // "Cpu.Load=5" splits into Cpu, Load and 5; each value gets its own class element.
                string[] parts = value.Split('.', '=');
                xml.AppendFormat("<class name=\"{0}\"><instance><property name=\"{1}\">{2}</property></instance></class>", parts[0], parts[1], parts[2]);
            }
            File.WriteAllText(Path.Combine(HostsFolder, host + ".xml"), xml.Append("</host>").ToString());
        }

        protected static ApplicationTemplate Monitor(string name, params object[] componentsAndThresholds)
        {
            ApplicationTemplate template = new ApplicationTemplate { Name = name };
            // Arguments come in triples of name, query and threshold or null; a count not
            // divisible by three throws.
            for (int i = 0; i < componentsAndThresholds.Length; i += 3)
            {
                ComponentDefinition definition = new ComponentDefinition { Name = (string)componentsAndThresholds[i], Type = ComponentType.WmiPerformanceCounter };
                definition.DefinitionSettings["Query"] = new SettingValue((string)componentsAndThresholds[i + 1], SettingValueType.String, SettingLevel.Template, true);
                ComponentTemplate component = template.AddComponentTemplate(definition);
                if (componentsAndThresholds[i + 2] != null)
                {
                    component.StatisticDataThreshold = (Threshold)componentsAndThresholds[i + 2];
                }
            }
            return template;
        }

        protected static void PumpUntil(Func<bool> done, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // DoEvents lets queued UI messages and timers run between checks.
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done(), "timed out");
        }

        protected static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants and takes the first match; a missing name throws rather
            // than returning null.
            return (T)parent.Controls.Find(name, true)[0];
        }

        protected static T Field<T>(object owner, string name)
        {
            // Looks only on the owner's runtime type.
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
        }
    }
}
