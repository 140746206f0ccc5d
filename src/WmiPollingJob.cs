/*
 * Callback types reporting a WMI polling failure or completed results.
 */
namespace WmiMonitor
{
    using System;

    internal delegate void WMIError(Exception ex);
    internal delegate void WMIResultsReady(WMIPollingContext results);
}
