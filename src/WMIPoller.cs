using System;
using System.Threading;
using System.Diagnostics;
using System.ComponentModel;
using Microsoft.Win32;
using System.Management;

namespace WmiMonitor
{
   /// <summary>
   /// This is a thread that periodically polls WMI for results.
   /// </summary>
   class WMIPoller
   {
      /// <summary>
      /// Callbacks are passed through ISynchronizeInvoke so they run on the target's thread. The
      /// poller waits until they return or stop is signalled, and a callback that has not run when
      /// stop is signalled is skipped, so a Stop(true) on the target's thread never waits on a poller
      /// that waits on that thread.
      /// </summary>
      private ISynchronizeInvoke _toNotify;
      private WMIResultsReady _onResultsReady;
      private WMIError _onError;

      private Thread _pollingThread = null;
      private ManualResetEvent _stopEvent = null;

      public WMIPoller(ISynchronizeInvoke toNotify, WMIResultsReady onResultsReady, WMIError onError)
      {
         _toNotify = toNotify;
         _onResultsReady = onResultsReady;
         _onError = onError;
      }

      #region Begin and Stop
      /// <summary>
      /// Starts a service thread that periodically polls WMI for results.
      /// </summary>
      /// <exception cref="Exception">Most likely something went wrong starting the thread.
      /// Rare errors happen and we may have to add more exception types to this.</exception>
      public void Start()
      {
         // Restarting joins the old thread first, so only one loop runs at a time.
         if (_pollingThread != null)
         {
            Stop(true);
         }
         _pollingThread = new Thread(PollingLoop);
         _pollingThread.Name = "WMIPoller";
         //Start the poller
         _stopEvent = new ManualResetEvent(false);
         // The stop event is created just before this, so the new loop never sees the previous,
         // already-set event.
         _pollingThread.Start();
      }

      /// <summary>
      /// Stops the thread so we don't leave behind a zombie.  Give it some reasonable amount of time.
      /// </summary>
      /// <param name="waitForExit">If true, we block until the thread exits.
      /// If false, we signal 'stop' and return immediately.</param>
      public void Stop(bool waitForExit)
      {
         if (_stopEvent != null)
         {
            // The event is never reset. Once set, it stays set until Start creates a new one.
            _stopEvent.Set();
         }

         if (waitForExit && _pollingThread != null)
         {
            // Join has no timeout and waits for any WMI query in progress.
            _pollingThread.Join();
            // Without the wait the thread is kept, so that a later Start joins it first.
            _pollingThread = null;
         }
      }
      #endregion

      /// <summary>
      /// The first pass runs immediately. Each later pass starts 30 seconds after the previous one
      /// ends, so the period is 30 seconds plus query time. The template's Frequency is not read
      /// here.
      /// </summary>
      private void PollingLoop() // This is the thread body, running until 'stop' is called.
      {
         // Reused across passes while the configured template object stays the same.
         WMIPollingContext current = null; // Live between samples, so the configuration can be reused.
         // This loop's event. A callback still queued when the loop ends checks it, not the event of
         // a later Start.
         ManualResetEvent stopEvent = _stopEvent;
         // Get the first sample right away
         do
         {
            bool success = true;
            try
            {
               current = Poll(current);
            }
            catch (StopPollingException)
            {
               Trace.TraceError("Caught StopPollingException. Stopping.");
               break;//We're done, so stop looping       
            }
            catch (Exception ex) // Always report errors to the caller if there's a registered delegate.
            {
               Trace.TraceError("Exception during polling: {0}", ex);
               // Nothing is reported after stop is signalled, because the receiver may be closing.
               if (_toNotify != null && _onError != null && !ShouldStop)
               {
                  try
                  {
                     IAsyncResult done = _toNotify.BeginInvoke(new WMIError(delegate(Exception e) { if (!stopEvent.WaitOne(TimeSpan.Zero, false)) _onError(e); }), new Exception[] { ex });
                     WaitHandle.WaitAny(new WaitHandle[] { done.AsyncWaitHandle, stopEvent });
                  }
                  catch (InvalidOperationException ex2) // dialog was closed while we were writing an exception
                  {
                     Trace.TraceError("Exception reporting polling error: {0}", ex2);
                  }
               }
               // A failed pass sends no results, but the loop keeps running.
               success = false;
            }

            if (success && _toNotify != null && _onResultsReady != null && !ShouldStop)
            {
               try
               {
                  IAsyncResult done = _toNotify.BeginInvoke(new WMIResultsReady(delegate(WMIPollingContext c) { if (!stopEvent.WaitOne(TimeSpan.Zero, false)) _onResultsReady(c); }), new WMIPollingContext[] { current });
                  WaitHandle.WaitAny(new WaitHandle[] { done.AsyncWaitHandle, stopEvent });
               }
               catch (InvalidOperationException ex2) // dialog was closed while we were writing an exception
               {
                  Trace.TraceError("Exception reporting polling results: {0}", ex2);
               }
            }
         }
         while (_stopEvent != null && !_stopEvent.WaitOne(TimeSpan.FromSeconds(30.0), false));
      }

      private bool ShouldStop
      {
         // A missing event counts as stopped.
         get { return _stopEvent == null || _stopEvent.WaitOne(TimeSpan.Zero, false); }
      }

      private WMIPollingContext Poll(WMIPollingContext previous)
      {
         return GetCurrentValues(previous);
      }

      private WMIPollingContext GetCurrentValues(WMIPollingContext previous)
      {
         WMIPollingContext current = previous;
         if (previous == null)
         {
            current = new WMIPollingContext(_stopEvent, CurrentConfig.Instance.Template);
         }
         else if (!ReferenceEquals(previous.Template, CurrentConfig.Instance.Template))
         {
            current = new WMIPollingContext(_stopEvent, CurrentConfig.Instance.Template);
         }

         current.RefreshResults();

         return current;
      }
   }
}
