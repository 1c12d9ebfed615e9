/*
 * Formats an exception and its whole InnerException chain into a multi-line diagnostic string, and
 * searches exception messages for a substring down to a chosen depth. GetExceptionAsText writes
 * the outer exception first and then walks the chain, calling WriteException once per level, so
 * every level gets the same block of fields.
 */
using System;
using System.Text;

namespace Evtaria.Common.ExceptionHandling
{
	public static class ExceptionHelper
	{
		/// <summary>
		/// Returns the specified exception's details as text.
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public static string GetExceptionAsText(Exception e)
		{
			StringBuilder sb = new StringBuilder();

			// exceptio details
			if (e != null)
				WriteException(sb, e);

			// inner exception details recursive
			sb.AppendLine();
			sb.AppendLine();
			// The outer exception was written above, so the loop starts at its inner exception. A
			// null e starts the loop at null, and the result is then only the two blank lines.
			for (Exception ex = e?.InnerException; ex != null; ex = ex.InnerException)
			{
				sb.AppendLine("Inner exception");
				WriteException(sb, ex);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Appends the message and stack trace, then type-specific extras (the COM error code, or
		/// the missing file name and fusion log), then each Data entry, then source, type and help
		/// link.
		/// </summary>
		private static void WriteException(StringBuilder sb, Exception e)
		{
			sb.AppendFormat("Ex: {0}\r\n", e.Message);
			sb.AppendFormat("Stack: {0}\r\n", e.StackTrace);

			if (e is System.Runtime.InteropServices.COMException)
			{
				System.Runtime.InteropServices.COMException eCom = (System.Runtime.InteropServices.COMException)e;
				sb.AppendFormat("COM: {0}\r\n", eCom.ErrorCode.ToString());
			}
			if (e is System.IO.FileNotFoundException)
			{
				System.IO.FileNotFoundException eFile = e as System.IO.FileNotFoundException;
				string strFileName = eFile.FileName ?? string.Empty;

				sb.Append(Environment.NewLine);
				sb.AppendFormat("File not found: {0}", strFileName);

				if (eFile.FusionLog != null)
				{
					sb.Append(Environment.NewLine);
					sb.AppendFormat("Fusion Log: {0}", eFile.FusionLog);
				}
			}
			if (e.Data.Count > 0)
			{
				sb.AppendLine("Data:");
				foreach(var key in e.Data.Keys)
					sb.AppendFormat("\tKey: {0}; Value: {1}\r\n", key, e.Data[key]);
			}
			sb.AppendFormat("Source: {0}\r\n", e.Source);
			sb.AppendFormat("Type: {0}\r\n", e.GetType().ToString());
			sb.AppendFormat("HelpLink: {0}\r\n", e.HelpLink);
		}

		public static bool ExceptionTextContains(Exception ex, string strText)
		{
			return ExceptionTextContains(ex, strText, -1);
		}

		/// <summary>
		/// A depth of -1 searches the whole chain. A positive n checks the outer message plus at
		/// most n inner levels. Zero, or any other negative value, checks only ex. Example: depth 1
		/// checks ex, then recurses with 0 to check ex.InnerException, and stops there.
		/// </summary>
		public static bool ExceptionTextContains(Exception ex, string strText, int nInnerExceptionDepths)
		{
			// An empty Message returns false at that level, so the chain below it is not searched.
			if (ex == null || string.IsNullOrEmpty(ex.Message) || string.IsNullOrEmpty(strText))
				return false;

			// string.Contains is ordinal and case-sensitive here.
			if (ex.Message.Contains(strText))
				return true;

			// inner exception handling
			if (nInnerExceptionDepths == -1 || nInnerExceptionDepths > 0)
			{
				if (nInnerExceptionDepths > 0)
					nInnerExceptionDepths--;

				return ExceptionTextContains(ex.InnerException, strText, nInnerExceptionDepths);
			}
			else
				return false;
		}

	}
}
