/*
 * Defines enums that travel through WCF data contracts. Each member's EnumMember value makes it
 * serialize as its name text rather than its integer, so renumbering a member keeps the wire form
 * but renaming its EnumMember value breaks it. Several members also carry a Description that gives
 * a display label which can differ from the name. Every contract shares one namespace, so the
 * contract Name identifies each type within it.
 */
namespace WmiMonitor
{
    using System;
    using System.Runtime.Serialization;
    /// <summary>
    /// The numeric values 0 and 12 match Status.Undefined and Status.Unreachable, so casting a
    /// NodeStatus to Status by value keeps both meanings.
    /// </summary>
    [DataContract(Name="NodeStatus", Namespace="http://schemas.valtemex.com/2007/08/APM")]
    public enum NodeStatus
    {
        [EnumMember(Value="Undefined"), System.ComponentModel.Description("Unknown")]
        Undefined = 0,
        [EnumMember(Value="Unreachable"), System.ComponentModel.Description("Unreachable")]
        Unreachable = 12
    }
    /// <summary>
    /// None is 0, so an unset SettingLevel field defaults to None.
    /// </summary>
    [DataContract(Name="SettingLevel", Namespace="http://schemas.valtemex.com/2007/08/APM")]
    public enum SettingLevel
    {
        [EnumMember(Value="None")]
        None = 0,
        [EnumMember(Value="Template")]
        Template = 1,
        [EnumMember(Value="Instance")]
        Instance = 2
    }
    [DataContract(Name="SettingValueType", Namespace="http://schemas.valtemex.com/2007/08/APM")]
    public enum SettingValueType
    {
        [EnumMember(Value="String")]
        String = 0,
        [EnumMember(Value="Integer")]
        Integer = 1,
        [EnumMember(Value="DateTime")]
        DateTime = 2,
        [EnumMember(Value="Boolean")]
        Boolean = 3,
        [EnumMember(Value="External")]
        External = 4,
        [EnumMember(Value="Option")]
        Option = 5
    }
    /// <summary>
    /// Values 9 through 11 are skipped, and Unreachable is 12, so checks for the highest value
    /// cannot assume the numbers are contiguous.
    /// </summary>
    [DataContract(Name="Status", Namespace="http://schemas.valtemex.com/2007/08/APM")]
    public enum Status
    {
        [EnumMember(Value="Undefined"), System.ComponentModel.Description("Unknown")]
        Undefined = 0,
        /// <summary>
        /// The display label "Up" differs from the serialized name "Available"; NotAvailable
        /// likewise shows as "Down".
        /// </summary>
        [EnumMember(Value="Available"), System.ComponentModel.Description("Up")]
        Available = 1,
        [EnumMember(Value="NotAvailable"), System.ComponentModel.Description("Down")]
        NotAvailable = 2,
        [EnumMember(Value="PartlyAvailable"), System.ComponentModel.Description("Partly Available")]
        PartlyAvailable = 3,
        [EnumMember(Value="NotLicensed"), System.ComponentModel.Description("Not Licensed")]
        NotLicensed = 4,
        [EnumMember(Value="Warning"), System.ComponentModel.Description("Warning")]
        Warning = 5,
        [EnumMember(Value="Critical"), System.ComponentModel.Description("Critical")]
        Critical = 6,
        /// <summary>
        /// Serializes as "IsDisabled" but displays as "Disabled".
        /// </summary>
        [EnumMember(Value="IsDisabled"), System.ComponentModel.Description("Disabled")]
        IsDisabled = 7,
        [EnumMember(Value="Unmanaged"), System.ComponentModel.Description("Unmanaged")]
        Unmanaged = 8,
        [EnumMember(Value="Unreachable"), System.ComponentModel.Description("Unreachable")]
        Unreachable = 12
    }
    /// <summary>
    /// The members run from Greater (0) through Equal (2) to Less (4).
    /// </summary>
    [DataContract(Name="ThresholdOperator", Namespace="http://schemas.valtemex.com/2007/08/APM")]
    public enum ThresholdOperator
    {
        [EnumMember(Value="Greater")]
        Greater = 0,
        [EnumMember(Value="GreaterOrEqual")]
        GreaterOrEqual = 1,
        [EnumMember(Value="Equal")]
        Equal = 2,
        [EnumMember(Value="LessOrEqual")]
        LessOrEqual = 3,
        [EnumMember(Value="Less")]
        Less = 4
    }
    /// <summary>
    /// PastHour is 0, so an unset TimePeriod defaults to the past hour.
    /// </summary>
    [DataContract(Name="TimePeriod", Namespace="http://schemas.valtemex.com/2007/08/APM")]
    public enum TimePeriod
    {
        [EnumMember(Value="PastHour")]
        PastHour = 0,
        [EnumMember(Value="Last2Hours")]
        Last2Hours = 1,
        [EnumMember(Value="Last24Hours")]
        Last24Hours = 2,
        [EnumMember(Value="Today")]
        Today = 3,
        [EnumMember(Value="Yesterday")]
        Yesterday = 4,
        [EnumMember(Value="Last7Days")]
        Last7Days = 5,
        [EnumMember(Value="ThisMonth")]
        ThisMonth = 6,
        [EnumMember(Value="LastMonth")]
        LastMonth = 7,
        [EnumMember(Value="Last30Days")]
        Last30Days = 8,
        [EnumMember(Value="Last2Months")]
        Last2Months = 9,
        [EnumMember(Value="ThisYear")]
        ThisYear = 10,
        [EnumMember(Value="Last12Months")]
        Last12Months = 11,
        /// <summary>
        /// Custom (12) is the highest value.
        /// </summary>
        [EnumMember(Value="Custom")]
        Custom = 12
    }
}
