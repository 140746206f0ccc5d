/*
 * Component template tied to an application template id, whose DefaultSettingLevel is Template, so
 * thresholds set on it are marked for the template. Two constructors build a template under a
 * given component id from a ComponentDefinition or from another component, copying name, type and
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WmiMonitor
{
	[Serializable]
	[DataContract(Name = "ComponentTemplate", Namespace = "http://schemas.valtemex.com/2007/08/APM")]
	public class ComponentTemplate : ComponentBase
	{
		[DataMember(Name = "ApplicationTemplateId", Order = 1)]
		private int applicationTemplateId;

		public ComponentTemplate() : base()
		{
		}

		public ComponentTemplate(int applicationTemplateId)
			: base()
		{
			this.applicationTemplateId = applicationTemplateId;
		}

		public ComponentTemplate(int applicationTemplateId, ComponentDefinition definition, long componentId)
			: this(applicationTemplateId)
		{
			id = componentId;
			name = definition.Name;
			type = definition.Type;
			ApplySettings(definition.DefinitionSettings);
		}

		public ComponentTemplate(int applicationTemplateId, ComponentBase cmp, long componentId)
			: this(applicationTemplateId)
		{
			id = componentId;
			name = cmp.Name;
			type = cmp.Type;
			// Only the settings come from cmp; its thresholds are not copied.
			ApplySettings(cmp.Settings);
		}

		private void ApplySettings(IDictionary<string, SettingValue> settings)
		{
			// Each copied setting takes the Template level whatever its source level; Add throws
			// ArgumentException on a key already present, and the dictionary here starts empty
			// from the base constructor.
			foreach (KeyValuePair<string, SettingValue> setting in settings)
			{
				this.settings.Add(setting.Key, new SettingValue(setting.Value.Value, setting.Value.ValueType,
					SettingLevel.Template, setting.Value.Required));
			}
		}

		#region Protected properties
		protected override SettingLevel DefaultSettingLevel
		{
			get { return SettingLevel.Template; }
		}
		#endregion

		#region Public properties
		public int ApplicationTemplateId
		{
			get { return applicationTemplateId; }
			set { applicationTemplateId = value; }
		}
		#endregion
	}
}
