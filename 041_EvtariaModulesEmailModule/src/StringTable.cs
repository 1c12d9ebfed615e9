using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Resources;


namespace Evtaria.Modules.EmailModule {
  [GeneratedCode( "System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0" )]
  [DebuggerNonUserCode()]
  internal class StringTable {
    static System.Resources.ResourceManager resourceMan;
    static System.Globalization.CultureInfo resourceCulture;

    internal StringTable() {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Advanced )]
    internal static System.Resources.ResourceManager ResourceManager {
      get {
        if ((resourceMan == null)) {
          resourceMan = new System.Resources.ResourceManager( "Evtaria.Modules.EmailModule.StringTable", typeof( StringTable ).Assembly );
        }
        return resourceMan;
      }
    }

    [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Advanced )]
    internal static global::System.Globalization.CultureInfo Culture {
      get {
        return resourceCulture;
      }
      set {
        resourceCulture = value;
      }
    }

    internal static string GENERAL_ERR_ATTACHMENT_NOT_FOUND {
      get {
        return ResourceManager.GetString( "GENERAL_ERR_ATTACHMENT_NOT_FOUND", resourceCulture );
      }
    }

    internal static string GENERAL_ERR_ATTACHMENT_NOT_SUPPORTED {
      get {
        return ResourceManager.GetString( "GENERAL_ERR_ATTACHMENT_NOT_SUPPORTED", resourceCulture );
      }
    }

    internal static string LOG_ERROR {
      get {
        return ResourceManager.GetString( "LOG_ERROR", resourceCulture );
      }
    }

    internal static string LOG_ERROR_UNEXPECTED {
      get {
        return ResourceManager.GetString( "LOG_ERROR_UNEXPECTED", resourceCulture );
      }
    }

    internal static string LOG_ERROR_UNEXPECTED_SEND {
      get {
        return ResourceManager.GetString( "LOG_ERROR_UNEXPECTED_SEND", resourceCulture );
      }
    }

    internal static string MESSAGE_PROCESSING_RECEIVING {
      get {
        return ResourceManager.GetString( "MESSAGE_PROCESSING_RECEIVING", resourceCulture );
      }
    }

    internal static string MESSAGE_PROCESSING_SENDING {
      get {
        return ResourceManager.GetString( "MESSAGE_PROCESSING_SENDING", resourceCulture );
      }
    }

    internal static string MESSAGE_PROCESSING_SENDRECEIVE {
      get {
        return ResourceManager.GetString( "MESSAGE_PROCESSING_SENDRECEIVE", resourceCulture );
      }
    }

    internal static string SEND_ERR_ATTACHMENTS {
      get {
        return ResourceManager.GetString( "SEND_ERR_ATTACHMENTS", resourceCulture );
      }
    }

    internal static string SEND_ERR_AUTHENTICATION {
      get {
        return ResourceManager.GetString( "SEND_ERR_AUTHENTICATION", resourceCulture );
      }
    }

    internal static string SEND_ERR_CONNECT {
      get {
        return ResourceManager.GetString( "SEND_ERR_CONNECT", resourceCulture );
      }
    }

    internal static string SEND_ERR_DNS_ERROR_UNEXPECTED {
      get {
        return ResourceManager.GetString( "SEND_ERR_DNS_ERROR_UNEXPECTED", resourceCulture );
      }
    }

    internal static string SEND_ERR_DNS_LOOKUP {
      get {
        return ResourceManager.GetString( "SEND_ERR_DNS_LOOKUP", resourceCulture );
      }
    }

    internal static string SEND_ERR_DNS_LOOKUP_NO_RESPONSE {
      get {
        return ResourceManager.GetString( "SEND_ERR_DNS_LOOKUP_NO_RESPONSE", resourceCulture );
      }
    }

    internal static string SEND_ERR_DNS_NO_MX_RECORDS_FOUND {
      get {
        return ResourceManager.GetString( "SEND_ERR_DNS_NO_MX_RECORDS_FOUND", resourceCulture );
      }
    }

    internal static string SEND_ERR_DOMAIN {
      get {
        return ResourceManager.GetString( "SEND_ERR_DOMAIN", resourceCulture );
      }
    }

    internal static string SEND_ERR_GENERAL_SERVER_RESPONSE {
      get {
        return ResourceManager.GetString( "SEND_ERR_GENERAL_SERVER_RESPONSE", resourceCulture );
      }
    }

    internal static string SEND_ERR_NO_RECIPIENTS {
      get {
        return ResourceManager.GetString( "SEND_ERR_NO_RECIPIENTS", resourceCulture );
      }
    }

    internal static string SEND_ERR_RECIPIENT_INFO {
      get {
        return ResourceManager.GetString( "SEND_ERR_RECIPIENT_INFO", resourceCulture );
      }
    }

    internal static string SEND_ERR_SERVER_RECIPIENT_ADDRESS_REJECT {
      get {
        return ResourceManager.GetString( "SEND_ERR_SERVER_RECIPIENT_ADDRESS_REJECT", resourceCulture );
      }
    }

    internal static string SEND_ERR_SERVER_RECIPIENT_ADDRESS_SET {
      get {
        return ResourceManager.GetString( "SEND_ERR_SERVER_RECIPIENT_ADDRESS_SET", resourceCulture );
      }
    }

    internal static string SEND_ERR_SERVER_RESPONSE_INFO {
      get {
        return ResourceManager.GetString( "SEND_ERR_SERVER_RESPONSE_INFO", resourceCulture );
      }
    }

    internal static string SEND_ERR_TYPE_UNSUPPORTED {
      get {
        return ResourceManager.GetString( "SEND_ERR_TYPE_UNSUPPORTED", resourceCulture );
      }
    }

    internal static string SEND_ERR_UNEXPECTED {
      get {
        return ResourceManager.GetString( "SEND_ERR_UNEXPECTED", resourceCulture );
      }
    }

    internal static string SEND_ERR_UNEXPECTED_SERVER_CODE {
      get {
        return ResourceManager.GetString( "SEND_ERR_UNEXPECTED_SERVER_CODE", resourceCulture );
      }
    }

    internal static string SEND_ERR_UNINITIALIZING {
      get {
        return ResourceManager.GetString( "SEND_ERR_UNINITIALIZING", resourceCulture );
      }
    }

    internal static string SEND_ERR_UNSUPPORTED {
      get {
        return ResourceManager.GetString( "SEND_ERR_UNSUPPORTED", resourceCulture );
      }
    }

    internal static string SEND_ERR_UNSUPPORTED_MEDIA_TYPE {
      get {
        return ResourceManager.GetString( "SEND_ERR_UNSUPPORTED_MEDIA_TYPE", resourceCulture );
      }
    }

    internal static string SERVICE_DESCRIPTION {
      get {
        return ResourceManager.GetString( "SERVICE_DESCRIPTION", resourceCulture );
      }
    }

    internal static string SERVICE_DISPLAY_NAME {
      get {
        return ResourceManager.GetString( "SERVICE_DISPLAY_NAME", resourceCulture );
      }
    }

    internal static string SERVICE_NAME {
      get {
        return ResourceManager.GetString( "SERVICE_NAME", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_APP_CREDENTIALS_REQUIRED {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_APP_CREDENTIALS_REQUIRED", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_AUTH_METHOD_NOT_SUPPORTED {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_AUTH_METHOD_NOT_SUPPORTED", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_AUTHENTICATION {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_AUTHENTICATION", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_AUTHENTICATION_REQUIRED {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_AUTHENTICATION_REQUIRED", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_AUTODISCOVER {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_AUTODISCOVER", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_AZURE_AD_APP_NOT_FOUND {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_AZURE_AD_APP_NOT_FOUND", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_CONNECTION {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_CONNECTION", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_DB_ACCESS {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_DB_ACCESS", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_FOLDER {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_FOLDER", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_INVALID_APP_CREDENTIALS {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_INVALID_APP_CREDENTIALS", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_INVALID_SERVER_URI {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_INVALID_SERVER_URI", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_PORT {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_PORT", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_READ {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_READ", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_SUBSCRIBE {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_SUBSCRIBE", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_SUBSCRIBED {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_SUBSCRIBED", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_TIMEOUT {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_TIMEOUT", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_UNKNOWN {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_UNKNOWN", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_ERROR_UNKNOWN_MAIL_ADDRESS {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_ERROR_UNKNOWN_MAIL_ADDRESS", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_INACTIVE {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_INACTIVE", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_NONE {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_NONE", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_OK {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_OK", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_READING_EMAILS {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_READING_EMAILS", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_SENDING_AND_RECEIVING_OFF {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_SENDING_AND_RECEIVING_OFF", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_STARTING {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_STARTING", resourceCulture );
      }
    }

    internal static string SERVICE_STATUS_UNINITIALIZED {
      get {
        return ResourceManager.GetString( "SERVICE_STATUS_UNINITIALIZED", resourceCulture );
      }
    }

    internal static string STATUS_SEND_OK_DELIVERED {
      get {
        return ResourceManager.GetString( "STATUS_SEND_OK_DELIVERED", resourceCulture );
      }
    }

    internal static string STATUS_SEND_OK_TRANSMITTED {
      get {
        return ResourceManager.GetString( "STATUS_SEND_OK_TRANSMITTED", resourceCulture );
      }
    }
  }
}
