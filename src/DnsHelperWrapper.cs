using System;
using System.Net;
using System.Net.Sockets;

namespace WmiMonitor
{
    /// <summary>
    /// Reverse lookups that give up after a few seconds instead of blocking on a missing DNS entry.
    /// </summary>
    static class DnsHelperWrapper
    {
        private static readonly TimeSpan LookupTimeout = TimeSpan.FromSeconds(5);

        public static IAsyncResult BeginGetHostEntry(IPAddress address, AsyncCallback callback, object state)
        {
            return Dns.BeginGetHostEntry(address, callback, state);
        }

        /// <summary>
        /// Returns null when the name can't be found in time.
        /// </summary>
        public static IPHostEntry EndGetHostEntry(IAsyncResult result)
        {
            if (!result.AsyncWaitHandle.WaitOne(LookupTimeout, false))
            {
                return null;
            }
            try
            {
                return Dns.EndGetHostEntry(result);
            }
            catch (SocketException)
            {
                return null;
            }
        }
    }
}
