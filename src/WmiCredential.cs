/*
 * Holds a named WMI login whose three fields are serialized by data contract in the order Name,
 * UserName, PasswordEnc. The password is kept only in encrypted form and is encrypted or decrypted
 * through WmiCredManager on every set or get. ToConnectionOptions turns the login into options for
 * a WMI connection.
 */
using System;
using System.Management;
using System.Runtime.Serialization;

namespace WmiMonitor
{
    /// <summary>
    /// A named user name and password for WMI. An empty user name means the current Windows
    /// credentials. The password is kept encrypted when saved.
    /// </summary>
    [DataContract(Name = "WmiCredential", Namespace = "http://schemas.valtemex.com/2007/08/APM")]
    public class WmiCredential
    {
        [DataMember(Name = "Name", Order = 1)]
        private string name = string.Empty;
        [DataMember(Name = "UserName", Order = 2)]
        private string userName = string.Empty;
        [DataMember(Name = "PasswordEnc", Order = 3)]
        private string passwordEnc = string.Empty;

        public WmiCredential(string name, string userName, string password)
        {
            this.name = name;
            this.userName = userName;
            Password = password;
        }

        public string Name
        {
            get { return name; }
        }

        public string UserName
        {
            get { return userName; }
        }

        public string Password
        {
            get { return WmiCredManager.Unprotect(passwordEnc); }
            set { passwordEnc = WmiCredManager.Protect(value); }
        }

        public ConnectionOptions ToConnectionOptions()
        {
            ConnectionOptions options = new ConnectionOptions();
            // With an empty or null user name, neither user nor password is set, so the connection
            // runs under the current Windows account.
            if (!String.IsNullOrEmpty(userName))
            {
                options.Username = userName;
                options.Password = Password;
            }
            return options;
        }
    }
}
