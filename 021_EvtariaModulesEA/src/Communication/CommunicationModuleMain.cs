using Evtaria.Common;
using Evtaria.Common.Exceptions;
using Evtaria.Common.Logging;
using Evtaria.Models;
using Evtaria.Xml;
using System;
using System.Data.SqlClient;

namespace Evtaria.Modules.EA.Communication
{
	 /// <summary>
	 /// Abstract base class for all communication modules.
	 /// </summary>
	 /// <remarks>Communication modules make a communication between Evtaria Enterprise Alert and another system like telephone PBX or mobile device possible.</remarks>
	 public abstract class CommunicationModuleMain : MainModuleEA
	 {
		  /// <summary>
		  /// Constructor for MainModuleEA derived classes.
		  /// </summary>
		  /// <param name="bStoredQueue">Specifies if the queue items are saved before being processed or if they are all processed immediately without saving.</param>
		  protected CommunicationModuleMain(Boolean bStoredQueue = false) 
				: base(bStoredQueue)
		  { }

		  /// <summary>
		  /// Returns an empty configuration template built from the ChannelModuleConfig string
		  /// resource. A new instance is created on every call, so callers may change it freely.
		  /// </summary>
		  public static CXMLMessage GetXmlConfigurationTemplate()
		  {
				return new CXMLMessage(StringTable.ChannelModuleConfig);
		  }
	 }
}
