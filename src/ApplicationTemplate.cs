using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WmiMonitor
{
   /// <summary>
   /// This class represents an Application Template Set.
   /// It contains information regarding the set itself, and also the collection of
   /// its ComponentTemplates. The Application Template Set holds the current components
   /// as well as the deleted ones that need to be removed.
   /// 
   /// New components are created with AddComponentTemplate, which returns the newly
   /// created item and also adds it to the collection.
   /// </summary>
   [Serializable]
   [DataContract(Namespace = "http://schemas.valtemex.com/2007/08/APM", Name = "ApplicationTemplate")]
   public class ApplicationTemplate : ApplicationBase
   {
      #region Private Fields

      [DataMember(Order = 1, Name = "Id")]
      private int id;

      [DataMember(Order = 2, Name = "IsMockTemplate", IsRequired = false)]
      private bool isMockTemplate;

      [DataMember(Order = 1, Name = "Name", IsRequired = false)]
      private string name = String.Empty;

      [DataMember(Order = 3, Name = "Description", IsRequired = false)]
      private string description = String.Empty;

      [DataMember(Order = 3, Name = "Tags", IsRequired = false)]
      private List<TagInfo> tags;

      [DataMember(Order = 1, Name = "ComponentTemplates", IsRequired = false)]
      private List<ComponentTemplate> componentTemplates;

      [DataMember(Order = 1, Name = "DeletedComponentTemplates", IsRequired = false)]
      private List<ComponentTemplate> deletedComponentTemplates;

      [DataMember(Order = 4, Name = "Created", IsRequired = false)]
      private DateTime created;

      [DataMember(Order = 4, Name = "LastModified", IsRequired = false)]
      private DateTime lastModified;

      // Not serialized in order to avoid confusing the data contract serializer unnecessarily
      // and adding complexity to this class' serialization when there's limited
      // benefit. This also results in smaller serialized templates.
      Dictionary<string, WmiRequest> _wmiQueries = new Dictionary<string, WmiRequest>();
      
      #endregion

      #region Constructors

      /// <summary>
      /// Deserialization does not run constructors or field initializers. A deserialized instance
      /// can therefore hold null lists and a null query cache.
      /// </summary>
      public ApplicationTemplate()
      {
         this.tags = new List<TagInfo>();
         this.componentTemplates = new List<ComponentTemplate>();
         this.deletedComponentTemplates = new List<ComponentTemplate>();
      }

      public ApplicationTemplate(List<ComponentTemplate> componentTemplates)
         : this()
      {
         if (componentTemplates == null)
         {
            throw new ArgumentNullException("componentTemplates");
         }
         // The caller's list is kept as given, so later changes to it show up here.
         this.componentTemplates = componentTemplates;
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// Deep copy made by a serializer round trip. The query cache is not a data member, so the
      /// clone rebuilds it on first use.
      /// </summary>
      public ApplicationTemplate Clone()
      {
         using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
         {
            System.Runtime.Serialization.DataContractSerializer dcs = new System.Runtime.Serialization.DataContractSerializer(typeof(ApplicationTemplate));
            dcs.WriteObject(ms, this);
            // Rewind so ReadObject starts at the data just written.
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            return (dcs.ReadObject(ms) as ApplicationTemplate);
         }
      }
      #endregion

      #region Properties

      ///<summary>
      /// The id. If it's 0 there is no corresponding database entry, and one needs to be created before
      /// monitoring can be enabled.
      /// </summary>
      public int Id { get { return id; } set { id = value; } }

      public string Name { get { return name; } set { name = value; } }

      public bool IsMockTemplate { get { return isMockTemplate; } set { isMockTemplate = value; } }

      public string Description { get { if (description == null) { return String.Empty; } else { return description; } } set { description = value; } }

      public List<TagInfo> Tags { get { if (tags == null) { tags = new List<TagInfo>(); } return tags; } set { tags = value; } }
      
      public List<ComponentTemplate> ComponentTemplates { get { return componentTemplates; } }

      public List<ComponentTemplate> DeletedComponentTemplates { get { return deletedComponentTemplates; } }

      protected override SettingLevel DefaultSettingLevel { get { return SettingLevel.Template; } }

      public DateTime Created
      {
         get { return created; }
         set { created = value; }
      }

      public DateTime LastModified
      {
         get { return lastModified; }
         set { lastModified = value; }
      }

      #endregion

      public ComponentTemplate AddComponentTemplate(ComponentDefinition definition)
      {
         // Clearing the cache makes the next WmiQueries read rebuild it from the changed component
         // list. The null check covers deserialized instances.
         if (_wmiQueries != null)
         {
            _wmiQueries.Clear();
         }

         // Unsaved components get negative ids so they cannot collide with saved ones.
         ComponentTemplate ct = new ComponentTemplate(this.Id, definition, GetNextUnsavedComponentId());
         ComponentTemplates.Add(ct);
         return ct;
      }

      public ComponentTemplate AddComponentTemplate(ComponentBase cmp)
      {
         if (_wmiQueries != null)
         {
            _wmiQueries.Clear();
         }

         ComponentTemplate ct = new ComponentTemplate(this.Id, cmp, GetNextUnsavedComponentId());
         ComponentTemplates.Add(ct);
         return ct;
      }

      public void DeleteComponentTemplate(ComponentTemplate componentTemplate)
      {
         if (_wmiQueries != null)
         {
            _wmiQueries.Clear();
         }

         this.ComponentTemplates.Remove(componentTemplate);
         // The item is added to the deleted list even if it was not in ComponentTemplates.
         this.DeletedComponentTemplates.Add(componentTemplate);
      }

      /// <summary>
      /// Returns one below the smallest id and never more than -1. For ids 5, -1 and -3 it returns
      /// -4; with no components it returns -1.
      /// </summary>
      private long GetNextUnsavedComponentId()
      {
         long id = 0;
         foreach (ComponentTemplate t in this.componentTemplates)
         {
            id = Math.Min(id, t.Id);
         }
         return id - 1;
      }

      /// <summary>
      /// Returns the first component template for a certain component id.  Returns null if the
      /// component id is zero (this indicates that the component should be bound to the whole
      /// application).  Throws an ArgumentOutOfRangeException if the component id cannot be found.
      /// </summary>
      public ComponentTemplate FindComponentTemplate(long componentId)
      {
         // Zero means the lookup is bound to the whole application rather than to a component.
         if (componentId == 0)
         {
            return null;
         }
         foreach (ComponentTemplate t in this.componentTemplates)
         {
            if (t.Id == componentId)
            {
               return t;
            }
         }
         throw new ArgumentOutOfRangeException("componentId", String.Format("No component template with an id of {0}", componentId));
      }

        /// <summary>
        /// Built lazily and returned as is while non-empty. An empty result is rebuilt on every
        /// read.
        /// </summary>
        public Dictionary<string, WmiRequest> WmiQueries
        {
             get
            {
                if (_wmiQueries == null)
                {
                    _wmiQueries = new Dictionary<string, WmiRequest>();
                }
                if (_wmiQueries.Count > 0)
                {
                    return _wmiQueries;
                }
                else
                {
                    foreach (ComponentTemplate ct in ComponentTemplates)
                    {
                        // Components without a "Query" setting, or with a null one, produce no
                        // request.
                        if (ct.Settings.ContainsKey("Query"))
                        {
                            SettingValue query = ct.Settings["Query"];
                            if (query != null)
                            {
                                Threshold threshold = null;
                                // The threshold is optional and stays null without a
                                // "StatisticData" entry.
                                if (ct.Thresholds.ContainsKey("StatisticData"))
                                {
                                    threshold = ct.Thresholds["StatisticData"];
                                }

                                // The host address is read when the cache is built. Requests with
                                // the same Key overwrite earlier ones.
                                WmiRequest request = new WmiRequest(ct.Name.Trim(), ct.Name.Trim(), query.Value, threshold, WmiMonitor.settings.Default.HostAddr.Trim());
                                _wmiQueries[request.Key] = request;
                            }
                        }
                    }
                    return _wmiQueries;
                }
          }
        }
    }

   /// <summary>
   /// Defaults of 300 seconds for frequency and timeout. The single static dictionary is returned
   /// directly, so edits through it affect every caller.
   /// </summary>
   public static class ApplicationTemplateDefinition
   {
      private static readonly Dictionary<string, SettingValue> settings = new Dictionary<string, SettingValue>(StringComparer.InvariantCultureIgnoreCase);

      static ApplicationTemplateDefinition()
      {
         settings["__Frequency"]
            = new SettingValue("300", SettingValueType.Integer, SettingLevel.Template, true);
         settings["__Timeout"]
            = new SettingValue("300", SettingValueType.Integer, SettingLevel.Template, true);
      }

      public static IDictionary<string, SettingValue> DefinitionSettings
      {
         get { return settings; }
      }
   }  // End of public class

}  // End of namespace
