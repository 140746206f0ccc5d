/*
 * Holds one WMI query's identity, target server, threshold and outcome. The constructor fixes key,
 * name, query, threshold and server name, while the measured value and any error text are set
 * afterwards through the writable properties. Success is derived from the error text rather than
 * stored separately.
 */
using System;

namespace WmiMonitor
{
    public class WmiRequest
    {
        private Threshold _threshold;
        private double _value;        
        private string _key=string.Empty;
        private string _name=string.Empty;
        private string _query=string.Empty;
        /// <summary>
        /// Warn and critical levels are read from application settings when the object is created,
        /// and the constructor leaves them unchanged.
        /// </summary>
        private int _warnThreshold=settings.Default.Wmi_Warn;
        private int _errThreshold=settings.Default.Wmi_Critical;
        private string _servername=string.Empty;
        private string _errMsg=string.Empty;

        public WmiRequest(string key, string name, string query, Threshold threshold,string servername)
        {
            _key = key;
            _name = name;
            _query = query;
            _threshold = threshold;
            _servername = servername;
        }

        public string Key
        {
            get { return _key; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Query
        {
            get { return _query; }
        }

        public Threshold Threshold
        {
            get { return _threshold; }
        }

        public string ServerName
        {
            get { return _servername; }
        }

        public double Value
        {
            get { return _value; }
            set { _value=value; }
        }

        public string ErrorMessage
        {
            get
            {
                // Returns empty instead of null, so callers and QueryResponseSucceeded never see a
                // null string.
                if (_errMsg!=null)
                {
                    return _errMsg.Trim();
                }
                else
                {
                    return string.Empty;
                }
            }
            set { _errMsg=value.Trim(); }
        }

        public bool QueryResponseSucceeded
        {
            get
            {
                // Success depends only on the trimmed error text, so an error of only whitespace,
                // such as "  ", still counts as a successful response.
                return string.IsNullOrEmpty(ErrorMessage);
            }
        }
    }
}
