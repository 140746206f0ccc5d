using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace WmiMonitor
{
    /// <summary>
    /// What the program works with now: the known monitors, the one in use, the WMI credential,
    /// the thwack account, and the addresses of the program's web pages and of thwack.
    /// </summary>
    class CurrentConfig
    {
        public const string MoreFreeToolsLink = "http://www.vendor.example/free-tools";
        public const string MonitorMoreAppsLink = "http://www.vendor.example/application-monitor";
        public const string LogoLink = "http://www.vendor.example";

        private static readonly CurrentConfig _instance = new CurrentConfig();

        private Dictionary<string, ApplicationTemplate> _templates = new Dictionary<string, ApplicationTemplate>();

        private CurrentConfig()
        {
            ThwackFeedUrl = AppSetting("ThwackFeedUrl", "http://community.example/productfeeds/xmlfeed.aspx?showfolder=APM");
            ThwackDownloadUrl = AppSetting("ThwackDownloadUrl", "https://api.community.example/api/downloadfromproduct.ashx");
            ThwackUploadUrl = AppSetting("ThwackUploadUrl", "https://api.community.example/api/uploadfromproduct.ashx");
        }

        public static CurrentConfig Instance
        {
            get { return _instance; }
        }

        public string SavedMonitorsFileNameAndLocation
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ValteMex", "WmiMonitor", "KnownMonitors.xml"); }
        }

        /// <summary>
        /// The known monitors by name.
        /// </summary>
        public Dictionary<string, ApplicationTemplate> Templates
        {
            get { return _templates; }
        }

        public ApplicationTemplate Template { get; set; }

        public WmiCredential WmiCredential { get; set; }

        /// <summary>
        /// Makes host the server to watch, with its credential saved under the host's name and
        /// first in the recent list. The caller saves the settings.
        /// </summary>
        public void UseServer(string host, string userName, string password)
        {
            WmiCredential = new WmiCredential(host, userName, password);
            WmiCredManager.SaveCredential(WmiCredential);
            settings.Default.HostAddr = host;
            settings.Default.Wmi_Credential_Name = host;
            if (settings.Default.HostMru == null)
            {
                settings.Default.HostMru = new System.Collections.Specialized.StringCollection();
            }
            settings.Default.HostMru.Remove(host);
            settings.Default.HostMru.Insert(0, host);
        }

        /// <summary>
        /// Makes template the monitor in use. The caller saves the settings.
        /// </summary>
        public void UseTemplate(ApplicationTemplate template)
        {
            Template = template;
            settings.Default.TemplateName = template.Name;
        }

        #region Known monitors

        /// <summary>
        /// Replaces the known monitors with those saved in the file. A file that can't be read
        /// leaves none.
        /// </summary>
        public void LoadKnownTemplates()
        {
            _templates.Clear();
            List<ApplicationTemplate> list = ImportExportApmTemplates.ApplicationTemplateImportFromFile(SavedMonitorsFileNameAndLocation);
            if (list != null)
            {
                foreach (ApplicationTemplate template in list)
                {
                    _templates[template.Name] = template;
                }
            }
        }

        public bool SaveKnownTemplates()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SavedMonitorsFileNameAndLocation));
            return ImportExportApmTemplates.ApplicationTemplateExportToFile(new List<ApplicationTemplate>(_templates.Values), SavedMonitorsFileNameAndLocation);
        }

        #endregion

        #region thwack

        public string ThwackUsername
        {
            get { return settings.Default.ThwackUsername; }
            set { settings.Default.ThwackUsername = value; }
        }

        public string ThwackPassword
        {
            get { return WmiCredManager.Unprotect(settings.Default.ThwackPasswordEnc); }
            set { settings.Default.ThwackPasswordEnc = WmiCredManager.Protect(value); }
        }

        /// <summary>
        /// The addresses come from the appSettings of the program's configuration file, read
        /// once, so a run can point them at another site.
        /// </summary>
        public string ThwackFeedUrl { get; private set; }

        public string ThwackDownloadUrl { get; private set; }

        public string ThwackUploadUrl { get; private set; }

        private static string AppSetting(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return String.IsNullOrEmpty(value) ? defaultValue : value;
        }

        #endregion
    }
}
