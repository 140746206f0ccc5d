/*
 * Translates exceptions raised during WMI access into short messages for display. The public
 * method checks the exception's runtime type. A ManagementException goes to a private overload
 * that maps its ManagementStatus code to fixed text. Unauthorized access and one recognized COM
 * error get fixed messages, and anything else returns its own Message. Unmapped status codes
 * produce a generic string built from the code's name and integer value.
 */
#region REFERENCES
using System;
#endregion

namespace WmiMonitor
{
	#region WmiExceptionHelper
	static class WmiExceptionHelper
	{
		public static string GetUserFriendlyString(Exception ex)
		{
			// The as cast gives the argument the static type ManagementException, so the call
			// binds to the private overload instead of recursing into this one.
			if (ex is System.Management.ManagementException)
				return GetUserFriendlyString(ex as System.Management.ManagementException);
			if (ex is System.UnauthorizedAccessException)
				return "Unauthorized - Username or password is invalid.";
			if (ex is System.Runtime.InteropServices.COMException)
			{
				// ToUpper makes the match case-insensitive. A COMException without this code falls
				// through to its raw Message.
				if (ex.Message.ToUpper().Contains("0X800706BA"))
					return "Remote server unreachable.";
			}
			return ex.Message;
		}
		private static string GetUserFriendlyString(System.Management.ManagementException ex)
		{
			System.Management.ManagementStatus status = ex.ErrorCode;
			// Each listed status returns at once, so control only reaches the final return for
			// statuses not named here.
			switch (status)
			{
				#region Status Switch
				case System.Management.ManagementStatus.AccessDenied:
					return "Access Denied: Username or password is invalid.";
				case System.Management.ManagementStatus.CriticalError:
					return "Critical error.";
				case System.Management.ManagementStatus.Failed:
					return "Call failed.";
				case System.Management.ManagementStatus.InitializationFailure:
					return "Initialization failure.";
				case System.Management.ManagementStatus.InvalidClass:
					return "Invalid WMI class specified.";
				case System.Management.ManagementStatus.InvalidContext:
					return "Invalid context.";
				case System.Management.ManagementStatus.InvalidQuery:
					return "Invalid WQL query.  Please verify WQL query syntax.";
				case System.Management.ManagementStatus.InvalidStream:
				// These three stream and marshalling statuses share one message.
				case System.Management.ManagementStatus.MarshalInvalidSignature:
				case System.Management.ManagementStatus.MarshalVersionMismatch:
					return "Network communications corrupted.";
				case System.Management.ManagementStatus.LocalCredentials:
					return "You must select 'Use Current Windows Credentials' to monitor local WMI data.";
				case System.Management.ManagementStatus.NotAvailable:
					return "The remote server is not available.";
				case System.Management.ManagementStatus.OutOfDiskSpace:
					return "Out of disk space; operation aborted.";
				case System.Management.ManagementStatus.OutOfMemory:
					return "Out of memory; operation aborted.";
				case System.Management.ManagementStatus.PrivilegeNotHeld:
					return "Insufficient priviliges.";
				case System.Management.ManagementStatus.ProviderFailure:
					return "WMI provider failure after initialization.";
				case System.Management.ManagementStatus.ProviderLoadFailure:
					return "COM error loading WMI provider.";
				case System.Management.ManagementStatus.ProviderNotCapable:
					return "WMI provider unsupported.";
				case System.Management.ManagementStatus.ProviderNotFound:
					return "WMI provider not found.";
				case System.Management.ManagementStatus.ServerTooBusy:
					return "Server too busy.";
				case System.Management.ManagementStatus.ShuttingDown:
					return "WMI is shutting down; operation aborted.";
				case System.Management.ManagementStatus.Timedout:
					return "Operation timed out.";
				case System.Management.ManagementStatus.TransportFailure:
					return "Transport failure.";
				// These parse and aggregation statuses reuse the same text as InvalidQuery.
				case System.Management.ManagementStatus.UnparsableQuery:
				case System.Management.ManagementStatus.AggregatingByObject:
				case System.Management.ManagementStatus.MissingAggregationList:
				case System.Management.ManagementStatus.MissingGroupWithin:
					return "Invalid WQL query.  Please verify WQL query syntax.";
				#endregion
			}
			// Produces "WMI error: " followed by the enum name and its integer value in
			// parentheses, with no space between them.
			return "WMI error: " + ex.ErrorCode.ToString() + "(" + ((int)ex.ErrorCode) + ")";
		}
	}
	#endregion
}
