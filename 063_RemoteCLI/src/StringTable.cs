namespace RemoteCLI {
    /// <summary>
    /// The texts of StringTable.resx.
    /// </summary>
    internal class StringTable {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("RemoteCLI.StringTable", typeof(StringTable).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string CONFIGURATION_INVALID {
            get {
                return ResourceManager.GetString("CONFIGURATION_INVALID");
            }
        }

        internal static string CONFIGURATION_NOT_FOUND {
            get {
                return ResourceManager.GetString("CONFIGURATION_NOT_FOUND");
            }
        }

        internal static string HOST_CONFIGURED {
            get {
                return ResourceManager.GetString("HOST_CONFIGURED");
            }
        }

        internal static string HelpText {
            get {
                return ResourceManager.GetString("HelpText");
            }
        }

        internal static string ID_NOT_A_NUMBER {
            get {
                return ResourceManager.GetString("ID_NOT_A_NUMBER");
            }
        }

        internal static string NO_USER_OR_PASSWORD {
            get {
                return ResourceManager.GetString("NO_USER_OR_PASSWORD");
            }
        }

        internal static string REQUIRED_ID {
            get {
                return ResourceManager.GetString("REQUIRED_ID");
            }
        }

        internal static string REQUIRED_ID_OR_EXTID {
            get {
                return ResourceManager.GetString("REQUIRED_ID_OR_EXTID");
            }
        }

        internal static string REQUIRED_PASSWORD {
            get {
                return ResourceManager.GetString("REQUIRED_PASSWORD");
            }
        }

        internal static string REQUIRED_PROVIDER {
            get {
                return ResourceManager.GetString("REQUIRED_PROVIDER");
            }
        }

        internal static string REQUIRED_URL {
            get {
                return ResourceManager.GetString("REQUIRED_URL");
            }
        }

        internal static string REQUIRED_USERNAME {
            get {
                return ResourceManager.GetString("REQUIRED_USERNAME");
            }
        }

        internal static string SETTINGS_DELETED {
            get {
                return ResourceManager.GetString("SETTINGS_DELETED");
            }
        }

        internal static string SUCCESSFUL {
            get {
                return ResourceManager.GetString("SUCCESSFUL");
            }
        }

        internal static string UNKNOWN_ERROR {
            get {
                return ResourceManager.GetString("UNKNOWN_ERROR");
            }
        }
    }
}
