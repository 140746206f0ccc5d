// Stand-in for the community template site (a sign-in site that can't be reached here),
// used to run and test the program's template import and export.

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml;

namespace ThwackStandIn
{
    /// <summary>
    /// Serves a local HTTP imitation of the template site. Start loads each file in the templates
    /// folder that parses as a named template into an in-memory list, numbering them from 1 in
    /// ordinal path order, and a background thread then takes requests until Stop closes the
    /// listener. GET /productfeeds/xmlfeed.aspx returns an RSS feed of the list with one shared
    /// view count, which each feed request raises. POST to downloadfromproduct.ashx or
    /// uploadfromproduct.ashx reads a URL-encoded form whose Username and Password must equal the
    /// constructor's values. A download by fileid raises that template's download count and returns
    /// its bytes, while an upload must hold a named template and is stored as UTF-8 under the next
    /// id. The list, the id counter and the view count are shared between threads under one lock. A
    /// second Start does nothing, but Start after Stop reloads the folder and resets all counters.
    /// </summary>
    public class ThwackServer : IDisposable
    {
        private const string TemplateNamespace = "http://schemas.valtemex.com/2007/08/APM";

        private static readonly XmlReaderSettings ReaderSettings =
            new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };

        private readonly int port;
        private readonly string username;
        private readonly string password;
        private readonly string templatesFolder;
        private readonly object sync = new object();
        private readonly List<TemplateFile> files = new List<TemplateFile>();
        private HttpListener listener;
        private Thread thread;
        private int nextId = 1;
        private int feedViews;

        public ThwackServer(int port, string username, string password, string templatesFolder)
        {
            this.port = port;
            this.username = username;
            this.password = password;
            this.templatesFolder = templatesFolder;
        }

        public void Start()
        {
            if (listener != null)
            {
                return;
            }

            LoadFolder();

            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();

            thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            HttpListener current = listener;
            if (current == null)
            {
                return;
            }

            listener = null;
            try
            {
                current.Stop();
                current.Close();
            }
            catch (Exception)
            {
                // The listener may already be closed.
            }

            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join(5000);
            }

            thread = null;
        }

        public void Dispose()
        {
            Stop();
        }

        private string BaseUrl
        {
            get { return "http://127.0.0.1:" + port + "/"; }
        }

        private void LoadFolder()
        {
            lock (sync)
            {
                files.Clear();
                nextId = 1;
                feedViews = 0;

                if (string.IsNullOrEmpty(templatesFolder) || !Directory.Exists(templatesFolder))
                {
                    return;
                }

                string[] paths = Directory.GetFiles(templatesFolder);
                Array.Sort(paths, StringComparer.Ordinal);

                foreach (string path in paths)
                {
                    byte[] data = File.ReadAllBytes(path);
                    string name;
                    string description;
                    string creator;
                    try
                    {
                        using (XmlReader reader = XmlReader.Create(new MemoryStream(data), ReaderSettings))
                        {
                            ReadTemplate(reader, out name, out description, out creator);
                        }
                    }
                    catch (XmlException e)
                    {
                        Console.Error.WriteLine("Skipping " + path + ": " + e.Message);
                        continue;
                    }

                    if (name == null)
                    {
                        Console.Error.WriteLine("Skipping " + path + ": no template name.");
                        continue;
                    }

                    files.Add(new TemplateFile
                    {
                        Id = nextId++,
                        Name = name,
                        Description = description ?? string.Empty,
                        Creator = creator ?? "unknown",
                        Published = File.GetLastWriteTime(path),
                        Data = data
                    });
                }
            }
        }

        // Reads the name and description of the first template, and the creator
        // comment ("<!-- creator: NAME -->") placed before the root element, if any.
        // Returns a null name when the XML holds no named template.
        private static void ReadTemplate(XmlReader reader, out string name, out string description, out string creator)
        {
            name = null;
            description = null;
            creator = null;

            var document = new XmlDocument { XmlResolver = null };
            document.Load(reader);

            foreach (XmlNode node in document.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    break;
                }

                if (node.NodeType == XmlNodeType.Comment)
                {
                    string text = node.Value.Trim();
                    if (text.StartsWith("creator:", StringComparison.OrdinalIgnoreCase))
                    {
                        creator = text.Substring("creator:".Length).Trim();
                    }
                }
            }

            XmlElement root = document.DocumentElement;
            if (root == null || root.LocalName != "ArrayOfApplicationTemplate" || root.NamespaceURI != TemplateNamespace)
            {
                return;
            }

            XmlElement template = ChildElement(root, "ApplicationTemplate");
            if (template == null)
            {
                return;
            }

            XmlElement nameElement = ChildElement(template, "Name");
            if (nameElement != null && nameElement.InnerText.Trim().Length > 0)
            {
                name = nameElement.InnerText;
            }

            XmlElement descriptionElement = ChildElement(template, "Description");
            if (descriptionElement != null)
            {
                description = descriptionElement.InnerText;
            }
        }

        private static XmlElement ChildElement(XmlElement parent, string localName)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                var element = node as XmlElement;
                if (element != null && element.LocalName == localName && element.NamespaceURI == TemplateNamespace)
                {
                    return element;
                }
            }

            return null;
        }

        private void Serve()
        {
            HttpListener current = listener;
            while (current != null && current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = current.GetContext();
                }
                catch (Exception)
                {
                    // Stop() closes the listener, which ends GetContext with an exception.
                    break;
                }

                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Request failed: " + e.Message);
                    try
                    {
                        Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes("Internal error"));
                    }
                    catch (Exception)
                    {
                        // The response may already have been sent.
                    }
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant();
            string method = request.HttpMethod.ToUpperInvariant();

            if (method == "GET" && path == "/productfeeds/xmlfeed.aspx")
            {
                Reply(context, 200, "application/rss+xml; charset=utf-8", BuildFeed());
            }
            else if (method == "POST" && path == "/api/downloadfromproduct.ashx")
            {
                Download(context, ReadForm(request));
            }
            else if (method == "POST" && path == "/api/uploadfromproduct.ashx")
            {
                Upload(context, ReadForm(request));
            }
            else
            {
                ReplyText(context, 404, "Not found");
            }
        }

        private byte[] BuildFeed()
        {
            List<TemplateFile> snapshot;
            int views;
            lock (sync)
            {
                feedViews++;
                views = feedViews;
                snapshot = files.Select(f => f.Copy()).ToList();
            }

            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
            var stream = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("rss");
                writer.WriteAttributeString("version", "2.0");
                writer.WriteStartElement("channel");
                writer.WriteElementString("title", "Application monitor templates");

                foreach (TemplateFile file in snapshot)
                {
                    string link = BaseUrl + "files/" + file.Id;
                    writer.WriteStartElement("item");
                    writer.WriteElementString("title", file.Name);
                    writer.WriteElementString("link", link);
                    writer.WriteElementString("pubdate", file.Published.ToUniversalTime().ToString("R"));
                    writer.WriteElementString("creator", file.Creator);
                    writer.WriteElementString("downloads", file.Downloads.ToString());
                    writer.WriteElementString("views", views.ToString());
                    writer.WriteStartElement("enclosure");
                    writer.WriteAttributeString("url", link);
                    writer.WriteAttributeString("length", file.Data.Length.ToString());
                    writer.WriteEndElement();
                    writer.WriteElementString("description", file.Description);
                    writer.WriteElementString("downloadid", file.Id.ToString());
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }

            return stream.ToArray();
        }

        private void Download(HttpListenerContext context, NameValueCollection form)
        {
            if (!SignedIn(form))
            {
                ReplyText(context, 401, "Unauthorized");
                return;
            }

            int id;
            byte[] data = null;
            if (int.TryParse(form["fileid"], out id))
            {
                lock (sync)
                {
                    TemplateFile file = files.FirstOrDefault(f => f.Id == id);
                    if (file != null)
                    {
                        file.Downloads++;
                        data = file.Data;
                    }
                }
            }

            if (data == null)
            {
                ReplyText(context, 404, "Unknown file id");
                return;
            }

            Reply(context, 200, "text/xml", data);
        }

        private void Upload(HttpListenerContext context, NameValueCollection form)
        {
            if (!SignedIn(form))
            {
                ReplyText(context, 401, "Unauthorized");
                return;
            }

            string xml = form["template"];
            if (string.IsNullOrWhiteSpace(xml))
            {
                ReplyText(context, 400, "Missing template");
                return;
            }

            string name;
            string description;
            string creator;
            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(xml), ReaderSettings))
                {
                    ReadTemplate(reader, out name, out description, out creator);
                }
            }
            catch (XmlException)
            {
                name = null;
                description = null;
            }

            if (name == null)
            {
                ReplyText(context, 400, "Not a template");
                return;
            }

            // The text is stored as UTF-8, so an encoding named in the XML declaration
            // (for example utf-16 from a StringWriter) is replaced to match the bytes.
            string stored = Regex.Replace(xml, "^\\s*<\\?xml[^>]*\\?>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>");

            int id;
            lock (sync)
            {
                id = nextId++;
                files.Add(new TemplateFile
                {
                    Id = id,
                    Name = name,
                    Description = description ?? string.Empty,
                    Creator = form["Username"],
                    Published = DateTime.Now,
                    Data = new UTF8Encoding(false).GetBytes(stored)
                });
            }

            ReplyText(context, 200, "Uploaded as file " + id);
        }

        private bool SignedIn(NameValueCollection form)
        {
            return form["Username"] == username && form["Password"] == password;
        }

        private static NameValueCollection ReadForm(HttpListenerRequest request)
        {
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            return HttpUtility.ParseQueryString(body, Encoding.UTF8);
        }

        private static void ReplyText(HttpListenerContext context, int status, string text)
        {
            Reply(context, status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }

        private static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }

        private class TemplateFile
        {
            public int Id;
            public string Name;
            public string Description;
            public string Creator;
            public DateTime Published;
            public byte[] Data;
            public int Downloads;

            public TemplateFile Copy()
            {
                return (TemplateFile)MemberwiseClone();
            }
        }
    }
}
