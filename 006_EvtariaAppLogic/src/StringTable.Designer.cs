#pragma warning disable 1591

namespace Evtaria.AppLogic {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class StringTable {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringTable() {
        }
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Evtaria.AppLogic.StringTable", typeof(StringTable).Assembly);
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
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EnterpriseAlert On-Call Schedule.
        /// </summary>
        public static string ONCALL_WEBCAL_CAL_NAME {
            get {
                return ResourceManager.GetString("ONCALL_WEBCAL_CAL_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On-Call phone duty of team {0}..
        /// </summary>
        public static string ONCALL_WEBCAL_EVENT_DESCRIPTION {
            get {
                return ResourceManager.GetString("ONCALL_WEBCAL_EVENT_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backup on-call phone duty of team {0}..
        /// </summary>
        public static string ONCALL_WEBCAL_EVENT_DESCRIPTION_BACKUP {
            get {
                return ResourceManager.GetString("ONCALL_WEBCAL_EVENT_DESCRIPTION_BACKUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On-Call {0}.
        /// </summary>
        public static string ONCALL_WEBCAL_EVENT_SUMMARY {
            get {
                return ResourceManager.GetString("ONCALL_WEBCAL_EVENT_SUMMARY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backup On-Call {0}.
        /// </summary>
        public static string ONCALL_WEBCAL_EVENT_SUMMARY_BACKUP {
            get {
                return ResourceManager.GetString("ONCALL_WEBCAL_EVENT_SUMMARY_BACKUP", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
