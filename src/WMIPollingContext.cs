using System;
using System.Collections.Generic;
using System.Threading;
using System.Management;

namespace WmiMonitor
{
   /// <summary>
   /// One sample of WMI results.
   /// 
   /// Also contains a reference to the configuration we used (this could be
   /// important because the configuration could change between polls, 
   /// it doesn't happen in monitor, but let's be flexible)
   /// </summary>
   class WMIPollingContext
   {
      private DateTime _sampleTime;
      private ApplicationTemplate _template;
		private ManualResetEvent _stopEvent;

      public WMIPollingContext(ManualResetEvent stopEvent, ApplicationTemplate template)
		{
			_stopEvent = stopEvent;
			_template = template;
		}

      public DateTime SampleTime { get { return _sampleTime; } }
      public ApplicationTemplate Template { get { return _template; } }

      /// <summary>
      /// Obtain the results from WMI
      /// </summary>
      public void RefreshResults()
      {
         // Taken before the queries run, so it marks the start of the sample.
         _sampleTime = DateTime.Now;
         Dictionary<string, WmiRequest> queries = null;
         // Without a template or a credential, nothing is queried and the request values are left
         // as they were.
         if ((_template != null) && (CurrentConfig.Instance.WmiCredential != null))
         {
            queries = _template.WmiQueries;
            var options = CurrentConfig.Instance.WmiCredential.ToConnectionOptions();
            if (options != null)
            {
               var scope = new ManagementScope(string.Format(@"\\{0}\root\cimv2", settings.Default.HostAddr), options);
               // A connection failure throws out of RefreshResults and reaches PollingLoop's error
               // handler.
               scope.Connect();
               foreach (var request in queries)
               {
                  // Stop is checked between queries. Requests not yet reached keep their previous
                  // values.
                  if ((_stopEvent != null) && _stopEvent.WaitOne(TimeSpan.Zero, false))
                  {
                     break;
                  }

                  double value = Double.NaN;
                  double parsed;
                  // Each query starts without the previous poll's error.
                  request.Value.ErrorMessage = string.Empty;
                  try
                  {
                     var query = new ObjectQuery(request.Value.Query);
                     var searcher = new ManagementObjectSearcher(scope, query);
                     foreach (ManagementObject queryObj in searcher.Get())
                     {
                        foreach (PropertyData p in queryObj.Properties)
                        {
                           if (p != null && p.Value != null)
                           {
                              // For each object, the first property that parses as a number is
                              // used. With several objects, the last object's value is kept. A
                              // failed parse leaves value as it was.
                              if (Double.TryParse(p.Value.ToString(), out parsed))
                              {
                                 value = parsed;
                                 request.Value.Value = value;
                                 break; // done with this object
                              }
                           }
                        }
                     }
                  }
                  catch (Exception ex)
                  {
                     request.Value.ErrorMessage = WmiExceptionHelper.GetUserFriendlyString(ex);
                  }

                  // NaN means no numeric result was found, and the request's Value is set to NaN
                  // as well. A query that failed keeps its own error message.
                  if (Double.IsNaN(value))
                  {
                     if (request.Value.QueryResponseSucceeded)
                     {
                        request.Value.ErrorMessage = "No result available for this WMI counter.";
                     }
                     request.Value.Value = value;
                  }
               }
            }
         }
      }
   }
}
