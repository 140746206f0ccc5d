using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WmiMonitor
{
   /// <summary>
   /// Base class for ApplicationTemplate and ApplicationMonitor that provides access to
   /// setting values that all Application types may have.
   /// </summary>
   /// 
   [Serializable]
   [DataContract(Namespace = "http://schemas.valtemex.com/2007/08/APM", Name = "ApplicationBase")]
   public abstract class ApplicationBase
   {
      #region Protected Fields

      /// <summary>
      /// Not required in serialized data, so this field can be null after deserialization. The
      /// Settings getter creates it on demand.
      /// </summary>
      [DataMember(Order = 1, Name = "Settings", IsRequired = false)]
      protected IDictionary<string, SettingValue> settings;
      
      #endregion

      #region Properties

      /// <summary>
      /// Level given to reserved entries that the Frequency and Timeout setters create.
      /// </summary>
      protected abstract SettingLevel DefaultSettingLevel { get; }

      /// <summary>
      /// Gets the the application's configuration settings.
      /// </summary>
      /// <returns>A dictionary whose keys are the names of the settings and whose
      /// values are instances of the SettingValue class.</returns>
      public IDictionary<string, SettingValue> Settings
      {
         get
         {
            EnsureSettingsCreated();
            return settings;
         }
      }

      /// <summary>
      ///  Returns a copy of the settings without the reserved ones, i.e. the settings
      ///  that should be displayed to the user.
      /// </summary>
      public IDictionary<string, SettingValue> DisplayableSettings
      {
         get
         {
            // The copy keeps case-insensitive lookup. Keys are removed from the copy while
            // enumerating the original, so the enumerated collection is never modified.
            Dictionary<string, SettingValue> returnSettings = new Dictionary<string, SettingValue>(Settings, StringComparer.InvariantCultureIgnoreCase);
            foreach (string key in Settings.Keys)
            {
               // Keys starting with "__", such as "__Frequency" and "__Timeout", are reserved and
               // hidden from the user.
               if (key.StartsWith("__"))
               {
                  returnSettings.Remove(key);
               }
            }
            return returnSettings;
         }
      }

      /// <summary>
      /// A useful minimum.  No guarantee that everyone will respect this value.
      /// </summary>
      public readonly static TimeSpan MinPollingFrequencyValue = TimeSpan.FromSeconds(60);

      /// <summary>
      /// Gets or sets the polling frequency.  The minimum is <see cref="MinPollingFrequencyValue"/>.
      /// </summary>
      public TimeSpan Frequency
      {
         get
         {
            // With no entry, the default is 300 seconds, the same as
            // ApplicationTemplateDefinition.
            if (!Settings.ContainsKey("__Frequency"))
            {
               return TimeSpan.FromSeconds(300);
            }
            else
            {
               // The value is stored as a string of seconds. For example, "600" gives 10 minutes.
               return TimeSpan.FromSeconds(Convert.ToDouble(Settings["__Frequency"].Value));
            }
         }
         set
         {
            if (!Settings.ContainsKey("__Frequency"))
            {
               // continue. setting is only enforced once it is saved to database
               Settings["__Frequency"] = new SettingValue(string.Empty, SettingValueType.Integer, DefaultSettingLevel, true);
            }
            // Values below the 60-second minimum are clamped. Setting 30 seconds stores "60", and
            // 90 seconds stores "90". The getter does not clamp values stored elsewhere.
            Settings["__Frequency"].Value = ((value < MinPollingFrequencyValue) ? MinPollingFrequencyValue.TotalSeconds : value.TotalSeconds).ToString();
         }
      }

      public SettingLevel FrequencySettingLevel
      {
         get
         {
            if (Settings.ContainsKey("__Frequency"))
            {
               return Settings["__Frequency"].SettingLevel;
            }
            // Reading with no entry gives None or false, but the setters below index the entry
            // directly and need it to exist first.
            return SettingLevel.None;
         }
         set
         {
            Settings["__Frequency"].SettingLevel = value;
         }
      }

      public bool FrequencySettingRequired
      {
         get
         {
            if (Settings.ContainsKey("__Frequency"))
            {
               return Settings["__Frequency"].Required;
            }
            return false;
         }
         set
         {
            Settings["__Frequency"].Required = value;
         }
      }

      /// <summary>
      /// Gets or sets how long the job/monitor (or app monitor) may take to run before being killed.
      /// </summary>
      public TimeSpan Timeout
      {
         get
         {
            if (!Settings.ContainsKey("__Timeout"))
            {
               return TimeSpan.FromSeconds(300);
            }
            else
            {
               return TimeSpan.FromSeconds(Convert.ToDouble(Settings["__Timeout"].Value));
            }
         }
         set
         {
            if (!Settings.ContainsKey("__Timeout"))
            {
               // continue. setting is only enforced once it is saved to database
               Settings["__Timeout"] = new SettingValue(string.Empty, SettingValueType.Integer, DefaultSettingLevel, true);
            }
            // Unlike Frequency, no minimum is applied here.
            Settings["__Timeout"].Value = value.TotalSeconds.ToString();
         }
      }

      public SettingLevel TimeoutSettingLevel
      {
         get
         {
            if (Settings.ContainsKey("__Timeout"))
            {
               return Settings["__Timeout"].SettingLevel;
            }
            return SettingLevel.None;
         }
         set
         {
            Settings["__Timeout"].SettingLevel = value;
         }
      }

      public bool TimeoutSettingRequired
      {
         get
         {
            if (Settings.ContainsKey("__Timeout"))
            {
               return Settings["__Timeout"].Required;
            }
            return false;
         }
         set
         {
            Settings["__Timeout"].Required = value;
         }
      }

      #endregion

      #region Constructor

      protected ApplicationBase(IDictionary<string, SettingValue> settings)
         : this()
      {
         // The chained constructor runs first. The supplied dictionary then replaces the default
         // one and is used as given, with its own key comparer.
         this.settings = settings;
      }

      protected ApplicationBase()
      {
         EnsureSettingsCreated();
      }

      private void EnsureSettingsCreated()
      {
         if (settings == null)
         {
            // Case-insensitive, so "__frequency" and "__Frequency" are the same key.
            settings = new Dictionary<string, SettingValue>(StringComparer.InvariantCultureIgnoreCase);
         }
      }

      #endregion
   }
}
