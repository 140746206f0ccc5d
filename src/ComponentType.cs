/*
 * Declares the component kinds as a data contract enum, so serialized templates carry each kind as
 * its EnumMember word rather than its number. The numbers 0 to 20 matter only to code that casts
 * or compares them.
 */
using System.Runtime.Serialization;

namespace WmiMonitor
{
    /// <summary>
    /// Kinds of component. The EnumMember text is what gets serialized, so a template file names
    /// its components' types by these words.
    /// </summary>
    [DataContract(Name = "ComponentType", Namespace = "http://schemas.valtemex.com/2007/08/APM")]
    public enum ComponentType
    {
        /// <summary>
        /// Each Value equals its member name, but only the Value is read and written. A member can
        /// therefore be renamed, and saved files still load as long as its Value stays the same.
        /// </summary>
        [EnumMember(Value = "Process")]
        Process = 0,
        [EnumMember(Value = "ProcessOverSNMP")]
        ProcessOverSNMP = 1,
        [EnumMember(Value = "WindowsService")]
        WindowsService = 2,
        [EnumMember(Value = "WindowsScript")]
        WindowsScript = 3,
        [EnumMember(Value = "LinuxScript")]
        LinuxScript = 4,
        [EnumMember(Value = "WmiPerformanceCounter")]
        WmiPerformanceCounter = 5,
        [EnumMember(Value = "FileChange")]
        FileChange = 6,
        [EnumMember(Value = "FileExistence")]
        FileExistence = 7,
        [EnumMember(Value = "FileSize")]
        FileSize = 8,
        [EnumMember(Value = "FileAge")]
        FileAge = 9,
        [EnumMember(Value = "SnmpGeneric")]
        SnmpGeneric = 10,
        [EnumMember(Value = "LdapUserExperience")]
        LdapUserExperience = 11,
        [EnumMember(Value = "DirectorySize")]
        DirectorySize = 12,
        [EnumMember(Value = "FileCount")]
        FileCount = 13,
        [EnumMember(Value = "OdbcQA")]
        OdbcQA = 14,
        [EnumMember(Value = "SqlQA")]
        SqlQA = 15,
        [EnumMember(Value = "OracleQA")]
        OracleQA = 16,
        [EnumMember(Value = "DownloadSpeed")]
        DownloadSpeed = 17,
        [EnumMember(Value = "WebLink")]
        WebLink = 18,
        [EnumMember(Value = "Tomcat")]
        Tomcat = 19,
        /// <summary>
        /// Because the enum carries DataContract, a new kind needs its own EnumMember with an
        /// unused Value before it can be serialized.
        /// </summary>
        [EnumMember(Value = "PerformanceCounter")]
        PerformanceCounter = 20
    }
}
