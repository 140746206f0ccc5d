/*
 * Holds one setting as a string value with its type, level and required flag, exposed through
 * plain get/set properties. The DataMember names fix the serialized element names apart from the
 * field names.
 */
using System;
using System.Runtime.Serialization;

namespace WmiMonitor
{
    [Serializable]
    [DataContract(Name = "SettingValue", Namespace = "http://schemas.vendor.example/2007/08/APM")]
    public class SettingValue
    {
        /// <summary>
        /// All four members share Order 1, so DataContractSerializer sorts them by name: Required,
        /// SettingLevel, Value, ValueType.
        /// </summary>
        [DataMember(Name = "ValueType", Order = 1)]
        private SettingValueType valueType;        
        [DataMember(Name = "SettingLevel", Order = 1)]
        private SettingLevel settingLevel;
        [DataMember(Name = "Required", Order = 1)]
        private bool required;
        /// <summary>
        /// DataContractSerializer skips field initializers, so a deserialized instance without a
        /// Value element holds null, not empty.
        /// </summary>
        [DataMember(Name = "Value", Order = 1)]
        private string value = String.Empty;

        public SettingValue()
        {
        }

        /// <summary>
        /// Arguments are stored unchecked, so a null value stays null.
        /// </summary>
        public SettingValue (string value, SettingValueType valueType, SettingLevel settingLevel, bool required)
        {
            this.value = value;
            this.valueType = valueType;
            this.settingLevel = settingLevel;
            this.required = required;
        }

        public SettingValueType ValueType
        {
            get { return valueType; }
            set { valueType = value; }
        }

        public SettingLevel SettingLevel
        {
            get { return settingLevel; }
            set { settingLevel = value; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public bool Required
        {
            get { return required; }
            set { required = value; }
        }
    }
}
