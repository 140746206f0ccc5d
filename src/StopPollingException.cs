using System;

namespace WmiMonitor
{
   /// <summary>
   /// Thrown during polling to make the polling thread stop.
   /// </summary>
   class StopPollingException : Exception
   {
      /// <summary>
      /// PollingLoop catches this and ends the thread without reporting an error.
      /// </summary>
      public StopPollingException()
      {
      }
   }
}
