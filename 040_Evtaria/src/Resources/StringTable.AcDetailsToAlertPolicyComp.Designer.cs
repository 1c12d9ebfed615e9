namespace Resources {
    using System;
    
    
    internal partial class StringTable {

        /// <summary>
        ///   Zeitlimit: {0} - Nachträglich Antworten ist möglich bis |  Time Limit: {0} - You may respond retrospectively until {1}
        /// </summary>
        internal static string AC_DETAILS_TIME_LEFT {
            get {
                return ResourceManager.GetString("AC_DETAILS_TIME_LEFT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Today at {0} |  Today at {0}
        /// </summary>
        internal static string AC_DETAILS_TIME_TO_RESPOND {
            get {
                return ResourceManager.GetString("AC_DETAILS_TIME_TO_RESPOND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   heute, {0} Uhr | today, {0}
        /// </summary>
        internal static string AC_DETAILS_TODAY {
            get {
                return ResourceManager.GetString("AC_DETAILS_TODAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} (für {1} nachträglich) | {0} (for {1} retrospectively)
        /// </summary>
        internal static string AC_DETAILS_USER {
            get {
                return ResourceManager.GetString("AC_DETAILS_USER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestern, {0} Uhr | yesterday, {0}
        /// </summary>
        internal static string AC_DETAILS_YESTERDAY {
            get {
                return ResourceManager.GetString("AC_DETAILS_YESTERDAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Alarm suchen |  Search alerts
        /// </summary>
        internal static string AC_SEARCH_WATERMARK_ALERTS {
            get {
                return ResourceManager.GetString("AC_SEARCH_WATERMARK_ALERTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Person suchen | Search person
        /// </summary>
        internal static string AC_SEARCH_WATERMARK_ENTITIES {
            get {
                return ResourceManager.GetString("AC_SEARCH_WATERMARK_ENTITIES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Team suchen | Search team
        /// </summary>
        internal static string AC_SEARCH_WATERMARK_TEAMS {
            get {
                return ResourceManager.GetString("AC_SEARCH_WATERMARK_TEAMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   neue Adresse | new address
        /// </summary>
        internal static string ADDRESS_TYPE_NEW {
            get {
                return ResourceManager.GetString("ADDRESS_TYPE_NEW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} der Synchronisation steht bereits ein Benutzer des gleichen Mandanten vor. | {0} there is already a user of the same tenant for synchronization.
        /// </summary>
        internal static string ADGROUP_TENANT_ASSIGNED_TO_SUBUSER {
            get {
                return ResourceManager.GetString("ADGROUP_TENANT_ASSIGNED_TO_SUBUSER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Anmeldung als EcoSys-Benutzerkonto aktivieren | Enable sign-in as an EcoSys user account
        /// </summary>
        internal static string AD_ACTION_ACTIVATE_CUSTOM_AUTH {
            get {
                return ResourceManager.GetString("AD_ACTION_ACTIVATE_CUSTOM_AUTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Anmeldung als Domänenbenutzer aktivieren | Enable sign-in as domain user
        /// </summary>
        internal static string AD_ACTION_ACTIVATE_WINDOWS_AUTH {
            get {
                return ResourceManager.GetString("AD_ACTION_ACTIVATE_WINDOWS_AUTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   hinzufügen... | add...
        /// </summary>
        internal static string AD_ACTION_ADD_GROUPS {
            get {
                return ResourceManager.GetString("AD_ACTION_ADD_GROUPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   speichern | save
        /// </summary>
        internal static string AD_ACTION_SAVE {
            get {
                return ResourceManager.GetString("AD_ACTION_SAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Synchronisieren | synchronize
        /// </summary>
        internal static string AD_ACTION_SYNC {
            get {
                return ResourceManager.GetString("AD_ACTION_SYNC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Anmeldung als Domänenbenutzer deaktivieren | Disable sign-in as domain user
        /// </summary>
        internal static string AD_ACTION_UA {
            get {
                return ResourceManager.GetString("AD_ACTION_UA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Kontoname: | account name:
        /// </summary>
        internal static string AD_CREDENTIALS_DIALOG_ACCOUNTNAME {
            get {
                return ResourceManager.GetString("AD_CREDENTIALS_DIALOG_ACCOUNTNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Abbrechen | Cancel
        /// </summary>
        internal static string AD_CREDENTIALS_DIALOG_BTN_CANCEL {
            get {
                return ResourceManager.GetString("AD_CREDENTIALS_DIALOG_BTN_CANCEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Speichern | Save
        /// </summary>
        internal static string AD_CREDENTIALS_DIALOG_BTN_OK {
            get {
                return ResourceManager.GetString("AD_CREDENTIALS_DIALOG_BTN_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Die Anmeldedaten des Verzeichnisdienstes von der alle Mitarbeiter und Gruppen importiert werden. | Logon data of the directory service from which all employees and teams are imported.
        /// </summary>
        internal static string AD_CREDENTIALS_DIALOG_DESCRIPTION {
            get {
                return ResourceManager.GetString("AD_CREDENTIALS_DIALOG_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Domäne: | Domain:
        /// </summary>
        internal static string AD_CREDENTIALS_DIALOG_DOMAIN {
            get {
                return ResourceManager.GetString("AD_CREDENTIALS_DIALOG_DOMAIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Anmeldeinformationen |  Credentials
        /// </summary>
        internal static string AD_CREDENTIALS_DIALOG_HEADLINE {
            get {
                return ResourceManager.GetString("AD_CREDENTIALS_DIALOG_HEADLINE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Kennwort: | Password:
        /// </summary>
        internal static string AD_CREDENTIALS_DIALOG_PASSWORD {
            get {
                return ResourceManager.GetString("AD_CREDENTIALS_DIALOG_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Secure connection (HTTPS) verwenden | Use Secure connection (HTTPS)
        /// </summary>
        internal static string AD_CREDENTIALS_DIALOG_USE_TLS {
            get {
                return ResourceManager.GetString("AD_CREDENTIALS_DIALOG_USE_TLS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Die Verbindung wird immer über einen sicheren Kanal hergestelllt.  | The connection is always established via a secure channel.
        /// </summary>
        internal static string AD_CREDENTIALS_DIALOG_USE_TLS_TOOLTIP {
            get {
                return ResourceManager.GetString("AD_CREDENTIALS_DIALOG_USE_TLS_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Name des RunAs-Kontos |  name of the RunAs account
        /// </summary>
        internal static string AD_CREDENTIALS_RUN_AS_ACCOUNT_NAME {
            get {
                return ResourceManager.GetString("AD_CREDENTIALS_RUN_AS_ACCOUNT_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Hinzufügen | Add
        /// </summary>
        internal static string AD_DIALOG_BUTTON_ADD_GROUPS {
            get {
                return ResourceManager.GetString("AD_DIALOG_BUTTON_ADD_GROUPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Abbrechen | Cancel
        /// </summary>
        internal static string AD_DIALOG_BUTTON_CANCEL {
            get {
                return ResourceManager.GetString("AD_DIALOG_BUTTON_CANCEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Hinzufügen |  
        ///Die ausgewählte(n) Gruppe(n) sind bereits synchronisiert. | Add |
        ///The selected group(s) are already synchronized.
        /// </summary>
        internal static string AD_DIALOG_GROUP_ALREADY_SYNCED {
            get {
                return ResourceManager.GetString("AD_DIALOG_GROUP_ALREADY_SYNCED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Benutzerdefinierter Name für Gruppensynchronisation |   Custom name for group synchronization
        /// </summary>
        internal static string AD_DIALOG_HEADLINE_ADD_GROUPS {
            get {
                return ResourceManager.GetString("AD_DIALOG_HEADLINE_ADD_GROUPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Suche |  Search
        /// </summary>
        internal static string AD_DIALOG_SEARCH_BUTTON {
            get {
                return ResourceManager.GetString("AD_DIALOG_SEARCH_BUTTON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Suche in | Quick search
        /// </summary>
        internal static string AD_DIALOG_SEARCH_IN {
            get {
                return ResourceManager.GetString("AD_DIALOG_SEARCH_IN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Geben Sie Ihren Suchbegriff ein... | Type your search keyword...
        /// </summary>
        internal static string AD_DIALOG_SEARCH_PLACEHOLDER {
            get {
                return ResourceManager.GetString("AD_DIALOG_SEARCH_PLACEHOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Es wurden keine Suchergebnisse gefunden! | No search results found!
        /// </summary>
        internal static string AD_DIALOG_TABLE_EMPTY {
            get {
                return ResourceManager.GetString("AD_DIALOG_TABLE_EMPTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gruppe/Pfad | group/path
        /// </summary>
        internal static string AD_DIALOG_TABLE_HEADER_GROUP {
            get {
                return ResourceManager.GetString("AD_DIALOG_TABLE_HEADER_GROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Synchronisationsrolle | synchronization role
        /// </summary>
        internal static string AD_DIALOG_TABLE_HEADER_SYNC_ROLE {
            get {
                return ResourceManager.GetString("AD_DIALOG_TABLE_HEADER_SYNC_ROLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letzte Synchronisierung: {0} | Last synchronization: {0}
        /// </summary>
        internal static string AD_INFO_LAST_SYNC {
            get {
                return ResourceManager.GetString("AD_INFO_LAST_SYNC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Die Gruppe oder der Mitarbeiter ist bereits dem Benutzer: {0} zugeordnet. | The group or the employee is already assigned to the user: {0}.
        /// </summary>
        internal static string AD_NOT_SYNCHRONIZED {
            get {
                return ResourceManager.GetString("AD_NOT_SYNCHRONIZED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gruppe/Mitarbeiter ist nicht Mandantenspezifisch und gehört zur Systemeinstellung. | Group/employee is not tenant-specific and belongs to the system setting.
        /// </summary>
        internal static string AD_NO_TENANT {
            get {
                return ResourceManager.GetString("AD_NO_TENANT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Authentifizierungsmodus | authentication mode
        /// </summary>
        internal static string AD_PROPERTY_AUTHENTICATION_MODE {
            get {
                return ResourceManager.GetString("AD_PROPERTY_AUTHENTICATION_MODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Anonym | anonymous
        /// </summary>
        internal static string AD_PROPERTY_AUTH_MODE_ANONYMOUS {
            get {
                return ResourceManager.GetString("AD_PROPERTY_AUTH_MODE_ANONYMOUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Hybrid | hybrid
        /// </summary>
        internal static string AD_PROPERTY_AUTH_MODE_HYBRID {
            get {
                return ResourceManager.GetString("AD_PROPERTY_AUTH_MODE_HYBRID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Windows-Domäne | Windows domain
        /// </summary>
        internal static string AD_PROPERTY_AUTH_MODE_WINDOWS {
            get {
                return ResourceManager.GetString("AD_PROPERTY_AUTH_MODE_WINDOWS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Aktiviert | activated
        /// </summary>
        internal static string AD_PROPERTY_ENABLED {
            get {
                return ResourceManager.GetString("AD_PROPERTY_ENABLED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Synchronisationsintervall | synchronization interval
        /// </summary>
        internal static string AD_PROPERTY_INTERVAL {
            get {
                return ResourceManager.GetString("AD_PROPERTY_INTERVAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Benutzer, welche von der Synchronisation ausgeschlossen sind werden nicht als deaktiviert markiert. | Users, which are excluded from the synchronization process are not marked as disabled.
        /// </summary>
        internal static string AD_PROPERTY_SYNC_DISABLED_USERS {
            get {
                return ResourceManager.GetString("AD_PROPERTY_SYNC_DISABLED_USERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Synchronisation von deaktivierten Benutzern | synchronization of disabled users
        /// </summary>
        internal static string AD_PROPERTY_SYNC_DISABLED_USERS_TITLE {
            get {
                return ResourceManager.GetString("AD_PROPERTY_SYNC_DISABLED_USERS_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Feeds-Synchronisation aktiviert | Feeds synchronization activated
        /// </summary>
        internal static string AD_PROPERTY_SYNC_FEEDS {
            get {
                return ResourceManager.GetString("AD_PROPERTY_SYNC_FEEDS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Feeds Synchronisierung | feeds synchronization
        /// </summary>
        internal static string AD_PROPERTY_SYNC_FEEDS_TITLE {
            get {
                return ResourceManager.GetString("AD_PROPERTY_SYNC_FEEDS_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Teamname Mapping | teamname mapping
        /// </summary>
        internal static string AD_PROPERTY_TEAMNAME_MAPPING {
            get {
                return ResourceManager.GetString("AD_PROPERTY_TEAMNAME_MAPPING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Teamnamen bestehen aus der Struktur des Verzeichnisdienste bis zu 500 Zeichen. | Team names consist of the structure of directory services up to 500 characters.
        /// </summary>
        internal static string AD_PROPERTY_TEAMNAME_MAPPING_TOOLTIP {
            get {
                return ResourceManager.GetString("AD_PROPERTY_TEAMNAME_MAPPING_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Das Passwortfeld ist ein Pflichtfeld. | The password field is a mandatory field.
        /// </summary>
        internal static string AD_PWD_REQUIRED {
            get {
                return ResourceManager.GetString("AD_PWD_REQUIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Alle auswählen | select all
        /// </summary>
        internal static string AD_ROLE_SELECT_ALL {
            get {
                return ResourceManager.GetString("AD_ROLE_SELECT_ALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Abonnement | subscription
        /// </summary>
        internal static string AD_ROLE_SELECT_SUBSCRIPTION {
            get {
                return ResourceManager.GetString("AD_ROLE_SELECT_SUBSCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Synchronisationsrollen auswählen... | Select synchronization roles...
        /// </summary>
        internal static string AD_ROLE_SELECT_SYNC_ROLES {
            get {
                return ResourceManager.GetString("AD_ROLE_SELECT_SYNC_ROLES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Schnellsuche | quicksearch
        /// </summary>
        internal static string AD_SEARCH_PLACEHOLDER {
            get {
                return ResourceManager.GetString("AD_SEARCH_PLACEHOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Anmeldeinformationen | login credentials
        /// </summary>
        internal static string AD_SECTION_CREDENTIALS {
            get {
                return ResourceManager.GetString("AD_SECTION_CREDENTIALS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Profil | profile
        /// </summary>
        internal static string AD_SECTION_PROFILE {
            get {
                return ResourceManager.GetString("AD_SECTION_PROFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Regeln | rules
        /// </summary>
        internal static string AD_SECTION_REGEX_RULES {
            get {
                return ResourceManager.GetString("AD_SECTION_REGEX_RULES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Legen Sie mit Regeln fest, welche Benutzer in welche Teams synchronisiert werden. | Use rules to specify which users will be synchronized in which teams.
        /// </summary>
        internal static string AD_SECTION_REGEX_RULESDESC {
            get {
                return ResourceManager.GetString("AD_SECTION_REGEX_RULESDESC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Teams | team
        /// </summary>
        internal static string AD_SECTION_TEAM_MAPPING {
            get {
                return ResourceManager.GetString("AD_SECTION_TEAM_MAPPING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Mitarbeiter | user
        /// </summary>
        internal static string AD_SECTION_USER_MAPPING {
            get {
                return ResourceManager.GetString("AD_SECTION_USER_MAPPING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Keine Domänen eingetragen | No domains configured
        /// </summary>
        internal static string AD_TABLE_EMPTY {
            get {
                return ResourceManager.GetString("AD_TABLE_EMPTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Domänenkonto | domain account
        /// </summary>
        internal static string AD_TABLE_HEADER_ACCOUNT {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_ACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Kontaktadresse | contact address
        /// </summary>
        internal static string AD_TABLE_HEADER_ADDRESS {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Kanal | Channel
        /// </summary>
        internal static string AD_TABLE_HEADER_CHANNEL {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_CHANNEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Domäne | domain
        /// </summary>
        internal static string AD_TABLE_HEADER_DOMAIN {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_DOMAIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Domäne / Distinguished Name | domain / distinguished name
        /// </summary>
        internal static string AD_TABLE_HEADER_DOMAIN_DISTNAME {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_DOMAIN_DISTNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Attributnamen | attribute name
        /// </summary>
        internal static string AD_TABLE_HEADER_FIELDNAME {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_FIELDNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Format | Format
        /// </summary>
        internal static string AD_TABLE_HEADER_FORMAT {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Die benutzte Telefonnummer wird zur Anrufübergabe benötigt. | The phone number used is required for call transfer.
        /// </summary>
        internal static string AD_TABLE_HEADER_FORMAT_TITLE {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_FORMAT_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gruppe | group
        /// </summary>
        internal static string AD_TABLE_HEADER_GROUP {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_GROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Reihenfolge | order
        /// </summary>
        internal static string AD_TABLE_HEADER_ORDER {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_ORDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Regulärer Ausdruck | regular expression
        /// </summary>
        internal static string AD_TABLE_HEADER_REGEX {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_REGEX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Der Verzeichnisdienstwert wird mit der Regel abgeglichen  | The directory service value is validated with the rule
        /// </summary>
        internal static string AD_TABLE_HEADER_REGEX_TITLE {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_REGEX_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Teamnamen Bezeichnung | team name description
        /// </summary>
        internal static string AD_TABLE_HEADER_REPLACEMENT {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_REPLACEMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Bei Ermittlung des Teamnamens wird der Verzeichnisdienstwert genutzt oder auf die Teamnamen Bezeichnung geändert, falls hier ein Teamname angegeben wurde. | The directory value is used to determine the team name or is changed to the team name if a team name has been specified here.
        /// </summary>
        internal static string AD_TABLE_HEADER_REPLACEMENT_TITLE {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_REPLACEMENT_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Rollen des Abonnenten | subscribers roles
        /// </summary>
        internal static string AD_TABLE_HEADER_ROLES {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_ROLES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Regel | rule
        /// </summary>
        internal static string AD_TABLE_HEADER_RULE_NAME {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_RULE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Synchronisieren | synchronize
        /// </summary>
        internal static string AD_TABLE_HEADER_SYNCHRONIZE {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_SYNCHRONIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gruppeneigenschaft |  Group Property
        /// </summary>
        internal static string AD_TABLE_HEADER_TEAM_PROPERTY {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_TEAM_PROPERTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Mandant | Tenant
        /// </summary>
        internal static string AD_TABLE_HEADER_TENANTS {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_TENANTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sicheren Kanal (Secure connection (HTTPS) verwenden  | Use secure channel (Secure connection (HTTPS))
        /// </summary>
        internal static string AD_TABLE_HEADER_USE_SECURE_CONNECTION {
            get {
                return ResourceManager.GetString("AD_TABLE_HEADER_USE_SECURE_CONNECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Keine Einträge vorhanden | No entries available
        /// </summary>
        internal static string AD_TABLE_NO_ITEMS {
            get {
                return ResourceManager.GetString("AD_TABLE_NO_ITEMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Einstellungen | settings
        /// </summary>
        internal static string AD_TAB_SETTINGS {
            get {
                return ResourceManager.GetString("AD_TAB_SETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Synchronisieren | synchronize
        /// </summary>
        internal static string AD_TAB_SYNCHRONIZATION {
            get {
                return ResourceManager.GetString("AD_TAB_SYNCHRONIZATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Bitte warten, Alarme werden geladen... | Please wait, alerts are being loaded...
        /// </summary>
        internal static string ALERTS_OFF_TOOLTIP {
            get {
                return ResourceManager.GetString("ALERTS_OFF_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   quittieren | acknowledge
        /// </summary>
        internal static string ALERT_CENTER_ACKNOWLEDGE {
            get {
                return ResourceManager.GetString("ALERT_CENTER_ACKNOWLEDGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} quittiert von {1} | {0} acknowledged by {1}
        /// </summary>
        internal static string ALERT_CENTER_ACKNOWLEDGED_BY_FORMAT {
            get {
                return ResourceManager.GetString("ALERT_CENTER_ACKNOWLEDGED_BY_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   quittiert | acknowledged
        /// </summary>
        internal static string ALERT_CENTER_ACTION_RESULT_ACKNOWLEDGED {
            get {
                return ResourceManager.GetString("ALERT_CENTER_ACTION_RESULT_ACKNOWLEDGED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   storniert | canceled
        /// </summary>
        internal static string ALERT_CENTER_ACTION_RESULT_CANCELLED {
            get {
                return ResourceManager.GetString("ALERT_CENTER_ACTION_RESULT_CANCELLED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   geschlossen | closed
        /// </summary>
        internal static string ALERT_CENTER_ACTION_RESULT_CLOSED {
            get {
                return ResourceManager.GetString("ALERT_CENTER_ACTION_RESULT_CLOSED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   abgelehnt | declined
        /// </summary>
        internal static string ALERT_CENTER_ACTION_RESULT_DECLINED {
            get {
                return ResourceManager.GetString("ALERT_CENTER_ACTION_RESULT_DECLINED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} {1} von {2} | {0} {1} by {2}
        /// </summary>
        internal static string ALERT_CENTER_ACTION_RESULT_FORMAT {
            get {
                return ResourceManager.GetString("ALERT_CENTER_ACTION_RESULT_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   anfordern | demand
        /// </summary>
        internal static string ALERT_CENTER_ACTION_RESULT_FORWARD {
            get {
                return ResourceManager.GetString("ALERT_CENTER_ACTION_RESULT_FORWARD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   angefordert | demanded
        /// </summary>
        internal static string ALERT_CENTER_ACTION_RESULT_FORWARDED {
            get {
                return ResourceManager.GetString("ALERT_CENTER_ACTION_RESULT_FORWARDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} Alarme ausgewählt | {0} alerts selected
        /// </summary>
        internal static string ALERT_CENTER_ALERTS_SELECTED {
            get {
                return ResourceManager.GetString("ALERT_CENTER_ALERTS_SELECTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Abbrechen | Cancel
        /// </summary>
        internal static string ALERT_CENTER_CANCEL {
            get {
                return ResourceManager.GetString("ALERT_CENTER_CANCEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Möchten Sie diesen Alarm wirklich abbrechen? | Do you really want to cancel this alert?
        /// </summary>
        internal static string ALERT_CENTER_CANCEL_QUERY {
            get {
                return ResourceManager.GetString("ALERT_CENTER_CANCEL_QUERY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   schließen | close
        /// </summary>
        internal static string ALERT_CENTER_CLOSE {
            get {
                return ResourceManager.GetString("ALERT_CENTER_CLOSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} von {1} | {0} of {1}
        /// </summary>
        internal static string ALERT_CENTER_COUNT_FORMAT {
            get {
                return ResourceManager.GetString("ALERT_CENTER_COUNT_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ablehnen | decline
        /// </summary>
        internal static string ALERT_CENTER_DECLINE {
            get {
                return ResourceManager.GetString("ALERT_CENTER_DECLINE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Eskalation | escalation
        /// </summary>
        internal static string ALERT_CENTER_DESTINATION_ESCALATION {
            get {
                return ResourceManager.GetString("ALERT_CENTER_DESTINATION_ESCALATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   alle | all
        /// </summary>
        internal static string ALERT_CENTER_FILTER_ALL {
            get {
                return ResourceManager.GetString("ALERT_CENTER_FILTER_ALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   anfordern | demand
        /// </summary>
        internal static string ALERT_CENTER_FORWARD {
            get {
                return ResourceManager.GetString("ALERT_CENTER_FORWARD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Alarmzentrale | Alert Center
        /// </summary>
        internal static string ALERT_CENTER_HEADER {
            get {
                return ResourceManager.GetString("ALERT_CENTER_HEADER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   verschieben | move
        /// </summary>
        internal static string ALERT_CENTER_MOVE {
            get {
                return ResourceManager.GetString("ALERT_CENTER_MOVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Weiter | Continue
        /// </summary>
        internal static string ALERT_CENTER_NEXT {
            get {
                return ResourceManager.GetString("ALERT_CENTER_NEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} (wird benachrichtigt) | {0} (being notified)
        /// </summary>
        internal static string ALERT_CENTER_NOTIFYING_FORMAT {
            get {
                return ResourceManager.GetString("ALERT_CENTER_NOTIFYING_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Details öffnen | Open details
        /// </summary>
        internal static string ALERT_CENTER_OPEN_DETAILS {
            get {
                return ResourceManager.GetString("ALERT_CENTER_OPEN_DETAILS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Zurück | Back
        /// </summary>
        internal static string ALERT_CENTER_PREVIOUS {
            get {
                return ResourceManager.GetString("ALERT_CENTER_PREVIOUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   aktualisieren | refresh
        /// </summary>
        internal static string ALERT_CENTER_REFRESH {
            get {
                return ResourceManager.GetString("ALERT_CENTER_REFRESH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ausgewählt | selected
        /// </summary>
        internal static string ALERT_CENTER_SELECTED_ALERTS {
            get {
                return ResourceManager.GetString("ALERT_CENTER_SELECTED_ALERTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   alle auswählen | select all
        /// </summary>
        internal static string ALERT_CENTER_SELECT_ALL {
            get {
                return ResourceManager.GetString("ALERT_CENTER_SELECT_ALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   keine auswählen | select none
        /// </summary>
        internal static string ALERT_CENTER_SELECT_NONE {
            get {
                return ResourceManager.GetString("ALERT_CENTER_SELECT_NONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Es ist niemand für diesen Gruppenplan in Bereitschaft. | No one is on duty for this on-duty schedule.
        /// </summary>
        internal static string ALERT_DETAILS_ERROR_NO_ON_CALL_SCHEDULED {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_ERROR_NO_ON_CALL_SCHEDULED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Zeitlimit | Time Limit
        /// </summary>
        internal static string ALERT_DETAILS_NM_ACKTIMELIMIT {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NM_ACKTIMELIMIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Nachrichtendetails | Notification Details
        /// </summary>
        internal static string ALERT_DETAILS_NM_ALERT_NOTIFICATIONS {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NM_ALERT_NOTIFICATIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Status der Nachricht | message status
        /// </summary>
        internal static string ALERT_DETAILS_NM_MESSAGE_STATUS {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NM_MESSAGE_STATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Der Status gibt Hinweise, inwiefern eine ankommende Antwort des Angesprochenen bereits berücksichtigt wird. Im Fehlerfall wird zusätzlich die Ursache aufgezeigt. | The status provides information as to how far a received answer is already considered. In case of errors, the cause is additionally shown.
        /// </summary>
        internal static string ALERT_DETAILS_NM_MESSAGE_STATUS_DESCRIPTION {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NM_MESSAGE_STATUS_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   n/a | n/a
        /// </summary>
        internal static string ALERT_DETAILS_NM_NA {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NM_NA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Nachricht | notification
        /// </summary>
        internal static string ALERT_DETAILS_NM_NOTIFICATION {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NM_NOTIFICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Nachrichtenart | notifications
        /// </summary>
        internal static string ALERT_DETAILS_NM_NOTIFICATIONS {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NM_NOTIFICATIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Nicht gesendet. Der Alarm wird aus einem system/tenant import gesendet. | Not sent. The alert is sent from a system / tenant import.
        /// </summary>
        internal static string ALERT_DETAILS_NM_NOT_SENT {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NM_NOT_SENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Angesprochener | recipient
        /// </summary>
        internal static string ALERT_DETAILS_NM_RECIPIENT {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NM_RECIPIENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Antwort per | response by
        /// </summary>
        internal static string ALERT_DETAILS_NM_REPLY_VIA {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NM_REPLY_VIA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Status | status
        /// </summary>
        internal static string ALERT_DETAILS_NM_STATUS {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NM_STATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Eingereicht am | submitted on
        /// </summary>
        internal static string ALERT_DETAILS_NM_SUBMISSION_IN {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NM_SUBMISSION_IN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Endzeit | Time limit
        /// </summary>
        internal static string ALERT_DETAILS_NM_TIMELIMIT {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NM_TIMELIMIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Übergabezeit | transfer time
        /// </summary>
        internal static string ALERT_DETAILS_NM_TIMESENT {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NM_TIMESENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Bisher keine Nachrichten versendet | No messages sent so far
        /// </summary>
        internal static string ALERT_DETAILS_NO_NOTIFICATIONS {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_NO_NOTIFICATIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Zeitraum der Alarmierung | Folder of Alerting
        /// </summary>
        internal static string ALERT_DETAILS_PROPERTY_ALERTING_TIME {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_PROPERTY_ALERTING_TIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Rund um die Uhr / 24x7 | Around the clock / 24x7
        /// </summary>
        internal static string ALERT_DETAILS_PROPERTY_ALERTING_TIME_ANYTIME {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_PROPERTY_ALERTING_TIME_ANYTIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Während Geschäftszeiten | During business hours
        /// </summary>
        internal static string ALERT_DETAILS_PROPERTY_ALERTING_TIME_BUSINESS_HOURS {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_PROPERTY_ALERTING_TIME_BUSINESS_HOURS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Benutzerdefiniert | user-defined
        /// </summary>
        internal static string ALERT_DETAILS_PROPERTY_ALERTING_TIME_CUSTOM {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_PROPERTY_ALERTING_TIME_CUSTOM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Bereitschaft | on call
        /// </summary>
        internal static string ALERT_DETAILS_PROPERTY_ALERTING_TIME_ONCALL {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_PROPERTY_ALERTING_TIME_ONCALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Außerhalb Geschäftszeiten | Outside of business hours
        /// </summary>
        internal static string ALERT_DETAILS_PROPERTY_ALERTING_TIME_OUT_BUSINESS_HOURS {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_PROPERTY_ALERTING_TIME_OUT_BUSINESS_HOURS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   nachträglich beantwortet | replied retroactively
        /// </summary>
        internal static string ALERT_DETAILS_REASON_ANNOTATED {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_REASON_ANNOTATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   storniert | cancelled
        /// </summary>
        internal static string ALERT_DETAILS_REASON_CANCELED {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_REASON_CANCELED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   wird storniert | is canceled
        /// </summary>
        internal static string ALERT_DETAILS_REASON_CANCELING {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_REASON_CANCELING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   abgelehnt | declined
        /// </summary>
        internal static string ALERT_DETAILS_REASON_DECLINED {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_REASON_DECLINED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Fehler | Error
        /// </summary>
        internal static string ALERT_DETAILS_REASON_ERROR {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_REASON_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Zeitlimit überschritten | time limit exceeded
        /// </summary>
        internal static string ALERT_DETAILS_REASON_FAILED {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_REASON_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   angefordert | demanded
        /// </summary>
        internal static string ALERT_DETAILS_REASON_FORWARDED {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_REASON_FORWARDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   keine Antwort | no response
        /// </summary>
        internal static string ALERT_DETAILS_REASON_UNANSWERED {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_REASON_UNANSWERED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Alarmdetails | alert details
        /// </summary>
        internal static string ALERT_DETAILS_TITLE {
            get {
                return ResourceManager.GetString("ALERT_DETAILS_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Bereitschaft | On Call
        /// </summary>
        internal static string ALERT_FILTER_ON_CALL {
            get {
                return ResourceManager.GetString("ALERT_FILTER_ON_CALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Schlüsselwörter | tags
        /// </summary>
        internal static string ALERT_FILTER_TAGS {
            get {
                return ResourceManager.GetString("ALERT_FILTER_TAGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Teams |Teams
        /// </summary>
        internal static string ALERT_FILTER_TEAMS {
            get {
                return ResourceManager.GetString("ALERT_FILTER_TEAMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Mitarbeiter |Employees
        /// </summary>
        internal static string ALERT_FILTER_USERS {
            get {
                return ResourceManager.GetString("ALERT_FILTER_USERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Dieser Benutzer verfügt über kein Nachrichtenprofil. | This user does not have a notification profile.
        /// </summary>
        internal static string ALERT_MSG_NO_NOTIFICATION_PROFILE {
            get {
                return ResourceManager.GetString("ALERT_MSG_NO_NOTIFICATION_PROFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Alarmregel |  alert policy
        /// </summary>
        internal static string ALERT_POLICY {
            get {
                return ResourceManager.GetString("ALERT_POLICY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Aktionen | Actions
        /// </summary>
        internal static string ALERT_POLICY_ACTIONS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_ACTIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Aktion hinzufügen | Add action
        /// </summary>
        internal static string ALERT_POLICY_ACTIONS_ADD {
            get {
                return ResourceManager.GetString("ALERT_POLICY_ACTIONS_ADD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Aktion ausführen, wenn ein ausstehender Alarm eingeht? | Execute action when a pending alert is received?
        /// </summary>
        internal static string ALERT_POLICY_ACTIONS_AUTO_RUN {
            get {
                return ResourceManager.GetString("ALERT_POLICY_ACTIONS_AUTO_RUN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Parameter | Parameters
        /// </summary>
        internal static string ALERT_POLICY_ACTIONS_PARAMS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_ACTIONS_PARAMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Konfigurieren | Configure
        /// </summary>
        internal static string ALERT_POLICY_ACTIONS_PARAMS_EDIT {
            get {
                return ResourceManager.GetString("ALERT_POLICY_ACTIONS_PARAMS_EDIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Empfehlung | Recommendation
        /// </summary>
        internal static string ALERT_POLICY_ACTIONS_RECOMMENDED {
            get {
                return ResourceManager.GetString("ALERT_POLICY_ACTIONS_RECOMMENDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ausweich  |   Callouts
        /// </summary>
        internal static string ALERT_POLICY_CALLOUTS {
            get {
                return ResourceManager.GetString("ALERT_POLICY_CALLOUTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vergleich hinzufügen | Add comparison
        /// </summary>
        internal static string ALERT_POLICY_COMP_PARAMETER_EDIT_HEADER {
            get {
                return ResourceManager.GetString("ALERT_POLICY_COMP_PARAMETER_EDIT_HEADER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ist | is
        /// </summary>
        internal static string ALERT_POLICY_COMP_PARAMETER_EDIT_OP {
            get {
                return ResourceManager.GetString("ALERT_POLICY_COMP_PARAMETER_EDIT_OP", resourceCulture);
            }
        }
    }
}
