// The EWS notification service's messages and types that the push listener receives (as svcutil
// generates them from NotificationService.wsdl, with the members that the listener reads).
namespace Evtaria.Modules.EmailModule.Clients.Exchange.Push {
    using System.ServiceModel;
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class SyncFolderItemsResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class SyncFolderHierarchyResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class SendNotificationResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class GetEventsResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class UnsubscribeResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class SubscribeResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class CreateManagedFolderResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class ExpandDLResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class ResolveNamesResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class FindItemResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class DeleteItemResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class CopyItemResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class MoveItemResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class GetItemResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class UpdateItemResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class CreateItemResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class GetAttachmentResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class DeleteAttachmentResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class CreateAttachmentResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class SendItemResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class CopyFolderResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class MoveFolderResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class UpdateFolderResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class GetFolderResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class CreateFolderResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class DeleteFolderResponseType : BaseResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class FindFolderResponseType : BaseResponseMessageType {
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FolderInfoResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ItemInfoResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AttachmentInfoResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DeleteAttachmentResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExpandDLResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FindFolderResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FindItemResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GetEventsResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResolveNamesResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SubscribeResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SyncFolderHierarchyResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SyncFolderItemsResponseMessageType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SendNotificationResponseMessageType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class ResponseMessageType {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string MessageText { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ResponseCodeType ResponseCode { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResponseCodeSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int DescriptiveLinkKey { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DescriptiveLinkKeySpecified { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ResponseClassType ResponseClass { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class FolderInfoResponseMessageType : ResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class ItemInfoResponseMessageType : ResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class AttachmentInfoResponseMessageType : ResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class DeleteAttachmentResponseMessageType : ResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class ExpandDLResponseMessageType : ResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class FindFolderResponseMessageType : ResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class FindItemResponseMessageType : ResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class GetEventsResponseMessageType : ResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class ResolveNamesResponseMessageType : ResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class SubscribeResponseMessageType : ResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class SyncFolderHierarchyResponseMessageType : ResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class SyncFolderItemsResponseMessageType : ResponseMessageType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class SendNotificationResponseMessageType : ResponseMessageType {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public NotificationType Notification { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", IncludeInSchema=false)]
    public enum ItemsChoiceType3 {
        CopyFolderResponseMessage,
        CopyItemResponseMessage,
        CreateAttachmentResponseMessage,
        CreateFolderResponseMessage,
        CreateItemResponseMessage,
        CreateManagedFolderResponseMessage,
        DeleteAttachmentResponseMessage,
        DeleteFolderResponseMessage,
        DeleteItemResponseMessage,
        ExpandDLResponseMessage,
        FindFolderResponseMessage,
        FindItemResponseMessage,
        GetAttachmentResponseMessage,
        GetEventsResponseMessage,
        GetFolderResponseMessage,
        GetItemResponseMessage,
        MoveFolderResponseMessage,
        MoveItemResponseMessage,
        ResolveNamesResponseMessage,
        SendItemResponseMessage,
        SendNotificationResponseMessage,
        SubscribeResponseMessage,
        SyncFolderHierarchyResponseMessage,
        SyncFolderItemsResponseMessage,
        UnsubscribeResponseMessage,
        UpdateFolderResponseMessage,
        UpdateItemResponseMessage,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public enum ResponseClassType {
        Success,
        Warning,
        Error,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public enum ResponseCodeType {
        NoError,
        ErrorInternalServerError,
        ErrorInternalServerTransientError,
        ErrorInvalidSubscription,
        ErrorSubscriptionNotFound,
        ErrorMissedNotificationEvents,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public class NotificationType {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string SubscriptionId { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string PreviousWatermark { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool MoreEvents { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MoreEventsSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("CopiedEvent", typeof(MovedCopiedEventType), Order=3)]
        [System.Xml.Serialization.XmlElementAttribute("CreatedEvent", typeof(BaseObjectChangedEventType), Order=3)]
        [System.Xml.Serialization.XmlElementAttribute("DeletedEvent", typeof(BaseObjectChangedEventType), Order=3)]
        [System.Xml.Serialization.XmlElementAttribute("FreeBusyChangedEvent", typeof(BaseObjectChangedEventType), Order=3)]
        [System.Xml.Serialization.XmlElementAttribute("ModifiedEvent", typeof(ModifiedEventType), Order=3)]
        [System.Xml.Serialization.XmlElementAttribute("MovedEvent", typeof(MovedCopiedEventType), Order=3)]
        [System.Xml.Serialization.XmlElementAttribute("NewMailEvent", typeof(BaseObjectChangedEventType), Order=3)]
        [System.Xml.Serialization.XmlElementAttribute("StatusEvent", typeof(BaseNotificationEventType), Order=3)]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public BaseNotificationEventType[] Items { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName", Order=4)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType[] ItemsElementName { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IncludeInSchema=false)]
    public enum ItemsChoiceType {
        CopiedEvent,
        CreatedEvent,
        DeletedEvent,
        FreeBusyChangedEvent,
        ModifiedEvent,
        MovedEvent,
        NewMailEvent,
        StatusEvent,
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseObjectChangedEventType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ModifiedEventType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MovedCopiedEventType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public class BaseNotificationEventType {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Watermark { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ModifiedEventType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MovedCopiedEventType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public class BaseObjectChangedEventType : BaseNotificationEventType {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.DateTime TimeStamp { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("FolderId", typeof(FolderIdType), Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("ItemId", typeof(ItemIdType), Order=1)]
        public object Item { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public FolderIdType ParentFolderId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public class ModifiedEventType : BaseObjectChangedEventType {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int UnreadCount { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnreadCountSpecified { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public class MovedCopiedEventType : BaseObjectChangedEventType {
        [System.Xml.Serialization.XmlElementAttribute("OldFolderId", typeof(FolderIdType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("OldItemId", typeof(ItemIdType), Order=0)]
        public object Item1 { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public FolderIdType OldParentFolderId { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ItemIdType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public abstract class BaseItemIdType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public class ItemIdType : BaseItemIdType {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ChangeKey { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public class DistinguishedFolderIdType : BaseFolderIdType {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public enum SubscriptionStatusType {
        OK,
        Unsubscribe,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public class ContactsFolderType : BaseFolderType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public class CalendarFolderType : BaseFolderType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public class FolderType : BaseFolderType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public class TasksFolderType : BaseFolderType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public class SearchFolderType : BaseFolderType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public class ExtendedPropertyType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public class ManagedFolderInformationType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    // The body is one SendNotification element. Mono's XmlSerializer formatter reads an unwrapped
    // message contract's body as if it had a wrapper element, so the request is declared as that
    // element's wrapped content, the same SOAP body.
    [System.ServiceModel.MessageContractAttribute(WrapperName="SendNotification", WrapperNamespace="http://schemas.microsoft.com/exchange/services/2006/messages", IsWrapped=true)]
    public class SendNotificationRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public ArrayOfResponseMessagesType ResponseMessages;

        public SendNotificationResponseType SendNotification {
            get {
                return new SendNotificationResponseType { ResponseMessages = this.ResponseMessages };
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SendNotificationResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages", Order=0)]
        public SendNotificationResultType SendNotificationResult;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    [System.ServiceModel.XmlSerializerFormatAttribute()]
    public interface NotificationServicePortType {
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/exchange/services/2006/messages/SendNotification", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SendNotificationResponse SendNotification(SendNotificationRequest request);
    }
}
