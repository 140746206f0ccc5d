/*
 * Keeps an in-memory table of credentials keyed by name, ignoring case, that mirrors a
 * Credentials.xml file in the folder of CurrentConfig's saved-monitors file. Deserialize refills
 * the table from that file, and SaveCredential updates one entry and then rewrites the whole file.
 * Protect and Unprotect wrap passwords with the Windows data protection API in the current user's
 * scope, and WmiCredential calls them on every password set and get.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace WmiMonitor
{
    /// <summary>
    /// The saved WMI credentials, a file in the user's application-data folder. Passwords are
    /// encrypted for the current user.
    /// </summary>
    static class WmiCredManager
    {
        /// <summary>
        /// Case-insensitive keys make "Admin" and "admin" the same credential, on load and on save
        /// alike.
        /// </summary>
        private static Dictionary<string, WmiCredential> _credentials = new Dictionary<string, WmiCredential>(StringComparer.InvariantCultureIgnoreCase);

        public static string FileNameAndLocation
        {
            get { return Path.Combine(Path.GetDirectoryName(CurrentConfig.Instance.SavedMonitorsFileNameAndLocation), "Credentials.xml"); }
        }

        /// <summary>
        /// Reloads the saved credentials. A missing or unreadable file gives none.
        /// </summary>
        public static void Deserialize()
        {
            // The table is emptied first so a failed read leaves no credentials rather than the
            // ones loaded before.
            _credentials.Clear();
            try
            {
                using (FileStream fs = new FileStream(FileNameAndLocation, FileMode.Open, FileAccess.Read))
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(List<WmiCredential>));
                    foreach (WmiCredential credential in (List<WmiCredential>)serializer.ReadObject(fs))
                    {
                        // The indexer lets a later entry with a duplicate name replace an earlier
                        // one instead of throwing.
                        _credentials[credential.Name] = credential;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Unable to read the saved credentials: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns null when no credential has that name.
        /// </summary>
        public static WmiCredential GetCredentialByName(string name)
        {
            WmiCredential credential;
            // A null name is looked up as the empty string because the dictionary throws on a null
            // key.
            _credentials.TryGetValue(name ?? string.Empty, out credential);
            return credential;
        }

        /// <summary>
        /// Adds or replaces the credential of that name, and saves them all.
        /// </summary>
        public static void SaveCredential(WmiCredential credential)
        {
            _credentials[credential.Name] = credential;
            Directory.CreateDirectory(Path.GetDirectoryName(FileNameAndLocation));
            // FileMode.Create truncates an existing file, so the file is rewritten from the whole
            // table rather than appended to.
            using (FileStream fs = new FileStream(FileNameAndLocation, FileMode.Create))
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(List<WmiCredential>));
                serializer.WriteObject(fs, new List<WmiCredential>(_credentials.Values));
            }
        }

        public static string Protect(string text)
        {
            // Null or empty text maps to the empty string instead of ciphertext, and Unprotect
            // maps the empty string back the same way.
            if (String.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser));
        }

        public static string Unprotect(string encrypted)
        {
            if (String.IsNullOrEmpty(encrypted))
            {
                return string.Empty;
            }
            // Data protected under another user account does not decrypt here, and the resulting
            // exception reaches the caller.
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(encrypted), null, DataProtectionScope.CurrentUser));
        }
    }
}
