#pragma warning disable 1591

namespace Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Web.Application.StronglyTypedResourceProxyBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class RestAPI {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RestAPI() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resources.RestAPI", global::System.Reflection.Assembly.Load("App_GlobalResources"));
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string BUTTON_UPDATE_PARAMETERS {
            get {
                return ResourceManager.GetString("BUTTON_UPDATE_PARAMETERS", resourceCulture);
            }
        }
        
        internal static string PARAM_APIKey_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_APIKey_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_APIKey_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_APIKey_DISPLAY", resourceCulture);
            }
        }
        
        internal static string PARAM_Active_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_Active_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_Active_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_Active_DISPLAY", resourceCulture);
            }
        }
        
        internal static string PARAM_DocUrl_LinkName {
            get {
                return ResourceManager.GetString("PARAM_DocUrl_LinkName", resourceCulture);
            }
        }
        
        internal static string PARAM_Name_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_Name_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_Name_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_Name_DISPLAY", resourceCulture);
            }
        }
        
        internal static string PARAM_OutboundWebhookEnabled_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_OutboundWebhookEnabled_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_OutboundWebhookEnabled_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_OutboundWebhookEnabled_DISPLAY", resourceCulture);
            }
        }
        
        internal static string PARAM_OutboundWebhookSources_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_OutboundWebhookSources_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_OutboundWebhookSources_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_OutboundWebhookSources_DISPLAY", resourceCulture);
            }
        }
        
        internal static string PARAM_OutboundWebhookStatus_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_OutboundWebhookStatus_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_OutboundWebhookStatus_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_OutboundWebhookStatus_DISPLAY", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_Parameters_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_Parameters_DISPLAY", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_IsExternalID_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_Parameters_IsExternalID_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_IsExternalID_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_Parameters_IsExternalID_DISPLAY", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_LastValue_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_Parameters_LastValue_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_LastValue_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_Parameters_LastValue_DISPLAY", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_Name_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_Parameters_Name_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_Name_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_Parameters_Name_DISPLAY", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_Path_DESCRIPTION {
            get {
                return ResourceManager.GetString("PARAM_Parameters_Path_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string PARAM_Parameters_Path_DISPLAY {
            get {
                return ResourceManager.GetString("PARAM_Parameters_Path_DISPLAY", resourceCulture);
            }
        }
        
        internal static string STATUS_INACTIVE {
            get {
                return ResourceManager.GetString("STATUS_INACTIVE", resourceCulture);
            }
        }
        
        internal static string STATUS_OK {
            get {
                return ResourceManager.GetString("STATUS_OK", resourceCulture);
            }
        }
    }
}
