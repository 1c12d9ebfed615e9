namespace Evtaria.Modules.TaskSchedulerModule {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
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
                    resourceMan = new global::System.Resources.ResourceManager("Evtaria.Modules.TaskSchedulerModule.StringTable", typeof(StringTable).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        internal static string ERROR_IMPORTING_TASK {
            get { return ResourceManager.GetString("ERROR_IMPORTING_TASK", resourceCulture); }
        }
        
        internal static string INFO_TASKS_IMPORTED {
            get { return ResourceManager.GetString("INFO_TASKS_IMPORTED", resourceCulture); }
        }
        
        internal static string SERVICE_NAME {
            get { return ResourceManager.GetString("SERVICE_NAME", resourceCulture); }
        }
        
        internal static string TASK_STATUS_QUEUED {
            get { return ResourceManager.GetString("TASK_STATUS_QUEUED", resourceCulture); }
        }
    }
}
