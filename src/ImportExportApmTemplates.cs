using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace WmiMonitor
{
    /// <summary>
    /// Static class to Import/Export for APM Templates feature
    /// </summary>
    public static class ImportExportApmTemplates
    {
        /// <summary>
        /// Save ApplicationTemplate with its components to file.
        /// </summary>
        /// <param name="template">Template with components to save</param>
        /// <param name="filename">File name</param>
        /// <returns>True on success.</returns>
        public static bool SaveSingleApplicationTemplateToFile(ApplicationTemplate template, string filename)
        {
            // A whitespace-only name is rejected here. The list overload relies on FileStream
            // throwing instead.
            if (template == null || filename == null || filename.Trim().Length <= 0)
                return false;

            return ApplicationTemplateExportToFile(new List<ApplicationTemplate>() { template }, filename);
        }

        /// <summary>
        /// Imports data from xml.
        /// </summary>
        /// <param name="filename">File to read.</param>
        /// <returns>Templates, or null on failure.</returns>
        public static List<ApplicationTemplate> ApplicationTemplateImportFromFile(string filename)
        {
            List<ApplicationTemplate> ret = null;

            MemoryStream mem = null;
            try
            {
                mem = new MemoryStream();

                // The file is loaded as an XML document and saved to memory first,
                // then deserialized from there.

                XmlDocument doc = new XmlDocument();
                // External resources such as DTDs are not resolved while loading.
                doc.XmlResolver = null;
                doc.Load(filename);
                doc.Save(mem);

                // Any failure here, including the InvalidDataException raised for unsupported
                // content, is swallowed, and the caller gets null.
                ret = ApplicationTemplateImportFromXmlStream(mem);
            }
            catch (Exception ex)
            {
                // No biggie
            }
            finally
            {
                if (mem != null)
                    mem.Close();
            }

            return ret;
        }

        /// <summary>
        /// Imports data from xml.
        /// </summary>
        /// <param name="data">Stream to read from.</param>
        /// <returns>Templates</returns>
        public static List<ApplicationTemplate> ApplicationTemplateImportFromXmlStream(Stream data)
        {
            List<ApplicationTemplate> ret = null;

            try
            {
                // The file import hands over a memory stream left at its end by doc.Save, so
                // without this rewind ReadObject would see no data. A non-seekable stream is read
                // from its current position.
                if (data.CanSeek) data.Position = 0; // Rewind stream
                DataContractSerializer serializer = new DataContractSerializer(typeof(List<ApplicationTemplate>));
                ret = CleanRedundantAppTemplateData((List<ApplicationTemplate>)serializer.ReadObject(data));
            }
            catch (Exception ex)
            {
                // Throw exception and let the hostcontainer take care of this
                throw new InvalidDataException("Selected template is not supported");
            }

            return ret;
        }

        /// <summary>
        /// Save ApplicationTemplates with its components to file.
        /// </summary>
        /// <param name="list">Template with components to save</param>
        /// <param name="filename">File name</param>
        /// <returns>True on success.</returns>
        public static bool ApplicationTemplateExportToFile(List<ApplicationTemplate> list, string filename)
        {
            if (list == null)
                return false;

            bool ret = false;
            FileStream stream = null;
            try
            {
                // FileMode.Create truncates an existing file, so a failed write can leave it empty
                // or partial while the method returns false.
                stream = new FileStream(filename, FileMode.Create);
                ret = ApplicationTemplateExportToStream(list, stream);
                stream.Flush();
            }
            catch (Exception ex)
            {
                ret = false;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return ret;
        }

        /// <summary>
        /// Save ApplicationTemplate with its components to file.
        /// </summary>
        /// <param name="data">Template with components to save</param>
        /// <param name="destination">Where to save.</param>
        /// <returns>True on success.</returns>
        public static bool ApplicationTemplateExportToStream(List<ApplicationTemplate> data, Stream destination)
        {
            if (data == null)
                return false;

            try
            {
                // save with settings
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "    "; // 4 spaces

                // Disposing the writer flushes it but leaves the destination stream open for the
                // caller to close.
                using (XmlWriter writer = XmlWriter.Create(destination, settings))
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(List<ApplicationTemplate>));
                    // The cleanup changes the caller's templates in place, so after an export
                    // their component CredentialSetId values are 0 too.
                    serializer.WriteObject(writer, CleanRedundantAppTemplateData(data));
                    writer.Flush();
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private static List<ApplicationTemplate> CleanRedundantAppTemplateData(List<ApplicationTemplate> list)
        {
            foreach (var template in list)
            {
                foreach (var ct in template.ComponentTemplates)
                {
                    // Zeroed on both save and load, so no credential link leaves or enters through
                    // a template file.
                    ct.CredentialSetId = 0;
                }
            }
            return list;
        }
    }
}
