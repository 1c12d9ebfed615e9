namespace Evtaria.Modules.SCSMConnector {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringTable {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal StringTable() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Evtaria.Modules.SCSMConnector.StringTable", typeof(StringTable).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Enterprise Alert connector could not be found or created in Service Manager..
        /// </summary>
        internal static string LOG_ERROR_EACONNECTOR {
            get {
                return ResourceManager.GetString("LOG_ERROR_EACONNECTOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unexpected error occurred on the Service Manager server: {0}.
        /// </summary>
        internal static string LOG_ERROR_GENERIC_UNEXPECTED_SERVER {
            get {
                return ResourceManager.GetString("LOG_ERROR_GENERIC_UNEXPECTED_SERVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Evtaria management packs could not be found or installed in Service Manager..
        /// </summary>
        internal static string LOG_ERROR_MP {
            get {
                return ResourceManager.GetString("LOG_ERROR_MP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The connector could not be set up in Service Manager..
        /// </summary>
        internal static string LOG_ERROR_SETUP {
            get {
                return ResourceManager.GetString("LOG_ERROR_SETUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Connect to Service Manager first&gt;.
        /// </summary>
        internal static string PARAM_ResolutionClassificationDisplayName_ITEM_CONNECTFIRST {
            get {
                return ResourceManager.GetString("PARAM_ResolutionClassificationDisplayName_ITEM_CONNECTFIRST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This connector forwards Service Manager incidents to Enterprise Alert and writes the alerts' answers back to the incidents..
        /// </summary>
        internal static string SERVICE_DESCRIPTION {
            get {
                return ResourceManager.GetString("SERVICE_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enterprise Alert SCSM Connector.
        /// </summary>
        internal static string SERVICE_DISPLAY_NAME {
            get {
                return ResourceManager.GetString("SERVICE_DISPLAY_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EASCSMConnector.
        /// </summary>
        internal static string SERVICE_NAME {
            get {
                return ResourceManager.GetString("SERVICE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Annotated by Enterprise Alert.
        /// </summary>
        internal static string WORKITEM_ANNOTATION_ANNOTATED {
            get {
                return ResourceManager.GetString("WORKITEM_ANNOTATION_ANNOTATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This incident was created by Enterprise Alert..
        /// </summary>
        internal static string WORKITEM_ANNOTATION_CREATED_TEXT {
            get {
                return ResourceManager.GetString("WORKITEM_ANNOTATION_CREATED_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Incident {0} was forwarded to Enterprise Alert..
        /// </summary>
        internal static string WORKITEM_ANNOTATION_FORWARDED_TEXT {
            get {
                return ResourceManager.GetString("WORKITEM_ANNOTATION_FORWARDED_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forwarded to Enterprise Alert.
        /// </summary>
        internal static string WORKITEM_ANNOTATION_FORWARDED_TITLE {
            get {
                return ResourceManager.GetString("WORKITEM_ANNOTATION_FORWARDED_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enterprise Alert workflow started.
        /// </summary>
        internal static string WORKITEM_ANNOTATION_WORKFLOWSTARTED_TITLE {
            get {
                return ResourceManager.GetString("WORKITEM_ANNOTATION_WORKFLOWSTARTED_TITLE", resourceCulture);
            }
        }
    }
}
