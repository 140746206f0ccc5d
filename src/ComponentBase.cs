/*
 * Abstract base for monitored components, holding an id, a name, a type, a settings dictionary and
 * a thresholds dictionary, all serialized as data contracts. The type decides the capability flags
 * (process-based, port, response time, statistics), and those flags choose which thresholds
 * DisplayableThresholds returns. Settings whose keys start with "__" hold internal values such as
 * the credential set and the disabled flag, and DisplayableSettings hides them. Thresholds that
 * were never stored are read as defaults that are not saved, and stored ones are tagged with the
 * DefaultSettingLevel the subclass supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace WmiMonitor 
{ 
	[Serializable]
	[DataContract(Name = "ComponentBase", Namespace = "http://schemas.valtemex.com/2007/08/APM")]
	public abstract class ComponentBase 
	{ 
		public static readonly TimeSpan MinPollingFrequencyValue = TimeSpan.FromSeconds(60);

		[DataMember(Name = "Id", Order = 1)]
		protected long id;
		[DataMember(Name = "Settings", Order = 1)]
		protected IDictionary<string, SettingValue> settings;
		[DataMember(Name = "Thresholds", Order = 2)]
		protected IDictionary<string, Threshold> thresholds;

		protected ComponentBase()
		{
			// Keys compare case-insensitively with the invariant culture, so "__disabled" and
			// "__Disabled" name the same setting; thresholds get the same comparer in
			// EnsureThresholdsCreated.
			settings = new Dictionary<string, SettingValue>(StringComparer.InvariantCultureIgnoreCase);
			EnsureThresholdsCreated();
		}

		public long Id
		{
			get { return id; }
			set { id = value; }
		}

		public bool IsSavedInDatabase
		{
			// Zero, the default for a new object, and any negative id count as not yet stored.
			get { return Id > 0; }
		}

		[DataMember(Name = "Name", Order = 1)]
		protected string name = string.Empty;
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		[DataMember(Name = "Type", Order = 1)]
		protected ComponentType type;
		public ComponentType Type
		{
			get { return type; }
			set { type = value; }
		}

		public bool IsProcessBased
		{
			get
			{
				// Process, ProcessOverSNMP and WindowsService are the only process-based types;
				// every other type, including the script and file types, counts as port-based
				// through IsPortBased.
				switch (Type)
				{
				case ComponentType.Process:
				case ComponentType.ProcessOverSNMP:
				case ComponentType.WindowsService:
					return true;
				}
				return false;
			}
		}

		public bool IsPortBased
		{
			get { return !IsProcessBased; }
		}

		public bool HasVirtualMemorySupport
		{
			get { return IsProcessBased && (Type != ComponentType.ProcessOverSNMP); }
		}

		public bool HasResponseTimeSupport
		{
			get 
			{
				// The list is rebuilt on each read, and only port-based types outside it qualify:
				// FileSize is port-based but listed, so it gets false, while WindowsService
				// already fails the IsPortBased test.
				IList<ComponentType> typesWithNoResponseTime = new List<ComponentType>()
				{
					ComponentType.WindowsScript,
					ComponentType.LinuxScript,
					ComponentType.Process,
					ComponentType.ProcessOverSNMP,
					ComponentType.WindowsService,
					ComponentType.WmiPerformanceCounter,
					ComponentType.FileChange,
					ComponentType.FileExistence,
					ComponentType.FileSize,
                    ComponentType.FileAge,
                    ComponentType.SnmpGeneric,
                    ComponentType.LdapUserExperience,
					ComponentType.DirectorySize,
					ComponentType.FileCount
				};
				return IsPortBased && !typesWithNoResponseTime.Contains(Type); 
			}
		}

		public bool HasStatisticData
		{
			get
			{
				switch (Type)
				{
                case ComponentType.OdbcQA:
					case ComponentType.SqlQA:
					case ComponentType.OracleQA:
					case ComponentType.WmiPerformanceCounter:
					case ComponentType.WindowsScript:
					case ComponentType.LinuxScript:
					case ComponentType.FileSize:
					case ComponentType.FileChange:
					case ComponentType.DownloadSpeed:
					case ComponentType.WebLink:
					case ComponentType.SnmpGeneric:
					case ComponentType.Tomcat:
                    case ComponentType.LdapUserExperience:
                    case ComponentType.FileAge:
                    case ComponentType.PerformanceCounter:
					case ComponentType.DirectorySize:
					case ComponentType.FileCount:
						return true;
				}
				return false;
			}
		}

		private ThresholdOperator DefaultOperator
		{
			get { return (Type == ComponentType.DownloadSpeed) ? ThresholdOperator.Less : ThresholdOperator.Greater; }
		}

		public bool HasPort
		{
			get
			{
				// This list does not follow IsProcessBased: OdbcQA, SqlQA, WmiPerformanceCounter,
				// WindowsScript and PerformanceCounter are port-based yet report no port.
				switch (Type)
				{
				case ComponentType.Process:
				case ComponentType.ProcessOverSNMP:
				case ComponentType.WindowsService:
				case ComponentType.OdbcQA:
				case ComponentType.SqlQA:
				case ComponentType.WmiPerformanceCounter:
				case ComponentType.WindowsScript:
				case ComponentType.PerformanceCounter:
					return false;
				}
				return true;
			}
		}

		#region Thresholds
		public IDictionary<string, Threshold> Thresholds
		{
			get
			{
				// DataContract deserialization skips constructors, so the field can be null after
				// loading, and the getter creates it on first access.
				EnsureThresholdsCreated();
				return thresholds;
			}
		}
		#endregion

		#region Settings

		public IDictionary<string, SettingValue> Settings
		{
			get { return this.settings; }
		}

		public IDictionary<string, SettingValue> DisplayableSettings
		{
			get
			{
				// The copy starts with every entry, and keys are removed from it while the
				// original is enumerated, so the collection being enumerated is never changed.
				Dictionary<string, SettingValue> displayableSettings = new Dictionary<string, SettingValue>(this.settings, StringComparer.InvariantCultureIgnoreCase);
				foreach (string key in this.settings.Keys)
				{
					// Internally used settings start with "__"
					if (key.StartsWith("__"))
						displayableSettings.Remove(key);
				}
				return displayableSettings;
			}
		}
		#endregion

		#region Set of specific settings

        public List<Threshold> DisplayableThresholds
        {
            get
            {
                // The order is response time, statistic data, CPU, physical memory, virtual
                // memory. For example, a Process component has neither response time nor statistic
                // data, so it yields CPU, PMem and VMem, and ProcessOverSNMP drops VMem.
                List<Threshold> thr = new List<Threshold>();
                if (HasResponseTimeSupport) thr.Add(ResponseTimeThreshold);
                if (HasStatisticData) thr.Add(StatisticDataThreshold);
                if (IsProcessBased)
                {
                    thr.Add(CpuThreshold);
                    thr.Add(PhysicalMemoryThreshold);
                    if (HasVirtualMemorySupport) thr.Add(VirtualMemoryThreshold);
                }
                return thr;
            }
        }

		public int CredentialSetId
		{
			get 
			{ 
				// A missing key reads as 0; otherwise the stored text goes through
				// Convert.ToInt32.
				if(!settings.ContainsKey("__CredentialSetId")) return 0;
				return Convert.ToInt32(settings["__CredentialSetId"].Value);
			}
			set 
			{
				if (!settings.ContainsKey("__CredentialSetId"))
				{
					// The entry is created empty, with DefaultSettingLevel and Required set, and
					// then takes the number as text.
					settings["__CredentialSetId"] = new SettingValue("", SettingValueType.Integer, DefaultSettingLevel, true);
				}
				settings["__CredentialSetId"].Value = value.ToString();				
			}
		}

		public SettingLevel CredentialSetIdSettingLevel
		{
			get 
			{
				if (!settings.ContainsKey("__CredentialSetId")) return SettingLevel.None;
				return settings["__CredentialSetId"].SettingLevel;
			}
			set
			{
				// The __CredentialSetId entry must already exist, for example through the
				// CredentialSetId setter, or the indexer throws KeyNotFoundException.
				settings["__CredentialSetId"].SettingLevel = value;
			}
		}

		public bool CredentialSetIdSettingRequired
		{
			get
			{
				if (!settings.ContainsKey("__CredentialSetId")) return false;
				return settings["__CredentialSetId"].Required;
			}
			set
			{
				// Same precondition as the level setter above: the entry must already exist.
				settings["__CredentialSetId"].Required = value;
			}
		}

		public Threshold CpuThreshold
		{
			get { return GetThreshold("CPU", 80, 90, ThresholdOperator.Greater); }
			set { SetThreshold("CPU", value); }
		}

		public Threshold PhysicalMemoryThreshold
		{
			get { return GetThreshold("PMem", 80, 90, ThresholdOperator.Greater); }
			set { SetThreshold("PMem", value); }
		}

		public Threshold VirtualMemoryThreshold
		{
			get { return GetThreshold("VMem", 80, 90, ThresholdOperator.Greater); }
			set { SetThreshold("VMem", value); }
		}

		public Threshold ResponseTimeThreshold
		{
            get { return GetThreshold("Response", double.MaxValue, double.MaxValue, ThresholdOperator.Greater); }
			set { SetThreshold("Response", value); }
		}

		public Threshold StatisticDataThreshold
		{
			get
			{
				ThresholdOperator op = DefaultOperator;
				double defaultLevel = Threshold.DefaultLevel(op);
				// DownloadSpeed gets a Less threshold and every other type a Greater one, with
				// warning and critical both at Threshold.DefaultLevel for that operator.
				return GetThreshold("StatisticData", defaultLevel, defaultLevel, op);
			}
			set { SetThreshold("StatisticData", value); }
		}

		public bool IsDisabled
		{
			get
			{
				if (!settings.ContainsKey("__Disabled")) return false;
				// The value is stored as bool.ToString() text ("True" or "False"), which
				// bool.Parse reads back.
				return bool.Parse(settings["__Disabled"].Value);
			}
			set
			{
				if (!settings.ContainsKey("__Disabled"))
				{
					// Unlike the credential entry, a new disabled flag is created with its value
					// already set and with Required false.
					settings["__Disabled"] = new SettingValue(value.ToString(), SettingValueType.Boolean, DefaultSettingLevel, false);
				}
				else
				{
					settings["__Disabled"].Value = value.ToString();
				}
			}
		}

		public SettingLevel IsDisabledSettingLevel
		{
			get
			{
				// A missing entry reports DefaultSettingLevel here, while
				// CredentialSetIdSettingLevel reports None in the same case.
				if (!settings.ContainsKey("__Disabled")) return DefaultSettingLevel;
				return settings["__Disabled"].SettingLevel;
			}
			set
			{
				settings["__Disabled"].SettingLevel = value;
			}
		}

		private Threshold GetThreshold(string thresholdName, double defaultWarning, double defaultCritical, ThresholdOperator defaultOperator)
		{
			Threshold res = null;
			// A missing threshold yields a new default that is not added to the dictionary, so
			// changes to it are lost unless it is passed back through the matching property
			// setter.
			if (!Thresholds.TryGetValue(thresholdName, out res))
			{ // If threshold is not set, return components's defult one
				bool forTemplate = (DefaultSettingLevel == SettingLevel.Template);
                res = new Threshold(defaultWarning, defaultCritical, thresholdName, forTemplate, defaultOperator);
			}
			return res;
		}

		/// <summary>
		/// Modify threshold
		/// </summary>
		/// <param name="thresholdName">Name of the threshold</param>
		private void SetThreshold(string thresholdName, Threshold threshold)
		{
			// The clone is what gets stored, with IsForTemplate taken from DefaultSettingLevel; a
			// null threshold throws NullReferenceException.
			Threshold storedThreshold = threshold.Clone();
			storedThreshold.IsForTemplate = (DefaultSettingLevel == SettingLevel.Template);
			Thresholds[thresholdName] = storedThreshold;
		}

		#endregion

		#region "Abstract methods"

		/// <summary>
		/// This property is used to set a default setting level  (component template or component)
		/// </summary>
		protected abstract SettingLevel DefaultSettingLevel { get; }

		#endregion

		#region "Methods"

		/// <summary>
		/// Id and thresholds stay as they are; only the name, type and settings come from cmp.
		/// </summary>
		public virtual void CopyComponent(ComponentBase cmp)
		{
			name = cmp.Name;
			type = cmp.Type;
			// The settings are copied, so the level change below leaves cmp as it was.
			this.settings = cmp.Settings.ToDictionary(s => s.Key, s => new SettingValue(s.Value.Value, s.Value.ValueType, s.Value.SettingLevel, s.Value.Required), StringComparer.InvariantCultureIgnoreCase);
			// When cmp has no __CredentialSetId, it reads as 0, and the setter then adds the entry
			// here with value "0" and Required set.
			CredentialSetId = cmp.CredentialSetId;

            // Every setting ends at the Instance level, whatever level it had in cmp; only values
            // change, so the enumeration of Keys is not disturbed.
            foreach (string key in this.settings.Keys)
                settings[key].SettingLevel = SettingLevel.Instance;
		}

		private void EnsureThresholdsCreated()
		{
			if (thresholds == null)
			{
				thresholds = new Dictionary<string, Threshold>(StringComparer.InvariantCultureIgnoreCase);
			}
		}
		#endregion
	} 

} 
