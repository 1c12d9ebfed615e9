using System;
using Evtaria.AccessControl;

namespace Evtaria.Xml.Commands.ModuleSettings
{
  /// <summary>
  /// Parameter names used as keys in module settings messages; the string values are the wire keys,
  /// so renaming a constant is safe but changing its value breaks peers that read the old key.
  /// </summary>
  public class ParamNames
  {
    public const string DB_CONNECTION_STRING = "DBConnectionString"; //String - Datenbank Verbindungsstring
    public const string DB_OPENTYPE = "DBOpenType"; //String - Datenbank Verbindungstyp
    public const string DB_DATETIME_FORMAT = "DBDateTimeFormat"; //String - Datenbank DateTime Format
    public const string ATTACHMENT_DIRECTORY = "AttachmentDir"; //String - Pfad zum Attachment Verzeichnis
    public const string LANGUAGE = "Language"; //Enum (NString) - Systemsprache (LanguageType)
    public const string LANGUAGE_ALERTS = "AlertLanguage"; //String - Sprache für Alarme
    public const string PRODUCT = "Product"; //Enum (Integer) - Produkt
    public const string LOGGING_DIRECTORY = "LoggingDir"; //String - Pfad zum Log-Verzeichnis
    public const string LOG_FORMAT = "LogFormat"; //String - Log String fuer aussehen der Logs
    public const string MODULE_RESTRICTIONS = "ModuleRestrictions"; //String - Modul-Restriktionen (verfuegbare Features pro Modul)
    public const string COMMON_RESTRICTIONS = "CommonRestrictions"; //String - Globale Restriktionen
    public const string MODULE_OPTIONS = "ModuleOptions"; //Enum (Integer) - Modul-Optionen
    public const string MODULE_LICENSED = "Licensed"; //Bool - Modul lizensiert
    public const string LICENSED_CLIENTS = "Clients"; //Integer - Konfigurierte Anzahl Clients der Lizenz
    public const string LICENSED_RECIPIENTS = "Recipients"; //Integer - Konfigurierte Anzahl Empfaenger der Lizenz
    public const string LICENSED_THROUGHPUT = "Throughput"; //Integer - Konfigurierte Anzahl der Messages pro Zeiteinheit der Lizenz
    public const string LICENSED_SUBSCRIPTIONUSERS = "SubscriptionUsers"; //Integer - Konfigurierte Anzahl Subscription Users der Lizenz
    public const string MODULE_SUSPENDED = "ModuleSuspended"; //Bool - Modul suspended
    public const string MODULE_SUSPENDMODE = "ModuleSuspendMode"; //Enum (Integer) - Suspend Mode
    /// <summary>
    /// Value is a guess made by the module itself, so readers should not treat it as authoritative.
    /// </summary>
    public const string KERNEL_DIRECTORY = "KernelDirectory"; //String - Geschätztes Kernel-Verzeichnis (wurde von sich selbst erraten)
    public const string VOICEXML_DIRECTORY = "VoiceXmlDirectory"; //String - NAg-Verzeichnis
    public const string KERNEL_INSTANCES = "KernelInstances"; //String - Aktive Kernel-Instanzen
    /// <summary>
    /// Option values are KernelOptions flags stored with 1024000 added; subtract it before testing
    /// bits.
    /// </summary>
    public const string KERNEL_INSTANCE_OPTIONS = "KernelInstanceOptions"; //Enum (Integer)+1024000 - Kernel Optionen
    public const string KERNEL_INSTANCE_OPTIONS_LOCAL = "LocalInstanceOptions"; //Enum (Integer)+1024000 - Lokale Kernel Optionen
    public const string MULTI_TENANCY_ENABLED = "MultiTenancyEnabled"; //Bool - Tenancy aktiv
    /// <summary>
    /// Lists the TenantEntityTypes left unrestricted while MultiTenancyEnabled is true.
    /// </summary>
    public const string ALLOWED_TENANTLESS_ENTITY_TYPES = "AllowedTenantlessEntityTypes"; //String - Nicht eingeschraenkte Entitaeten, wenn Tenancy aktiv ist
    public const string INFO_MESSAGES_LOGGING_LEVEL = "InfoMessagesLoggingLevel"; //Enum (Integer) - Mitprotokollierte Kategorien bei Informationsmeldungen
    /// <summary>
    /// Used only for the user message signature, so changing it affects no other behavior.
    /// </summary>
    public const string PRODUCT_NAME = "ProductName"; //String - Product name, wird nur benutzt um es danach in der User-Message-Signatur auszugeben
    public const string PRODUCT_VERSION = "ProductVersion"; //String - Product version, wird nur benutzt um es danach in der User-Message-Signatur auszugeben
    public const string WINDOWS_VERSION = "WindowsVersion"; //String - Windows Version
    public const string MODULE_FILE_VERSION = "ModuleFileVersion"; //String - Modul File version
    public const string MODULE_ASSEMBLY_VERSION = "ModuleAssemblyVersion"; //String - Modul Assembly version
    /// <summary>
    /// Example value: two_Engine_Kernel.
    /// </summary>
    public const string MODULE_NAME = "ModuleName"; //String - Modul; z.B. two_Engine_Kernel
    public const string SUBMODULE_NAME = "SubModuleName"; //String - Optionaler Submodul-Name
  }
}
