namespace Resources {
    internal partial class StringTable {
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NATURE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NATURE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NATURE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_CREATED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_CREATED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_CREATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_DEVICE_CATEGORY ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_DEVICE_CATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_DEVICE_CATEGORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_DEVICE_DESCRIPTION ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_DEVICE_DESCRIPTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_DEVICE_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_DEVICE_FAMILY ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_DEVICE_FAMILY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_DEVICE_FAMILY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_DEVICE_MODEL ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_DEVICE_MODEL {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_DEVICE_MODEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_DEVICE_VENDOR ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_DEVICE_VENDOR {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_DEVICE_VENDOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_DISCOVERY_STATE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_DISCOVERY_STATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_DISCOVERY_STATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_END_NODE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_END_NODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_END_NODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_GROUPS ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_GROUPS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_GROUPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_HOST_NAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_HOST_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_HOST_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_ID ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_IPV4_ROUTER ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_IPV4_ROUTER {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_IPV4_ROUTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_LAN_SWITCH ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_LAN_SWITCH {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_LAN_SWITCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_LONG_NAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_LONG_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_LONG_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_MANAGEMENT_ADDRESS ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_MANAGEMENT_ADDRESS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_MANAGEMENT_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_MANAGEMENT_MODE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_MANAGEMENT_MODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_MANAGEMENT_MODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_MODIFIED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_MODIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_MODIFIED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_MS_TIMEOUT ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_MS_TIMEOUT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_MS_TIMEOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_NAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_NOTES ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_NOTES {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_NOTES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_RETRIES ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_RETRIES {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_RETRIES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_SNMP_PORT ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_SNMP_PORT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_SNMP_PORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_SNMP_PROXY_ADDRESS ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_SNMP_PROXY_ADDRESS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_SNMP_PROXY_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_SNMP_PROXY_PORT ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_SNMP_PROXY_PORT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_SNMP_PROXY_PORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_SNMP_PROXY_TARGET_VARBIND_ENABLED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_SNMP_PROXY_TARGET_VARBIND_ENABLED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_SNMP_PROXY_TARGET_VARBIND_ENABLED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_SNMP_SUPPORTED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_SNMP_SUPPORTED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_SNMP_SUPPORTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_SNMP_VERSION ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_SNMP_VERSION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_SNMP_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_STATUS ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_STATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_STATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_SYSTEM_CONTACT ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_SYSTEM_CONTACT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_SYSTEM_CONTACT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_SYSTEM_DESCRIPTION ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_SYSTEM_DESCRIPTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_SYSTEM_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_SYSTEM_LOCATION ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_SYSTEM_LOCATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_SYSTEM_LOCATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_SYSTEM_NAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_SYSTEM_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_SYSTEM_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_SYSTEM_OBJECT_ID ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_SYSTEM_OBJECT_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_SYSTEM_OBJECT_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:NODE_UUID ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_NODE_UUID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_NODE_UUID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:ORIGIN ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_ORIGIN {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_ORIGIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:ORIGIN_OCCURRENCE_TIME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_ORIGIN_OCCURENCE_TIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_ORIGIN_OCCURENCE_TIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:PRIORITY ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_PRIORITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_PRIORITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:PRIORITY_RAW ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_PRIORITY_RAW {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_PRIORITY_RAW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:RCA_ACTIVE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_RCA_ACTIVE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_RCA_ACTIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:SEVERITY ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_SEVERITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_SEVERITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:SOURCE_NAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_SOURCE_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_SOURCE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:SOURCE_NODE_NAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_SOURCE_NODE_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_SOURCE_NODE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:SOURCE_TYPE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_SOURCE_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_SOURCE_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:SOURCE_TYPE_RAW ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_SOURCE_TYPE_RAW {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_SOURCE_TYPE_RAW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:SOURCE_UUID ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_SOURCE_UUID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_SOURCE_UUID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:TIME_LAST_MODIFIED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_TIME_LAST_MODIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_TIME_LAST_MODIFIED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:TIME_RAISED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_TIME_RAISED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_TIME_RAISED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:TIME_RECEIVED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_TIME_RECEIVED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_TIME_RECEIVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:TITLE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_TITLE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPNNM:UUID ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPNNM_UUID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPNNM_UUID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:ANNOTATIONLIST_ANNOTATION_AUTHOR ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_ANNOTATIONLIST_ANNOTATION_AUTHOR {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_ANNOTATIONLIST_ANNOTATION_AUTHOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:ANNOTATIONLIST_ANNOTATION_TEXT ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_ANNOTATIONLIST_ANNOTATION_TEXT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_ANNOTATIONLIST_ANNOTATION_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:ANNOTATIONLIST_ANNOTATION_TIMECREATED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_ANNOTATIONLIST_ANNOTATION_TIMECREATED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_ANNOTATIONLIST_ANNOTATION_TIMECREATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:APPLICATION ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_APPLICATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_APPLICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:ASSIGNEDGROUP_ID ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_ASSIGNEDGROUP_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_ASSIGNEDGROUP_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:ASSIGNEDGROUP_NAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_ASSIGNEDGROUP_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_ASSIGNEDGROUP_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:ASSIGNEDUSER_ID ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_ASSIGNEDUSER_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_ASSIGNEDUSER_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:ASSIGNEDUSER_LOGINNAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_ASSIGNEDUSER_LOGINNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_ASSIGNEDUSER_LOGINNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:ASSIGNEDUSER_USERNAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_ASSIGNEDUSER_USERNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_ASSIGNEDUSER_USERNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:CATEGORY ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_CATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_CATEGORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:CLOSEKEYPATTERN ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_CLOSEKEYPATTERN {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_CLOSEKEYPATTERN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:CONTROLTRANSFERRED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_CONTROLTRANSFERRED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_CONTROLTRANSFERRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:CONTROLTRANSFERREDTO_DISPLAYLABEL ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_CONTROLTRANSFERREDTO_DISPLAYLABEL {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_CONTROLTRANSFERREDTO_DISPLAYLABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:CONTROLTRANSFERREDTO_EXTERNALID ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_CONTROLTRANSFERREDTO_EXTERNALID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_CONTROLTRANSFERREDTO_EXTERNALID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:CONTROLTRANSFERREDTO_INITIATEDBY ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_CONTROLTRANSFERREDTO_INITIATEDBY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_CONTROLTRANSFERREDTO_INITIATEDBY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:CONTROLTRANSFERREDTO_NAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_CONTROLTRANSFERREDTO_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_CONTROLTRANSFERREDTO_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:CONTROLTRANSFERREDTO_RULENAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_CONTROLTRANSFERREDTO_RULENAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_CONTROLTRANSFERREDTO_RULENAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:CONTROLTRANSFERREDTO_STATE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_CONTROLTRANSFERREDTO_STATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_CONTROLTRANSFERREDTO_STATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:DESCRIPTION ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_DESCRIPTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:DUPLICATECOUNT ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_DUPLICATECOUNT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_DUPLICATECOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:ETIHINT ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_ETIHINT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_ETIHINT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:ID ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:INSTRUCTIONAVAILABLE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_INSTRUCTIONAVAILABLE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_INSTRUCTIONAVAILABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:KEY ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_KEY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_KEY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:MATCHINFO_CONDITIONNAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_MATCHINFO_CONDITIONNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_MATCHINFO_CONDITIONNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:MATCHINFO_POLICYNAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_MATCHINFO_POLICYNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_MATCHINFO_POLICYNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:MATCHINFO_POLICYTYPE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_MATCHINFO_POLICYTYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_MATCHINFO_POLICYTYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:NODEHINTS_NODE_DNSNAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_NODEHINTS_NODE_DNSNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_NODEHINTS_NODE_DNSNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:NODEHINTS_NODE_IPADDRESS ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_NODEHINTS_NODE_IPADDRESS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_NODEHINTS_NODE_IPADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:OBJECT ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_OBJECT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_OBJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:ORIGINALDATA ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_ORIGINALDATA {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_ORIGINALDATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:ORIGINALID ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_ORIGINALID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_ORIGINALID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:ORIGINATINGSERVER_DNSNAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_ORIGINATINGSERVER_DNSNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_ORIGINATINGSERVER_DNSNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:ORIGINATINGSERVER_IPADDRESS ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_ORIGINATINGSERVER_IPADDRESS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_ORIGINATINGSERVER_IPADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:PRIORITY ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_PRIORITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_PRIORITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:RECEIVEDONCIDOWNTIME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_RECEIVEDONCIDOWNTIME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_RECEIVEDONCIDOWNTIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:RELATEDCI_CONFIGURATIONITEM_DISPLAYLABEL ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_RELATEDCI_CONFIGURATIONITEM_DISPLAYLABEL {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_RELATEDCI_CONFIGURATIONITEM_DISPLAYLABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:RELATEDCI_CONFIGURATIONITEM_NAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_RELATEDCI_CONFIGURATIONITEM_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_RELATEDCI_CONFIGURATIONITEM_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:SENDINGSERVER_DNSNAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_SENDINGSERVER_DNSNAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_SENDINGSERVER_DNSNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:SENDINGSERVER_IPADDRESS ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_SENDINGSERVER_IPADDRESS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_SENDINGSERVER_IPADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:SEVERITY ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_SEVERITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_SEVERITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:SKIPDUPLICATESUPPRESSION ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_SKIPDUPLICATESUPPRESSION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_SKIPDUPLICATESUPPRESSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:SOLUTION ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_SOLUTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_SOLUTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:STATE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_STATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_STATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:SUBCATEGORY ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_SUBCATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_SUBCATEGORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:TIMECHANGED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_TIMECHANGED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_TIMECHANGED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:TIMECHANGEDLABEL ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_TIMECHANGEDLABEL {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_TIMECHANGEDLABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:TIMECREATED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_TIMECREATED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_TIMECREATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:TIMECREATEDLABEL ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_TIMECREATEDLABEL {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_TIMECREATEDLABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:TIMEFIRSTRECEIVED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_TIMEFIRSTRECEIVED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_TIMEFIRSTRECEIVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:TIMEFIRSTRECEIVEDLABEL ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_TIMEFIRSTRECEIVEDLABEL {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_TIMEFIRSTRECEIVEDLABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:TIMERECEIVED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_TIMERECEIVED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_TIMERECEIVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:TIMERECEIVEDLABEL ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_TIMERECEIVEDLABEL {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_TIMERECEIVEDLABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:TIMESTATECHANGED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_TIMESTATECHANGED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_TIMESTATECHANGED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:TIMESTATECHANGEDLABEL ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_TIMESTATECHANGEDLABEL {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_TIMESTATECHANGEDLABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:TITLE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_TITLE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOMI:TYPE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOMI_TYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOMI_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:AFFECTEDCI_ID ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_AFFECTEDCI_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_AFFECTEDCI_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:AFFECTEDCI_NAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_AFFECTEDCI_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_AFFECTEDCI_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:APPLICATION ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_APPLICATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_APPLICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:ASSIGNEDOPERATOR ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_ASSIGNEDOPERATOR {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_ASSIGNEDOPERATOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:AUTOMATICACTIONSTATUS ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_AUTOMATICACTIONSTATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_AUTOMATICACTIONSTATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:CATEGORY ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_CATEGORY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_CATEGORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:CHANGETYPE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_CHANGETYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_CHANGETYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:COLLABORATIONMODE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_COLLABORATIONMODE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_COLLABORATIONMODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:CONDITIONMATCHED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_CONDITIONMATCHED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_CONDITIONMATCHED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:CORRELATIONKEY ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_CORRELATIONKEY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_CORRELATIONKEY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:DESCRIPTION ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_DESCRIPTION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:EMITTINGCI_ID ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_EMITTINGCI_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_EMITTINGCI_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:EMITTINGCI_NAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_EMITTINGCI_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_EMITTINGCI_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:EMITTINGNODE_ADDRESS ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_EMITTINGNODE_ADDRESS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_EMITTINGNODE_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:EMITTINGNODE_DNS ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_EMITTINGNODE_DNS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_EMITTINGNODE_DNS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:EMITTINGNODE_ID ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_EMITTINGNODE_ID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_EMITTINGNODE_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:EMITTINGNODE_NAME ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_EMITTINGNODE_NAME {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_EMITTINGNODE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:ESCALATIONSTATUS ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_ESCALATIONSTATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_ESCALATIONSTATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:FORWARDTONOTIFICATION ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_FORWARDTONOTIFICATION {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_FORWARDTONOTIFICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:FORWARDTOTROUBLETICKET ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_FORWARDTOTROUBLETICKET {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_FORWARDTOTROUBLETICKET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:GROUP ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_GROUP {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_GROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:INCIDENTID ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_INCIDENTID {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_INCIDENTID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:LASTMODIFIED ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_LASTMODIFIED {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_LASTMODIFIED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:LIFECYCLESTATE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_LIFECYCLESTATE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_LIFECYCLESTATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:NUMBEROFANNOTATIONS ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_NUMBEROFANNOTATIONS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_NUMBEROFANNOTATIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:NUMBEROFDUPLICATES ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_NUMBEROFDUPLICATES {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_NUMBEROFDUPLICATES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:OBJECT ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_OBJECT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_OBJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:OPERATORACTIONSTATUS ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_OPERATORACTIONSTATUS {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_OPERATORACTIONSTATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:ORIGINALEVENT ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_ORIGINALEVENT {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_ORIGINALEVENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:PROBLEMTYPE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_PROBLEMTYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_PROBLEMTYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:PRODUCTTYPE ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_PRODUCTTYPE {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_PRODUCTTYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HPOM:SEVERITY ähnelt.
        /// </summary>
        internal static string MATCHFIELD_HPOM_SEVERITY {
            get {
                return ResourceManager.GetString("MATCHFIELD_HPOM_SEVERITY", resourceCulture);
            }
        }
    }
}
