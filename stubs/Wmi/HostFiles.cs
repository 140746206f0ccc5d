// Stand-in for the WMI service of a Windows host and the System.Management client, for running the
// program on Linux. This file is the "service" side: each host is served from a file HOST.xml in
// the folder named by WMI_HOSTS, else in hosts/ beside this assembly, and WQL is evaluated on it.
//
// <host user="monitor" password="Secret1">     user and password are optional
//   <class name="Win32_PerfFormattedData_PerfOS_Memory">
//     <instance>
//       <property name="AvailableMBytes">2048</property>
//     </instance>
//   </class>
// </host>

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace System.Management
{
    /// <summary>
    /// Plays the WMI service of a host from an XML file. Load finds HOST.xml by case-insensitive
    /// file name in the WMI_HOSTS folder, or in hosts beside the assembly, and reads it again on
    /// each call; when there is no file it throws the RPC-unavailable COMException. Host turns the
    /// file's class, instance and property elements into lists. WqlQuery.Parse splits a query into
    /// an optional select list, a class name and equality conditions, and Host.Run checks every
    /// named property against the class before returning one ManagementObject per matching
    /// instance. Each object holds only the selected properties. Class and property names match in
    /// any case, and a property an instance lacks comes back with a null value.
    /// </summary>
    internal static class HostFiles
    {
        /// <summary>
        /// The HOST part of \\HOST\root\cimv2. "." is the local machine, as in WMI.
        /// </summary>
        internal static string HostNameFromPath(string path)
        {
            string rest = (path ?? "").TrimStart('\\');
            int end = rest.IndexOf('\\');
            string host = end < 0 ? rest : rest.Substring(0, end);
            return host == "." ? "localhost" : host;
        }

        /// <summary>
        /// Reads the host's file afresh. No file means the host is not there.
        /// </summary>
        internal static Host Load(string hostName)
        {
            string folder = Environment.GetEnvironmentVariable("WMI_HOSTS");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Path.GetDirectoryName(typeof(HostFiles).Assembly.Location), "hosts");
            }
            if (!string.IsNullOrEmpty(hostName) && Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*.xml"))
                {
                    if (string.Equals(Path.GetFileNameWithoutExtension(file), hostName, StringComparison.OrdinalIgnoreCase))
                    {
                        var document = new XmlDocument();
                        document.Load(file);
                        return new Host(document.DocumentElement);
                    }
                }
            }
            throw new COMException("The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)",
                unchecked((int)0x800706BA));
        }
    }

    internal class HostClass
    {
        public string Name;
        /// <summary>Property names over all instances, in order of first appearance.</summary>
        public List<string> PropertyNames = new List<string>();
        /// <summary>Each instance maps a property name (any case) to its text.</summary>
        public List<Dictionary<string, string>> Instances = new List<Dictionary<string, string>>();

        public string FindProperty(string name)
        {
            foreach (string p in PropertyNames)
            {
                if (string.Equals(p, name, StringComparison.OrdinalIgnoreCase))
                {
                    return p;
                }
            }
            return null;
        }
    }

    internal class Host
    {
        private readonly string _user;
        private readonly string _password;
        private readonly List<HostClass> _classes = new List<HostClass>();

        public Host(XmlElement root)
        {
            _user = root.GetAttribute("user");
            _password = root.GetAttribute("password");
            foreach (XmlElement classElement in root.SelectNodes("class"))
            {
                var hostClass = new HostClass { Name = classElement.GetAttribute("name") };
                foreach (XmlElement instanceElement in classElement.SelectNodes("instance"))
                {
                    var instance = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (XmlElement propertyElement in instanceElement.SelectNodes("property"))
                    {
                        string name = propertyElement.GetAttribute("name");
                        if (hostClass.FindProperty(name) == null)
                        {
                            hostClass.PropertyNames.Add(name);
                        }
                        instance[name] = propertyElement.InnerText;
                    }
                    hostClass.Instances.Add(instance);
                }
                _classes.Add(hostClass);
            }
        }

        /// <summary>
        /// A host that names a user accepts only that user (name in any case) with that password.
        /// </summary>
        public void CheckCredentials(ConnectionOptions options)
        {
            if (string.IsNullOrEmpty(_user))
            {
                return;
            }
            string user = options == null ? null : options.Username;
            string password = options == null ? null : options.Password;
            if (string.IsNullOrEmpty(user)
                || !string.Equals(user, _user, StringComparison.OrdinalIgnoreCase)
                || (password ?? "") != _password)
            {
                throw new UnauthorizedAccessException("Access is denied.");
            }
        }

        public List<ManagementObject> Run(WqlQuery query)
        {
            var results = new List<ManagementObject>();
            if (string.Equals(query.ClassName, "meta_class", StringComparison.OrdinalIgnoreCase))
            {
                // One object per class definition: its property names, without values.
                if (query.Selected != null || query.Conditions.Count > 0)
                {
                    // Any select list or WHERE clause on meta_class is refused here, unlike WMI,
                    // which accepts for example WHERE __CLASS = 'Win32_Process' to pick one class
                    // definition.
                    throw new ManagementException(ManagementStatus.InvalidQuery);
                }
                foreach (HostClass c in _classes)
                {
                    var properties = new List<PropertyData>();
                    foreach (string name in c.PropertyNames)
                    {
                        properties.Add(new PropertyData(name, null));
                    }
                    results.Add(new ManagementObject(c.Name, properties));
                }
                return results;
            }

            HostClass hostClass = null;
            foreach (HostClass c in _classes)
            {
                if (string.Equals(c.Name, query.ClassName, StringComparison.OrdinalIgnoreCase))
                {
                    hostClass = c;
                    break;
                }
            }
            if (hostClass == null)
            {
                throw new ManagementException(ManagementStatus.InvalidClass);
            }

            List<string> selected = new List<string>();
            foreach (string name in query.Selected ?? hostClass.PropertyNames)
            {
                string known = hostClass.FindProperty(name);
                if (known == null)
                {
                    throw new ManagementException(ManagementStatus.InvalidQuery);
                }
                if (!selected.Contains(known))
                {
                    selected.Add(known);
                }
            }
            foreach (WqlCondition condition in query.Conditions)
            {
                if (hostClass.FindProperty(condition.Property) == null)
                {
                    throw new ManagementException(ManagementStatus.InvalidQuery);
                }
            }

            foreach (Dictionary<string, string> instance in hostClass.Instances)
            {
                bool matches = true;
                foreach (WqlCondition condition in query.Conditions)
                {
                    string actual;
                    instance.TryGetValue(condition.Property, out actual);
                    if (!condition.Matches(actual))
                    {
                        matches = false;
                        break;
                    }
                }
                if (!matches)
                {
                    continue;
                }
                var properties = new List<PropertyData>();
                foreach (string name in selected)
                {
                    string value;
                    instance.TryGetValue(name, out value);
                    properties.Add(new PropertyData(name, value));
                }
                results.Add(new ManagementObject(hostClass.Name, properties));
            }
            return results;
        }
    }

    internal class WqlCondition
    {
        public string Property;
        public string Value;
        public bool IsNumber;

        /// <summary>
        /// Numbers compare by value, strings without regard to case. A missing value matches nothing.
        /// </summary>
        public bool Matches(string actual)
        {
            if (actual == null)
            {
                return false;
            }
            if (IsNumber)
            {
                double a;
                return double.TryParse(actual, NumberStyles.Float, CultureInfo.InvariantCulture, out a)
                    && a == double.Parse(Value, NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            return string.Equals(actual, Value, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// SELECT * | p1, p2 ... FROM Class [WHERE p = 'v' [AND q = 'w' ...]]
    /// </summary>
    internal class WqlQuery
    {
        /// <summary>The selected property names, or null for *.</summary>
        public List<string> Selected;
        public string ClassName;
        public List<WqlCondition> Conditions = new List<WqlCondition>();

        private enum Kind { Word, String, Number, Symbol }

        private struct Token
        {
            public Kind Kind;
            public string Text;
        }

        public static WqlQuery Parse(string text)
        {
            List<Token> tokens = Tokenize(text ?? "");
            int i = 0;
            var query = new WqlQuery();

            Expect(tokens, ref i, "SELECT");
            if (IsSymbol(tokens, i, "*"))
            {
                i++;
            }
            else
            {
                query.Selected = new List<string>();
                query.Selected.Add(Name(tokens, ref i));
                while (IsSymbol(tokens, i, ","))
                {
                    i++;
                    query.Selected.Add(Name(tokens, ref i));
                }
            }
            Expect(tokens, ref i, "FROM");
            query.ClassName = Name(tokens, ref i);
            if (i < tokens.Count)
            {
                Expect(tokens, ref i, "WHERE");
                while (true)
                {
                    var condition = new WqlCondition();
                    condition.Property = Name(tokens, ref i);
                    // Conditions can only be property = string or number, joined by AND, unlike
                    // WQL, which also has OR, NOT, parentheses, <, >, <> and LIKE; each of these
                    // ends in InvalidQuery here.
                    if (!IsSymbol(tokens, i, "="))
                    {
                        throw Invalid();
                    }
                    i++;
                    if (i >= tokens.Count || (tokens[i].Kind != Kind.String && tokens[i].Kind != Kind.Number))
                    {
                        throw Invalid();
                    }
                    condition.Value = tokens[i].Text;
                    condition.IsNumber = tokens[i].Kind == Kind.Number;
                    i++;
                    query.Conditions.Add(condition);
                    if (i == tokens.Count)
                    {
                        break;
                    }
                    Expect(tokens, ref i, "AND");
                }
            }
            return query;
        }

        private static List<Token> Tokenize(string text)
        {
            var tokens = new List<Token>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'))
                    {
                        i++;
                    }
                    tokens.Add(new Token { Kind = Kind.Word, Text = text.Substring(start, i - start) });
                }
                else if (char.IsDigit(c) || (c == '-' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                {
                    int start = i;
                    i++;
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
                    {
                        i++;
                    }
                    string number = text.Substring(start, i - start);
                    double unused;
                    if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out unused))
                    {
                        throw Invalid();
                    }
                    tokens.Add(new Token { Kind = Kind.Number, Text = number });
                }
                else if (c == '\'' || c == '"')
                {
                    // A string ends at the next matching quote and keeps its backslashes as
                    // written, unlike WQL, where a backslash escapes the next character, so a path
                    // written with doubled backslashes is compared here with both still in it.
                    int end = text.IndexOf(c, i + 1);
                    if (end < 0)
                    {
                        throw Invalid();
                    }
                    tokens.Add(new Token { Kind = Kind.String, Text = text.Substring(i + 1, end - i - 1) });
                    i = end + 1;
                }
                else if (c == '*' || c == ',' || c == '=')
                {
                    tokens.Add(new Token { Kind = Kind.Symbol, Text = c.ToString() });
                    i++;
                }
                else
                {
                    throw Invalid();
                }
            }
            return tokens;
        }

        private static void Expect(List<Token> tokens, ref int i, string keyword)
        {
            if (i >= tokens.Count || tokens[i].Kind != Kind.Word
                || !string.Equals(tokens[i].Text, keyword, StringComparison.OrdinalIgnoreCase))
            {
                throw Invalid();
            }
            i++;
        }

        private static string Name(List<Token> tokens, ref int i)
        {
            if (i >= tokens.Count || tokens[i].Kind != Kind.Word)
            {
                throw Invalid();
            }
            return tokens[i++].Text;
        }

        private static bool IsSymbol(List<Token> tokens, int i, string symbol)
        {
            return i < tokens.Count && tokens[i].Kind == Kind.Symbol && tokens[i].Text == symbol;
        }

        private static ManagementException Invalid()
        {
            return new ManagementException(ManagementStatus.InvalidQuery);
        }
    }
}
