/*
 * Gives a sub-service access to its main module: logging, settings, exception handling, messages,
 * event log, status and per-service stored properties. Outgoing user messages have their
 * attachments saved to disk and referenced by path in the XML before sending. Per-service
 * properties are stored under a module service id that is looked up once and cached. Config values
 * can have {PublicDNS} and {DBConnectionString} tokens replaced with their current values.
 */
using Evtaria.Common.Conversion;
using Evtaria.Common.ModuleSettings;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.Modules.Configuration;
using Evtaria.Modules.Messages;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Evtaria.Common.Logging;

namespace Evtaria.Modules.SubModule
{
	public class SubModuleServiceContext : ISubModuleServiceContext
	{
		protected SubService SubService { get; set; }

		/// <summary>
		/// Token names scanned by ReplaceEAPlaceHolder, in this order; GetEAProperty must answer
		/// each of them.
		/// </summary>
		private readonly String[] EAProperties = { "PublicDNS", "DBConnectionString" };

		public SubModuleServiceContext(SubService subService)
		{
			SubService = subService;
		}

		public CTraceLogger Logger => SubService.Logger;

		public string BaseDirectory => SubService.MainModule.BaseDirectory;
		public bool IsSuspended => SubService.MainModule.IsSuspended;
		public ModuleSettings ModuleSettings => SubService.MainModule.ModuleSettings;

		public void HandleException(Exception ex, ExceptionLevel exLevel, ExceptionFlags flags, int nErrorCode, object objSource)
		{
			SubService.MainModule.HandleException(ex, exLevel, flags, nErrorCode, objSource, SubService.Name, SubService.Logger);
		}

		public bool SendInfoMessage(string strInfoType, string strDescription, int nErrorCode)
		{
			return SubService.MainModule.SendInfoMessage(strInfoType, strDescription, nErrorCode);
		}

		public bool SendMessage(MessageBase message)
		{
			CXMLMessage xmlMessage = message.XmlMessage;
			// Only user messages carry attachments; other types are sent as they are.
			if (message is UserMessage)
			{
				SaveAttachmentsAndAddToMessage(xmlMessage, (message as UserMessage).Attachments);
			}
			return SubService.MainModule.SendMessage(xmlMessage);
		}
		
		public virtual MainModule.SendMessageResult SendUserMessage(UserMessage userMessage, DateTime? dtTimestampForDuplicateCheck)
		{
			CXMLMessage xmlMessage = userMessage.XmlMessage;

			// Stamps sender address and service GUID; this passes true to GetServiceFrom, which
			// ServiceAddress does not.
			xmlMessage.PutNode("mm_message/mm_header/@service_from", SubService.MainModule.GetServiceFrom(SubService, true));
			xmlMessage.PutNode("mm_message/mm_header/@service_from_guid", SubService.ServiceID.ToString());

			SaveAttachmentsAndAddToMessage(xmlMessage, userMessage.Attachments);

			return SubService.MainModule.SendMessage(xmlMessage, dtTimestampForDuplicateCheck, SubService);
		}

		protected void SaveAttachmentsAndAddToMessage(CXMLMessage xmlMessage, IEnumerable<MessageAttachment> attachments)
		{
			// Null or empty attachments return before any folder is created.
			if (attachments == null || attachments.Count() == 0)
				return;

			string strAttachmentsFolder;
			// One new subfolder holds all attachments of this message.
			string strAttachmentsSubFolder = SubService.MainModule.CreateNewAttachmentsSubFolder(out strAttachmentsFolder);

			var listAttachments = new List<XmlAttachment>();

			foreach (MessageAttachment attachment in attachments)
			{
				string strRelativeFilePath;
				SubService.MainModule.SaveAttachment(strAttachmentsSubFolder, attachment.Name, attachment.Content, strAttachmentsFolder, out strRelativeFilePath);

				// The XML entry refers to the saved file's relative path, not the bytes; the flags
				// are mapped onto XmlAttachmentFlags by EnumHelper.ConvertEnum.
				XmlAttachment xmlAttachment = new XmlAttachment()
				{
					Name = attachment.Name,
					Format = XmlAttachment.XmlAttachmentFormats.Path,
					Value = strRelativeFilePath,
					Flags = EnumHelper.ConvertEnum<MessageAttachmentFlags, XmlAttachment.XmlAttachmentFlags>(attachment.Flags),
					ContentID = attachment.ContentID,
					MimeType = attachment.MimeType

				};
				listAttachments.Add(xmlAttachment);
			}

			xmlMessage.PutAttachments(listAttachments);
		}
		
		public void WriteEventLogEntry(string strMessage)
		{
			SubService.MainModule.WriteEventLogEntry(strMessage);
		}

		public void WriteEventLogEntry(string strMessage, EventLogEntryType type)
		{
			SubService.MainModule.WriteEventLogEntry(strMessage, type);
		}

		public void WriteEventLogEntry(string strMessage, EventLogEntryType type, int nEventID)
		{
			SubService.MainModule.WriteEventLogEntry(strMessage, type, nEventID);
		}

		public virtual void SetServiceStatus(ServiceStatus status)
		{
			SubService.SetServiceStatus(status);
		}

		public void SetServiceProperty(string strName, string strValue)
		{
			ModuleServiceDataManager.SetModuleServiceProperty(ModuleServiceID, strName, strValue);
		}

		public void SetServiceProperty(string strName, DateTime dtValue)
		{
			ModuleServiceDataManager.SetModuleServiceProperty(ModuleServiceID, strName, CXMLMessage.DateTimeToString(dtValue));
		}

		public string GetServiceProperty(string strName)
		{
			return ModuleServiceDataManager.GetModuleServiceProperty(ModuleServiceID, strName);
		}

		public DateTime? GetServicePropertyDateTime(string strName)
		{
			string sValue = GetServiceProperty(strName);
			// A missing or empty property gives null instead of a parse attempt.
			if (string.IsNullOrEmpty(sValue)) return null;
			return CXMLMessage.DateTimeFromString(sValue);
		}


		public string GetEAProperty(string strName)
		{
			switch (strName)
			{
				case "PublicDNS":
					// Read from the key-value store with null as the default.
					return KeyValueCollectionManager.GetValueString(Common.Constants.ComponentNames.MMEA, strName, null);
				case "DBConnectionString":
					// Null when no module settings are loaded.
					return ModuleSettings?.DBConnectionString;
				default:
					return null;
			}
		}

		public void ReplaceEAPlaceHolders(ConfigObject configObject)
		{
			if (configObject == null)
				return;

			foreach (ConfigParam configParam in configObject.Parameters)
			{
				// Only string values are examined; parameters of any other type are left as they
				// are.
				string strValue = configParam.Value as string;

				String strValueReplaced;
				if(strValue!=null && ReplaceEAPlaceHolder(strValue, out strValueReplaced))
				{
					configParam.Value = strValueReplaced;
					Logger.LogDebug(this, nameof(ReplaceEAPlaceHolders), "", "EA Properties replaced in config param " + configParam.Name + ".");
				}
			}
		}

		/// <summary>
		/// Replaces each {PublicDNS} / {DBConnectionString} token with its value. Each replacement
		/// builds on the result of the previous one, so all tokens that occur are replaced in the
		/// result. On an exception the value so far is kept and the error goes to
		/// HandleException.
		/// </summary>
		public bool ReplaceEAPlaceHolder(string value, out string newValue)
		{
			// Example: "{PublicDNS}:8080" becomes the PublicDNS value followed by ":8080". A null
			// lookup result removes the token, since string.Replace treats a null replacement as
			// empty.
			newValue = value;
			if (value == null) return false;

			bool replaced = false;
			try
			{
				foreach (string key in EAProperties)
				{
					if (value.Contains("{" + key + "}"))
					{
						newValue = newValue.Replace("{" + key + "}", GetEAProperty(key));
						replaced = true;
					}
				}

			}
			catch (Exception ex)
			{
				HandleException(ex, ExceptionLevel.Error, ExceptionFlags.None, -1, this);
			}

			return replaced;
		}

		private int? m_nModuleServiceID;

		private int ModuleServiceID
		{
			get
			{
				// Resolved on first use and cached; nothing is cached when a check fails, so the
				// next call retries. Each failure throws ArgumentNullException with the text as
				// its parameter name.
				if (!m_nModuleServiceID.HasValue)
				{
					if (string.IsNullOrEmpty(SubService.MainModule.MMServiceName))
						throw new ArgumentNullException("The service name (MMServiceName) may not be empty.");
					if (SubService.ServiceID == Guid.Empty)
						throw new ArgumentNullException("The service ID Guid may not be empty.");
					m_nModuleServiceID = ModuleServiceDataManager.GetModuleServiceID(SubService.MainModule.ModuleID, SubService.ServiceID.ToString());
					if (!m_nModuleServiceID.HasValue)
						throw new ArgumentNullException("The module service ID is null. Service event tracking is there not possible.");
				}

				return m_nModuleServiceID.Value;
			}
		}

		public string ServiceAddress
		{
			get
			{
				return SubService.MainModule.GetServiceFrom(SubService);
			}
		}

		public string ServiceName
		{
			get
			{
				return SubService.Name;
			}
		}


	}
}
