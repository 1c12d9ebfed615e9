using System;
using Evtaria.Xml;
using Evtaria.Common;
using Evtaria.Web.WebRequester;

namespace Evtaria.Modules.WebConnector.WebRequesterWrapper
{
	/// <summary>
	///  Holds wrapper properties so that the can be transferred to the wrapper
	///  for the web requester instance in a different AppDomain.
	/// </summary>
	[Serializable]
	public class WebRequesterWrapperProperties : MarshalByRefObject
	{
		public String Name;
		public String TargetURI;
		public String LogFilePath;
		public String LogFormat;
		public int LoggingLevel;
		public TimeSpan RequestTimeout;
		public String AttachmentsFolder;
		public int ResendAttempts;
	}

}
