/*
 * Reports an unexpected exception on the console and in the Windows Application event log. Any
 * failure while doing so is dropped, so it never throws to the caller. The log text is built
 * recursively: the message, type and stack trace, any COM error code or missing-file details, and
 * then each inner exception in turn.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace RemoteCLI
{
	public class ErrorHelper
	{
		public static void WriteError(Exception ex)
		{
			try
			{
				Console.WriteLine(StringTable.UNKNOWN_ERROR);
				Console.WriteLine("Error details: " + FormatExceptionLogString(ex));

				string strEventLogSource = "Enterprise Alert® RemoteCLI";
				string strLogName = "Application";
				string strShortMessage;

				// Write a log entry to the Application Event Log
				strShortMessage = string.Format("An error occurred while executing a command: {0}", FormatExceptionLogString(ex));
								
				// The event source is registered on first use. If checking or creating it throws,
				// the catch below drops the log entry after the console output has been written.
				if (!EventLog.SourceExists(strEventLogSource))
				{
					EventLog.CreateEventSource(strEventLogSource, strLogName);
				}
				EventLog.WriteEntry(strEventLogSource, strShortMessage, EventLogEntryType.Error);

			}
			catch (Exception)
			{
				// well... this failed
			}
		}

		/// <summary>
		/// gererates an extensive error message for debugging purpose. 
		/// </summary>
		/// <param name="ex">the error event</param>
		/// <returns>detailed error message</returns>
		private static string FormatExceptionLogString(Exception ex)
		{
			// A depth of -1 means there is no limit, so every inner exception in the chain is
			// added.
			return FormatExceptionLogString(ex, true, -1);
		}

		private static string FormatExceptionLogString(Exception ex, bool bAddStackTrace, int nMaxInnerExceptions)
		{
			StringBuilder sb;
			COMException comEx;
			FileNotFoundException fnfEx;
			string strFileName;

			// Format exception message

			sb = new StringBuilder(ex.Message);
			sb.Append(Environment.NewLine);
			sb.AppendFormat("Type: {0}", ex.GetType());
			if (bAddStackTrace == true)
			{
				sb.Append(Environment.NewLine);
				sb.Append(ex.StackTrace);
			}

			// Format COM error code
			if (ex is COMException)
			{
				comEx = ex as COMException;
				sb.Append(Environment.NewLine);
				sb.Append("COM Error code: ");
				sb.Append(comEx.ErrorCode);
			}

			// Format client filename
			if (ex is FileNotFoundException)
			{
				fnfEx = ex as FileNotFoundException;
				strFileName = fnfEx.FileName;

				if (strFileName == null)
				{
					strFileName = string.Empty;
				}

				sb.Append(Environment.NewLine);
				sb.AppendFormat("File not found: {0}", strFileName);
				if (fnfEx.FusionLog != null)
				{
					sb.Append(Environment.NewLine);
					sb.AppendFormat("Fusion Log: {0}", fnfEx.FusionLog);
				}
			}

			// Add next inner exception

			if (nMaxInnerExceptions != 0)
			{
				if (ex.InnerException != null)
				{
					// A positive limit counts down at each level. For example, 1 adds one inner
					// exception and then stops, because the nested call receives 0. A negative
					// limit is never decremented.
					if (nMaxInnerExceptions > 0)
					{
						nMaxInnerExceptions--;
					}
					string strEx = FormatExceptionLogString(ex.InnerException, bAddStackTrace, nMaxInnerExceptions);
					sb.Append(Environment.NewLine);
					sb.Append("Inner exception: ");
					sb.Append(strEx);
				}
			}

			return sb.ToString();
		}
	}
}
