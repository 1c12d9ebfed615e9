// Stands in for the EWS managed API's ids, folders, items, properties, search filters and views
// (see Service.cs); items are read from and written to the mailbox folders through MailStore.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Exchange.WebServices.Data
{
	public enum WellKnownFolderName
	{
		Root,
		MsgFolderRoot,
		Inbox,
		Outbox,
		SentItems,
		DeletedItems,
		Drafts
	}

	public enum BodyType
	{
		HTML,
		Text
	}

	public enum Importance
	{
		Low,
		Normal,
		High
	}

	public enum ConflictResolutionMode
	{
		NeverOverwrite,
		AutoResolve,
		AlwaysOverwrite
	}

	public enum DeleteMode
	{
		HardDelete,
		SoftDelete,
		MoveToDeletedItems
	}

	public enum BasePropertySet
	{
		IdOnly,
		FirstClassProperties
	}

	public enum FolderTraversal
	{
		Shallow,
		Deep,
		SoftDeleted
	}

	public enum LogicalOperator
	{
		And,
		Or
	}

	public enum MapiPropertyType
	{
		Binary,
		Boolean,
		Integer,
		String,
		SystemTime
	}

	public class Mailbox
	{
		public Mailbox(string smtpAddress)
		{
			Address = smtpAddress;
		}

		public string Address { get; set; }
	}

	public abstract class ServiceId
	{
		public string UniqueId { get; set; }
		public string ChangeKey { get; set; }

		public override string ToString()
		{
			return UniqueId;
		}
	}

	public sealed class FolderId : ServiceId
	{
		public FolderId(string uniqueId)
		{
			UniqueId = uniqueId;
		}

		public FolderId(WellKnownFolderName folderName)
		{
			FolderName = folderName;
		}

		public FolderId(WellKnownFolderName folderName, Mailbox mailbox)
		{
			FolderName = folderName;
			Mailbox = mailbox;
		}

		public WellKnownFolderName? FolderName { get; private set; }
		public Mailbox Mailbox { get; private set; }

		public override string ToString()
		{
			return FolderName.HasValue ? FolderName.ToString() + (Mailbox == null ? "" : " (" + Mailbox.Address + ")") : UniqueId;
		}
	}

	public sealed class ItemId : ServiceId
	{
		public ItemId(string uniqueId)
		{
			UniqueId = uniqueId;
		}

		public static implicit operator ItemId(string uniqueId)
		{
			return new ItemId(uniqueId);
		}
	}

	public abstract class PropertyDefinitionBase
	{
		internal abstract string Name { get; }
	}

	public sealed class PropertyDefinition : PropertyDefinitionBase
	{
		private readonly string m_strName;

		internal PropertyDefinition(string strName)
		{
			m_strName = strName;
		}

		internal override string Name
		{
			get { return m_strName; }
		}
	}

	public sealed class ExtendedPropertyDefinition : PropertyDefinitionBase
	{
		public ExtendedPropertyDefinition(int tag, MapiPropertyType mapiType)
		{
			Tag = tag;
			MapiType = mapiType;
		}

		public int Tag { get; private set; }
		public MapiPropertyType MapiType { get; private set; }

		internal override string Name
		{
			get { return "0x" + Tag.ToString("x4"); }
		}
	}

	public static class FolderSchema
	{
		public static readonly PropertyDefinition DisplayName = new PropertyDefinition("DisplayName");
	}

	public class ItemSchema
	{
		public static readonly PropertyDefinition Id = new PropertyDefinition("Id");
		public static readonly PropertyDefinition Subject = new PropertyDefinition("Subject");
		public static readonly PropertyDefinition Body = new PropertyDefinition("Body");
		public static readonly PropertyDefinition DateTimeReceived = new PropertyDefinition("DateTimeReceived");
		public static readonly PropertyDefinition HasAttachments = new PropertyDefinition("HasAttachments");
		public static readonly PropertyDefinition Attachments = new PropertyDefinition("Attachments");
		public static readonly PropertyDefinition MimeContent = new PropertyDefinition("MimeContent");
	}

	public class EmailMessageSchema : ItemSchema
	{
		public static readonly PropertyDefinition From = new PropertyDefinition("From");
		public static readonly PropertyDefinition ToRecipients = new PropertyDefinition("ToRecipients");
		public static readonly PropertyDefinition IsRead = new PropertyDefinition("IsRead");
	}

	/// <summary>
	/// The properties a call loads; every mail is read whole, and the body in the type asked for.
	/// </summary>
	public class PropertySet : IEnumerable<PropertyDefinitionBase>
	{
		private readonly List<PropertyDefinitionBase> m_properties = new List<PropertyDefinitionBase>();

		public PropertySet(BasePropertySet basePropertySet)
		{
		}

		public PropertySet(params PropertyDefinitionBase[] additionalProperties)
		{
			m_properties.AddRange(additionalProperties);
		}

		public BodyType? RequestedBodyType { get; set; }

		public void Add(PropertyDefinitionBase property)
		{
			m_properties.Add(property);
		}

		public IEnumerator<PropertyDefinitionBase> GetEnumerator()
		{
			return m_properties.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class FolderView
	{
		public FolderView(int pageSize)
		{
			PageSize = pageSize;
		}

		public int PageSize { get; set; }
		public int Offset { get; set; }
		public PropertySet PropertySet { get; set; }
		public FolderTraversal Traversal { get; set; }
	}

	public class ItemView
	{
		public ItemView(int pageSize)
		{
			PageSize = pageSize;
		}

		public int PageSize { get; set; }
		public int Offset { get; set; }
		public PropertySet PropertySet { get; set; }
	}

	/// <summary>
	/// A condition on an item's or folder's properties, checked against each one by the server.
	/// </summary>
	public abstract class SearchFilter
	{
		internal abstract bool Matches(Func<PropertyDefinitionBase, object> getValue);

		public abstract class RelationalFilter : SearchFilter
		{
			protected RelationalFilter(PropertyDefinitionBase propertyDefinition, object value)
			{
				PropertyDefinition = propertyDefinition;
				Value = value;
			}

			public PropertyDefinitionBase PropertyDefinition { get; private set; }
			public object Value { get; private set; }

			protected int Compare(Func<PropertyDefinitionBase, object> getValue)
			{
				object objValue = getValue(PropertyDefinition);
				if (objValue is string || Value is string)
					return string.Compare(Convert.ToString(objValue), Convert.ToString(Value), StringComparison.OrdinalIgnoreCase);
				return Comparer.Default.Compare(objValue, Value);
			}
		}

		public sealed class IsEqualTo : RelationalFilter
		{
			public IsEqualTo(PropertyDefinitionBase propertyDefinition, object value)
				: base(propertyDefinition, value)
			{
			}

			internal override bool Matches(Func<PropertyDefinitionBase, object> getValue)
			{
				return Compare(getValue) == 0;
			}
		}

		public sealed class IsGreaterThanOrEqualTo : RelationalFilter
		{
			public IsGreaterThanOrEqualTo(PropertyDefinitionBase propertyDefinition, object value)
				: base(propertyDefinition, value)
			{
			}

			internal override bool Matches(Func<PropertyDefinitionBase, object> getValue)
			{
				return Compare(getValue) >= 0;
			}
		}

		public sealed class SearchFilterCollection : SearchFilter
		{
			private readonly List<SearchFilter> m_filters;

			public SearchFilterCollection(LogicalOperator logicalOperator, params SearchFilter[] searchFilters)
			{
				LogicalOperator = logicalOperator;
				m_filters = new List<SearchFilter>(searchFilters);
			}

			public LogicalOperator LogicalOperator { get; private set; }

			internal override bool Matches(Func<PropertyDefinitionBase, object> getValue)
			{
				return LogicalOperator == LogicalOperator.And ? m_filters.All(f => f.Matches(getValue)) : m_filters.Any(f => f.Matches(getValue));
			}
		}
	}

	public sealed class FindFoldersResults
	{
		internal FindFoldersResults()
		{
			Folders = new List<Folder>();
		}

		public List<Folder> Folders { get; private set; }
		public bool MoreAvailable { get; internal set; }
	}

	public sealed class FindItemsResults<TItem> : IEnumerable<TItem> where TItem : Item
	{
		internal FindItemsResults()
		{
			Items = new List<TItem>();
		}

		public List<TItem> Items { get; private set; }
		public bool MoreAvailable { get; internal set; }

		public IEnumerator<TItem> GetEnumerator()
		{
			return Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class Folder
	{
		internal Folder(ExchangeService service, FolderId id, string strDisplayName)
		{
			Service = service;
			Id = id;
			DisplayName = strDisplayName;
		}

		public ExchangeService Service { get; private set; }
		public FolderId Id { get; private set; }
		public string DisplayName { get; private set; }

		internal object GetPropertyValue(PropertyDefinitionBase property)
		{
			return property == FolderSchema.DisplayName ? DisplayName : null;
		}
	}

	public class EmailAddress
	{
		public EmailAddress(string name, string address)
		{
			Name = name;
			Address = address;
		}

		public string Name { get; set; }
		public string Address { get; set; }

		public override string ToString()
		{
			return string.IsNullOrEmpty(Name) ? Address : Name + " <" + Address + ">";
		}
	}

	public sealed class EmailAddressCollection : List<EmailAddress>
	{
		public void Add(string smtpAddress)
		{
			Add(new EmailAddress(null, smtpAddress));
		}
	}

	public sealed class MessageBody
	{
		public MessageBody(BodyType bodyType, string text)
		{
			BodyType = bodyType;
			Text = text;
		}

		public BodyType BodyType { get; set; }
		public string Text { get; set; }

		public static implicit operator string(MessageBody messageBody)
		{
			return messageBody == null ? null : messageBody.Text;
		}

		public override string ToString()
		{
			return Text;
		}
	}

	public sealed class MimeContent
	{
		public MimeContent(string characterSet, byte[] content)
		{
			CharacterSet = characterSet;
			Content = content;
		}

		public string CharacterSet { get; set; }
		public byte[] Content { get; set; }
	}

	public abstract class Attachment
	{
		public string Name { get; set; }
		public string ContentId { get; set; }
		public string ContentType { get; set; }
		public bool IsInline { get; set; }
	}

	public sealed class FileAttachment : Attachment
	{
		internal byte[] Content { get; set; }
		internal string SourcePath { get; set; }

		public string FileName { get; internal set; }

		public void Load(Stream stream)
		{
			byte[] content = Content ?? File.ReadAllBytes(SourcePath ?? FileName);
			stream.Write(content, 0, content.Length);
		}
	}

	/// <summary>
	/// A mail attached to a mail; the stand-in's mailboxes hold files only, so none is ever read.
	/// </summary>
	public sealed class ItemAttachment : Attachment
	{
		public Item Item { get; private set; }

		public void Load(PropertySet propertySet)
		{
		}
	}

	public sealed class AttachmentCollection : List<Attachment>
	{
		public FileAttachment AddFileAttachment(string fileName)
		{
			FileAttachment attachment = new FileAttachment { Name = Path.GetFileName(fileName), FileName = fileName };
			Add(attachment);
			return attachment;
		}

		public FileAttachment AddFileAttachment(string name, Stream contentStream)
		{
			MemoryStream content = new MemoryStream();
			contentStream.CopyTo(content);
			FileAttachment attachment = new FileAttachment { Name = name, Content = content.ToArray() };
			Add(attachment);
			return attachment;
		}
	}

	public class Item
	{
		internal Item(ExchangeService service)
		{
			Service = service;
			Attachments = new AttachmentCollection();
			Importance = Importance.Normal;
		}

		public ExchangeService Service { get; private set; }
		public ItemId Id { get; internal set; }
		public string Subject { get; set; }
		public MessageBody Body { get; set; }
		public DateTime DateTimeReceived { get; internal set; }
		public Importance Importance { get; set; }
		public AttachmentCollection Attachments { get; private set; }
		public MimeContent MimeContent { get; internal set; }
		internal string FilePath { get; set; }

		public bool HasAttachments
		{
			get { return Attachments.Count > 0; }
		}

		internal virtual object GetPropertyValue(PropertyDefinitionBase property)
		{
			if (property == ItemSchema.Subject)
				return Subject;
			if (property == ItemSchema.DateTimeReceived)
				return DateTimeReceived;
			return null;
		}

		/// <summary>
		/// Writes the changed properties back to the mail's file.
		/// </summary>
		public void Update(ConflictResolutionMode conflictResolutionMode)
		{
			Service.Trace(TraceFlags.EwsRequest, "UpdateItem " + Id);
			MailStore.Update(this);
		}

		public void Delete(DeleteMode deleteMode)
		{
			Service.Trace(TraceFlags.EwsRequest, "DeleteItem " + Id + " " + deleteMode);
			MailStore.Delete(this, deleteMode);
		}
	}

	public class EmailMessage : Item
	{
		public EmailMessage(ExchangeService service)
			: base(service)
		{
			ToRecipients = new EmailAddressCollection();
			CcRecipients = new EmailAddressCollection();
			BccRecipients = new EmailAddressCollection();
		}

		public EmailAddress From { get; set; }
		public EmailAddressCollection ToRecipients { get; private set; }
		public EmailAddressCollection CcRecipients { get; private set; }
		public EmailAddressCollection BccRecipients { get; private set; }
		public bool IsRead { get; set; }

		internal override object GetPropertyValue(PropertyDefinitionBase property)
		{
			if (property == EmailMessageSchema.IsRead)
				return IsRead;
			return base.GetPropertyValue(property);
		}

		/// <summary>
		/// Reads the mail with its body in the type that the property set asks for.
		/// </summary>
		public static EmailMessage Bind(ExchangeService service, ItemId id, PropertySet propertySet)
		{
			service.Trace(TraceFlags.EwsRequest, "GetItem " + id);
			EmailMessage message = MailStore.Read(service, id);
			if (propertySet != null && propertySet.RequestedBodyType.HasValue && message.Body != null)
			{
				message.Body = MailStore.ConvertBody(message.Body, propertySet.RequestedBodyType.Value);
			}
			return message;
		}

		/// <summary>
		/// Delivers the mail to the Inbox of each recipient's mailbox on this machine.
		/// </summary>
		public void Send()
		{
			Service.Trace(TraceFlags.EwsRequest, "CreateItem (SendOnly) " + Subject);
			MailStore.Deliver(this, false);
		}

		/// <summary>
		/// Delivers the mail and keeps a copy in the sender's Sent Items.
		/// </summary>
		public void SendAndSaveCopy()
		{
			Service.Trace(TraceFlags.EwsRequest, "CreateItem (SendAndSaveCopy) " + Subject);
			MailStore.Deliver(this, true);
		}
	}
}
