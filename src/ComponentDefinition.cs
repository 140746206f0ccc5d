/*
 * Describes a kind of component by id, name, description, type, a category list and a dictionary
 * of definition settings, and ComponentTemplate copies its name, type and settings into a new
 * template. The constructor creates both collections, which are exposed only through getters, so
 * callers fill them in place. ProbeType and ProbeSettingType have no DataMember attribute, so data
 * contract serialization leaves them out.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WmiMonitor 
{
	[Serializable]
	[DataContract(Name = "ComponentDefinition", Namespace = "http://schemas.valtemex.com/2007/08/APM")]
	public class ComponentDefinition 
	{ 

		[DataMember(Name = "Id", Order = 1)]
		private int id;
		[DataMember(Name = "Name", Order = 1)]
		private string name = string.Empty;
		[DataMember(Name = "Description", Order = 2)]
		private string description = string.Empty;
		[DataMember(Name = "Type", Order = 1)]
		private ComponentType type;
		[DataMember(Name = "Categories", Order = 1)]
		private IList<ComponentCategory> categories;
		[DataMember(Name = "DefinitionSettings", Order = 1)]
		private IDictionary<string, SettingValue> definitionSettings;

		private string probeType;
		private string probeSettingType;

		public ComponentDefinition()
		{
			// Setting keys match case-insensitively, like the component settings they are copied
			// into.
			definitionSettings = new Dictionary<string, SettingValue>(StringComparer.InvariantCultureIgnoreCase);
			categories = new List<ComponentCategory>();
		}

		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public ComponentType Type
		{
			get { return type; }
			set { type = value; }
		}

		public string ProbeType
		{
			get { return probeType; }
			set { probeType = value; }
		}

		public string ProbeSettingType
		{
			get { return probeSettingType; }
			set { probeSettingType = value; }
		}

		public IList<ComponentCategory> ComponentCategoryMembership
		{
			get { return categories; }
		}

		public IDictionary<string, SettingValue> DefinitionSettings
		{
			get { return definitionSettings; }
		}
	} 

} 
