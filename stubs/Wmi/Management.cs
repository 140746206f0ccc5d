// Stand-in for the WMI service of a Windows host and the System.Management client, for running the
// program on Linux. This file holds the client types the program uses; HostFiles.cs holds the
// "service" side, which reads hosts/HOST.xml and evaluates WQL queries against it.

using System;
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>
    /// Credentials for a connection. An empty or null Username means the current Windows credentials.
    /// </summary>
    public class ConnectionOptions
    {
        public string Username { get; set; }
        /// <summary>
        /// Password can be read back here, while in System.Management it can only be set.
        /// </summary>
        public string Password { get; set; }
    }

    /// <summary>
    /// A namespace on a host, given as \\HOST\root\cimv2.
    /// </summary>
    public class ManagementScope
    {
        private readonly string _path;
        private readonly ConnectionOptions _options;

        public ManagementScope(string path, ConnectionOptions options)
        {
            _path = path;
            _options = options;
        }

        internal string HostName
        {
            get { return HostFiles.HostNameFromPath(_path); }
        }

        internal ConnectionOptions Options
        {
            get { return _options; }
        }

        /// <summary>
        /// Checks that the host exists and accepts the credentials.
        /// </summary>
        public void Connect()
        {
            // Connect here only loads the host file and checks the credentials, where
            // System.Management opens a connection to the WMI service on the host.
            Host host = HostFiles.Load(HostName);
            host.CheckCredentials(_options);
        }
    }

    public class ObjectQuery
    {
        private readonly string _queryString;

        public ObjectQuery(string queryString)
        {
            _queryString = queryString;
        }

        /// <summary>
        /// QueryString is internal and read-only here, while ObjectQuery in System.Management
        /// exposes it publicly with a setter.
        /// </summary>
        internal string QueryString
        {
            get { return _queryString; }
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly ManagementScope _scope;
        private readonly ObjectQuery _query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            _scope = scope;
            _query = query;
        }

        /// <summary>
        /// Reads the host file again, checks the credentials again, then runs the query.
        /// </summary>
        public IEnumerable<ManagementObject> Get()
        {
            Host host = HostFiles.Load(_scope.HostName);
            host.CheckCredentials(_scope.Options);
            WqlQuery query = WqlQuery.Parse(_query == null ? null : _query.QueryString);
            // The result is a plain sequence of ManagementObject here, where System.Management
            // returns a ManagementObjectCollection.
            return host.Run(query);
        }
    }

    public class ManagementObject
    {
        private readonly string _className;
        private readonly List<PropertyData> _properties;

        internal ManagementObject(string className, List<PropertyData> properties)
        {
            _className = className;
            _properties = properties;
        }

        public IEnumerable<PropertyData> Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// The value of a property, or the class name for "__CLASS".
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                if (string.Equals(propertyName, "__CLASS", StringComparison.OrdinalIgnoreCase))
                {
                    return _className;
                }
                foreach (PropertyData p in _properties)
                {
                    if (string.Equals(p.Name, propertyName, StringComparison.OrdinalIgnoreCase))
                    {
                        return p.Value;
                    }
                }
                throw new ManagementException(ManagementStatus.NotFound);
            }
        }
    }

    public class PropertyData
    {
        private readonly string _name;
        private readonly object _value;

        internal PropertyData(string name, object value)
        {
            _name = name;
            _value = value;
        }

        public string Name
        {
            get { return _name; }
        }

        public object Value
        {
            get { return _value; }
        }
    }

    public class ManagementException : Exception
    {
        private readonly ManagementStatus _errorCode;

        public ManagementException(ManagementStatus errorCode)
            : base(MessageFor(errorCode))
        {
            _errorCode = errorCode;
        }

        public ManagementStatus ErrorCode
        {
            get { return _errorCode; }
        }

        private static string MessageFor(ManagementStatus errorCode)
        {
            switch (errorCode)
            {
                case ManagementStatus.InvalidClass:
                    return "Invalid class";
                case ManagementStatus.InvalidQuery:
                    return "Invalid query";
                case ManagementStatus.NotFound:
                    return "Not found";
                default:
                    return "WMI error " + errorCode + " (0x" + ((int)errorCode).ToString("X8") + ")";
            }
        }
    }

    /// <summary>
    /// WMI's documented result codes (WBEM_S_NO_ERROR and WBEM_E_*).
    /// </summary>
    public enum ManagementStatus
    {
        /// <summary>
        /// Only part of the WMI result codes appear here; the System.Management enum has many more
        /// members.
        /// </summary>
        NoError = 0,
        Failed = unchecked((int)0x80041001),
        NotFound = unchecked((int)0x80041002),
        AccessDenied = unchecked((int)0x80041003),
        ProviderFailure = unchecked((int)0x80041004),
        OutOfMemory = unchecked((int)0x80041006),
        InvalidContext = unchecked((int)0x80041007),
        NotAvailable = unchecked((int)0x80041009),
        CriticalError = unchecked((int)0x8004100A),
        InvalidStream = unchecked((int)0x8004100B),
        InvalidClass = unchecked((int)0x80041010),
        ProviderNotFound = unchecked((int)0x80041011),
        ProviderLoadFailure = unchecked((int)0x80041013),
        InitializationFailure = unchecked((int)0x80041014),
        TransportFailure = unchecked((int)0x80041015),
        InvalidQuery = unchecked((int)0x80041017),
        ProviderNotCapable = unchecked((int)0x80041024),
        ShuttingDown = unchecked((int)0x80041033),
        OutOfDiskSpace = unchecked((int)0x8004103B),
        MarshalVersionMismatch = unchecked((int)0x80041040),
        MarshalInvalidSignature = unchecked((int)0x80041041),
        ServerTooBusy = unchecked((int)0x80041045),
        UnparsableQuery = unchecked((int)0x80041058),
        MissingGroupWithin = unchecked((int)0x8004105A),
        MissingAggregationList = unchecked((int)0x8004105B),
        AggregatingByObject = unchecked((int)0x8004105D),
        PrivilegeNotHeld = unchecked((int)0x80041062),
        LocalCredentials = unchecked((int)0x80041064),
        Timedout = unchecked((int)0x80041069),
    }
}
