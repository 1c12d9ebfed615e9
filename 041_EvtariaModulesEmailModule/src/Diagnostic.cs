/*
 * Formats exceptions and trace messages into text for debug logging, and every public method is
 * marked [Conditional("DEBUG")] so calls to it are dropped from builds compiled without the DEBUG
 * symbol. Trace(Exception) walks an exception and its InnerException chain, passing each one to
 * WriteException with its depth so a single StringBuilder collects all levels. LogTrace finds the
 * calling class and method on the stack and builds a line from PREFIX, a timestamp and the text.
 * Log appends a line to a .log file beside the executing assembly, with writers serialised through
 * a shared lock object.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Text;

namespace Evtaria.Modules.EmailModule
{
	public class Diagnostic
	{
		static string PREFIX = "TRACE: ";
		/// <summary>
		/// Shared by all threads, so only one Log call at a time opens and appends to the file.
		/// </summary>
		static object m_objLogLock = new object();
		#region Exception Tracing

		[Conditional("DEBUG")]
		public static void Trace(Exception ex)
		{
			if(ex == null)
			{
				return;
			}

			StringBuilder sb = new StringBuilder();
			// Level 0 is the exception passed in; an exception wrapping one inner exception gives
			// sections numbered 0 and 1.
			int iExceptionLevel = 0;
			Exception currExc = ex;
			while(currExc != null)
			{
				WriteException(sb, currExc, iExceptionLevel);
				currExc = currExc.InnerException;
				iExceptionLevel++;
			}
		}

		/// <summary>
		/// Appends one section with CRLF line endings: level, type, message and stack, then the
		/// HRESULT for COM exceptions, any Data entries, then source, type again and help link.
		/// </summary>
		private static void WriteException(StringBuilder sb, Exception e, int iExceptionLevel)
		{
			sb.AppendFormat("Exception Level: {0}\r\n", iExceptionLevel);

			sb.AppendFormat("Type: {0}\r\n", e.GetType().ToString());
			sb.AppendFormat("Ex: {0}\r\n", e.Message);
			sb.AppendFormat("Stack: {0}\r\n", e.StackTrace);

			if (e is System.Runtime.InteropServices.COMException)
			{
				System.Runtime.InteropServices.COMException ce = (System.Runtime.InteropServices.COMException)e;
				sb.AppendFormat("COM: {0}\r\n", ce.ErrorCode.ToString());
			}

			// The Data heading is skipped when the dictionary is empty; each entry is written on
			// its own tab-indented line.
			if(e.Data.Count > 0)
			{
				sb.AppendLine("Data:");
				foreach(object o in e.Data.Keys)
				{
					sb.AppendFormat("\tKey: {0}; Value: {1}\r\n", o, e.Data[o]);
				}
			}

			sb.AppendFormat("Source: {0}\r\n", e.Source);
			sb.AppendFormat("Type: {0}\r\n", e.GetType().ToString());
			sb.AppendFormat("HelpLink: {0}\r\n", e.HelpLink);
		}

		#endregion

		#region Generic Tracing

		[Conditional("DEBUG")]
		public static void Trace(params object[] parameters)
		{
			// no operation
		}

		[Conditional("DEBUG")]
		public static void Trace(string strText, params object[] parameters)
		{
			// no operation
		}

		[Conditional("DEBUG")]
		private static void LogTrace(string strText, params object[] parameters)
		{
			// Frame 0 is LogTrace and frame 1 its caller, so frame 2 is the method that called the
			// one that called LogTrace.
			StackFrame frame = new StackTrace().GetFrame(2);
			MethodBase m = frame.GetMethod();
			string strClass = m.DeclaringType.Name;
			string strName = m.Name;

			// use format only if any parameter is set
			if (strText != null && parameters != null)
			{
				// strText is used as a composite format string, so "{0} of {1}" with 3 and 5 gives
				// "3 of 5".
				strText = string.Format(strText, parameters);
			}
			else if (strText == null && parameters != null)
			{
				// Without a format string the parameters are joined with "; " and nulls are shown
				// as "(null)", so 1, null, "x" gives "1; (null); x".
				StringBuilder sb = new StringBuilder();
				for (int iParam = 0; iParam < parameters.Length; iParam++)
				{
					if (iParam > 0)
					{
						sb.Append("; ");
					}
					string strValue;
					object objParam = parameters[iParam];
					if (objParam == null)
					{
						strValue = "(null)";
					}
					else
					{
						strValue = objParam.ToString();
					}
					sb.Append(strValue);
				}
				strText = sb.ToString();
			}

			// Null text with null parameters ends up as an empty message.
			if (strText == null)
			{
				strText = "";
			}

			// create output text
			string strDate = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");
			// The result is PREFIX, the timestamp, then "Class.Method(); " and the text.
			string strOutput = string.Format("{0}{1}; {2}.{3}(); {4}", PREFIX, strDate, strClass, strName, strText);
		}

		[Conditional("DEBUG")]
		private static void Log(string strText)
		{
			// Any failure opening or writing the file is caught here, so logging does not throw
			// into the caller.
			try
			{
				lock (m_objLogLock)
				{
					Assembly a = Assembly.GetExecutingAssembly();
					// The file is named after the assembly and placed in its directory, and it is
					// opened in append mode with UTF-8 for each line written.
					using (StreamWriter sw = new StreamWriter(Path.GetDirectoryName(a.Location) + "/" + a.GetName().Name + ".log", true, System.Text.Encoding.UTF8))
					{
						sw.WriteLine(strText);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion
	}
}
