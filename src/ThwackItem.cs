using System;
using System.Text.RegularExpressions;
using System.Web;

namespace WmiMonitor
{
    /// <summary>
    /// One monitor listed in the thwack feed.
    /// </summary>
    public class ThwackItem
    {
        public string Title { get; set; }
        public string Link { get; set; }
        public string Author { get; set; }
        public string Downloads { get; set; }
        public string Views { get; set; }
        public string EnclosureUrl { get; set; }
        public string EnclosureSize { get; set; }
        public string Description { get; set; }
        public int FileID { get; set; }
        public DateTime PubDate { get; set; }

        /// <summary>
        /// Reads an RSS date such as "Mon, 14 Dec 2026 11:00:00 GMT". A date that does not parse
        /// leaves PubDate as it was.
        /// </summary>
        public void SetPublicationDateFromString(string text)
        {
            DateTime date;
            if (DateTime.TryParse(text, out date))
            {
                PubDate = date;
            }
        }

        /// <summary>
        /// The description without its markup.
        /// </summary>
        public string UnformattedDescription
        {
            get { return HttpUtility.HtmlDecode(Regex.Replace(Description ?? string.Empty, "<[^>]*>", string.Empty)); }
        }

        public string Tooltip
        {
            get { return string.Format("{0} by {1}\r\nDownloads: {2}, Views: {3}", Title, Author, Downloads, Views); }
        }
    }
}
