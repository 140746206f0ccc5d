/*
 * Serializable data contract pairing an integer id with a name, kept in the category list of
 * ComponentDefinition.
 */
using System;
using System.Runtime.Serialization;

namespace WmiMonitor
{

	[Serializable]
	[DataContract(Name = "ComponentCategory", Namespace = "http://schemas.valtemex.com/2007/08/APM")]
	public class ComponentCategory
	{
		[DataMember(Name = "Id", Order = 1)]
		private int id;
		[DataMember(Name = "Name", Order = 1)]
		private string name;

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
	}
}
