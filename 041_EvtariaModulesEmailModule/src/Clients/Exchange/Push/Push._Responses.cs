namespace Evtaria.Modules.EmailModule.Clients.Exchange.Push {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SyncFolderItemsResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SyncFolderHierarchyResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SendNotificationResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GetEventsResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UnsubscribeResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SubscribeResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CreateManagedFolderResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExpandDLResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResolveNamesResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FindItemResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DeleteItemResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CopyItemResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MoveItemResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GetItemResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UpdateItemResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CreateItemResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GetAttachmentResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DeleteAttachmentResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CreateAttachmentResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SendItemResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CopyFolderResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MoveFolderResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UpdateFolderResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GetFolderResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CreateFolderResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DeleteFolderResponseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FindFolderResponseType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class BaseResponseMessageType {
        
        private ArrayOfResponseMessagesType responseMessagesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ArrayOfResponseMessagesType ResponseMessages {
            get {
                return this.responseMessagesField;
            }
            set {
                this.responseMessagesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
    public class ArrayOfResponseMessagesType {
        
        private ResponseMessageType[] itemsField;
        
        private ItemsChoiceType3[] itemsElementNameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CopyFolderResponseMessage", typeof(FolderInfoResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("CopyItemResponseMessage", typeof(ItemInfoResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("CreateAttachmentResponseMessage", typeof(AttachmentInfoResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("CreateFolderResponseMessage", typeof(FolderInfoResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("CreateItemResponseMessage", typeof(ItemInfoResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("CreateManagedFolderResponseMessage", typeof(FolderInfoResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("DeleteAttachmentResponseMessage", typeof(DeleteAttachmentResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("DeleteFolderResponseMessage", typeof(ResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("DeleteItemResponseMessage", typeof(ResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("ExpandDLResponseMessage", typeof(ExpandDLResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("FindFolderResponseMessage", typeof(FindFolderResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("FindItemResponseMessage", typeof(FindItemResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("GetAttachmentResponseMessage", typeof(AttachmentInfoResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("GetEventsResponseMessage", typeof(GetEventsResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("GetFolderResponseMessage", typeof(FolderInfoResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("GetItemResponseMessage", typeof(ItemInfoResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("MoveFolderResponseMessage", typeof(FolderInfoResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("MoveItemResponseMessage", typeof(ItemInfoResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("ResolveNamesResponseMessage", typeof(ResolveNamesResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("SendItemResponseMessage", typeof(ResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("SendNotificationResponseMessage", typeof(SendNotificationResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("SubscribeResponseMessage", typeof(SubscribeResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("SyncFolderHierarchyResponseMessage", typeof(SyncFolderHierarchyResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("SyncFolderItemsResponseMessage", typeof(SyncFolderItemsResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("UnsubscribeResponseMessage", typeof(ResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("UpdateFolderResponseMessage", typeof(FolderInfoResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("UpdateItemResponseMessage", typeof(ItemInfoResponseMessageType), Order=0)]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public ResponseMessageType[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName", Order=1)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType3[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }
    }
}
