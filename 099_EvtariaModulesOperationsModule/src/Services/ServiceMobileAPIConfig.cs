/*
 * Reads and writes the identity and authentication settings kept in the Web.config files of the
 * mobile API applications found in IIS, and keeps those files in step across machines. Each read
 * discovers the applications again, turns each Web.config into a settings object and picks one as
 * the selected application, using the Application id or else the first found. The public methods
 * delegate to protected workers that take m_objOperationLock and save the configs they change.
 * Most of them then ask the parent service for a configuration update. LastConfiguration caches
 * the most recent read and is shared by the sync, module-settings and start-up paths, and OnStart
 * fills it and Application before anything else relies on them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Web;
using System.Xml;
using Evtaria.Common;
using Evtaria.Common.Exceptions;
using Evtaria.Common.Helper;
using Evtaria.Common.Logging;
using Evtaria.Common.ModuleSettings;
using Evtaria.Cryptography;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Models.IIS;

namespace Evtaria.Modules.OperationsModule.Services
{
    public class ServiceMobileAPIConfig : ServiceBase
    {
        /// <summary>
        /// Get/Set the last configuration that was read
        /// </summary>
        public UserAuthenticationConfiguration LastConfiguration
        {
            get;
            protected set;
        }

        /// <summary>
        /// Id of the application treated as selected; when empty or not found among the discovered
        /// applications, the first one is used instead.
        /// </summary>
        [ConfigurationParam]
        public string Application { get; set; }

        /// <summary>
        /// Callback for ProcessAllConfigs: it edits one opened Web.config and returns true only
        /// when something changed, which is what makes the caller save that file.
        /// </summary>
        protected delegate bool ProcessConfigDelegate(UserAuthenticationConfigurationBase config,
            System.Configuration.Configuration webConfig);

        /// <summary>
        /// The subservice is registered with the base under the name "MobileAPI".
        /// </summary>
        protected ServiceMobileAPIConfig( OperationsModuleSubService parentService )
            : base( parentService, "MobileAPI" )
        {

        }

        /// <summary>
        /// Keeps a single instance: the first call constructs it, and later calls only rebind it to
        /// the given parent service and return the same object.
        /// </summary>
        public static ServiceMobileAPIConfig Create( OperationsModuleSubService parentService )
        {
            if( ServiceMobileAPIConfig.Instance == null )
            {
                ServiceMobileAPIConfig.Instance = new ServiceMobileAPIConfig( parentService );
            }
            else
            {
                ServiceMobileAPIConfig.Instance.ParentService = parentService;
            }

            return ServiceMobileAPIConfig.Instance;
        }

        public static ServiceMobileAPIConfig Instance { get; private set; }


        public void UpdateUserAuthenticationSettings( UserAuthenticationConfiguration config )
        {
            this.OnUpdateUserAuthenticationSettings( config );
        }

        /// <summary>
        /// Rereads all mappings for the current Application and caches the result, so
        /// LastConfiguration reflects the files on disk after this call; it throws when no mobile
        /// API config is found.
        /// </summary>
        public UserAuthenticationConfiguration GetUserAuthenticationSettings()
        {
            this.LastConfiguration = this.GetUserAuthenticationSettings( this.Application );
            return this.LastConfiguration;
        }

        public void SetPublicDns( PublicDnsInfo publicDnsInfo, bool bUpdateAllMobileAPIs )
        {
            this.OnSetPublicDns( publicDnsInfo, bUpdateAllMobileAPIs );
        }

        public void ClearSessions()
        {
            this.OnClearSessions();
        }

        public void SetLoggingLevel( CTraceLogger.ELoggingLevel loggingLevel )
        {
            this.OnSetLoggingLevel( loggingLevel );
        }

        public override void OnNewModuleSettings( ModuleSettings moduleSettings )
        {
            this.UpdateFromModuleSettings( moduleSettings );
        }

        /// <summary>
        /// LastConfiguration is filled before UpdateFromModuleSettings runs, so that method uses it
        /// instead of reading the files a second time.
        /// </summary>
        protected override void OnStart()
        {
            this.LastConfiguration = this.GetUserAuthenticationSettings( this.Application );

            // When no application was configured, the selected one, which is the first discovered,
            // becomes the tracked application from now on.
            if( String.IsNullOrEmpty( this.Application ) )
            {
                this.Application = this.LastConfiguration.ApplicationMapping.ApplicationId;
            }

            this.UpdateFromModuleSettings( this.ParentService.MainModule.ModuleSettings );
        }

        /// <summary>
        /// Exports every local mobile API Web.config as a Base64 FileContent whose Path carries the
        /// application id, which is the key OnSetModuleConfigurationFiles uses to match files on
        /// the receiving side.
        /// </summary>
        protected override List<FileContent> OnGetModuleConfigurationFiles()
        {
            List<FileContent> listFiles = new List<FileContent>();

            try
            {
                // The cache is reused if present; a failure to read the settings yields an empty
                // list, not an exception.
                if( null == this.LastConfiguration )
                {
                    this.LastConfiguration = this.GetUserAuthenticationSettings();
                }
            }
            catch( Exception exc )
            {
                this.Logger.LogErrorFormat( "Unable to synchronize Web.config. Error: {0}", this.Logger.FormatExceptionLogString( exc ) );
                return listFiles;
            }

            // Create a list of files
            foreach( UserAuthenticationConfigurationBase config in this.LastConfiguration.AvailableApplications )
            {
                try
                {
                    FileInfo fi = new FileInfo( config.ApplicationMapping.WebConfigPath );
                    FileContent webconfigFile = new FileContent()
                    {
                        Name = fi.Name,
                        Path = config.ApplicationMapping.ApplicationId,
                        Timestamp = DateTimeHelper.RemoveMilliseconds( DateTime.UtcNow ),
                        Encoding = (int)Evtaria.Models.FileEncoding.Base64,
                        Type = (int)Evtaria.Models.FileType.None,
                        Options = (int)Evtaria.Common.Definitions.FileContentOptionFlags.None,
                        Content = Convert.ToBase64String( File.ReadAllBytes( fi.FullName ) ),
                    };
                    listFiles.Add( webconfigFile );
                }
                catch( Exception exc )
                {
                    // A file that cannot be read is logged and left out; the remaining
                    // applications are still exported.
                    this.Logger.LogErrorFormat( "Could not add file '{0}' for synchronization. Error: {1}", config.ApplicationMapping.WebConfigPath, this.Logger.FormatExceptionLogString( exc ) );
                }
            }

            return listFiles;
        }

        /// <summary>
        /// Imports Web.config files from the list: each one is decoded, matched by application id
        /// to a local application, and a fixed set of settings is copied from it into the local
        /// file and saved. Afterwards the logging level and timestamp that were found are pushed to
        /// every local config.
        /// </summary>
        protected override void OnSetModuleConfigurationFiles( List<FileContent> listFiles )
        {
            try
            {
                if( null == this.LastConfiguration )
                {
                    this.LastConfiguration = this.GetUserAuthenticationSettings();
                }
            }
            catch( Exception exc )
            {
                this.Logger.LogErrorFormat( "Unable to synchronize Web.config. Error: {0}", this.Logger.FormatExceptionLogString( exc ) );
                return;
            }

            int nNbrSaved = 0;
            int nNewLoggingLevel = -1;
            string strNewTimestamp = null;

            // Only entries named Web.config, in any letter case, are handled; other files in the
            // list are ignored.
            IEnumerable<FileContent> listWebConfigFiles = listFiles.Where( f => f.Name.Equals( "Web.config",
                StringComparison.InvariantCultureIgnoreCase ) );
            foreach( FileContent webConfig in listWebConfigFiles )
            {
                // Without an application id in Path the file cannot be matched to a local
                // application, so it is skipped.
                if( String.IsNullOrEmpty( webConfig.Path ) )
                {
                    this.Logger.LogError( "The Web.config file in the database does not have an Application Id specified in the path. Continue with next file. " );
                    continue;
                }

                XmlDocument xmlWebConfig = new XmlDocument();

                try // Open the web configuration from the database
                {
                    // Content is expected as Base64 of the XML bytes, the same form
                    // OnGetModuleConfigurationFiles produces; a decode or parse error skips only
                    // this file.
                    byte[] arrayWebConfigBytes = Convert.FromBase64String( webConfig.Content );
                    using( MemoryStream msContent = new MemoryStream( arrayWebConfigBytes ) )
                    {
                        msContent.Flush();
                        msContent.Position = 0;
                        xmlWebConfig.Load( msContent );
                    }
                }
                catch( Exception exc )
                {
                    this.Logger.LogErrorFormat( "The Web config from the database cannot be opened as an XML file. Error: {0}", this.Logger.FormatExceptionLogString( exc ) );
                    continue;
                }

                // Get the logging level from the first one found in the database
                if( 0 == nNbrSaved && -1 == nNewLoggingLevel )
                {
                    nNewLoggingLevel = ConfigManager.GetAppSettingInt( xmlWebConfig, "mmea:LoggingLevel", -1 );
                    strNewTimestamp = ConfigManager.GetAppSetting( xmlWebConfig, "mmea:Timestamp", null );
                }

                // The id comparison uses string.Equals, so it is ordinal and case-sensitive; ids
                // that exist only on the other machine are logged and skipped.
                UserAuthenticationConfigurationBase config = this.LastConfiguration.AvailableApplications.FirstOrDefault(
                    a => a.ApplicationMapping.ApplicationId.Equals( webConfig.Path ) );
                if( null == config )
                {
                    // We do not have this application here on the mobile API. Skip this one
                    this.Logger.LogInfoFormat( "There is no application with the id '{0}' located on this machine.", webConfig.Path );
                    continue;
                }

                System.Configuration.Configuration curWebConfig = null;
                try
                {
                    // A local config that cannot be opened only skips this file; the other files
                    // are still processed.
                    curWebConfig = ConfigManager.OpenWebConfig( config.ApplicationMapping.WebConfigPath,
                        config.ApplicationMapping.ApplicationPath, config.ApplicationMapping.SiteName );
                }
                catch( Exception exc )
                {
                    this.Logger.LogErrorFormat( "The Web config '{0}' for application '{1}' and site '{2}' cannot be opened for the synchronization of settings. Synchronization aborted. Error: {3}",
                        config.ApplicationMapping.WebConfigPath, config.ApplicationMapping.ApplicationPath,
                        config.ApplicationMapping.SiteName, this.Logger.FormatExceptionLogString(exc) );
                    continue;
                }

                // Each key is carried from the incoming XML into the opened local config; the
                // order of these calls does not matter because each touches a different key.
                ConfigManager.GetAndUpdateAppSetting( curWebConfig, xmlWebConfig, "mapi:AuthMode" );
                ConfigManager.GetAndUpdateAppSetting( curWebConfig, xmlWebConfig, "idserv:PublicOrigin" );
                ConfigManager.GetAndUpdateAppSetting( curWebConfig, xmlWebConfig, "idserv:PublicOriginEntered" );
                ConfigManager.GetAndUpdateAppSetting( curWebConfig, xmlWebConfig, "idserv:AuthorityEndpoint" );
                ConfigManager.GetAndUpdateAppSetting( curWebConfig, xmlWebConfig, "idserv:AccessTokenLifetime" );
                ConfigManager.GetAndUpdateAppSetting( curWebConfig, xmlWebConfig, "idserv:RefreshTokenLifetime" );
                ConfigManager.GetAndUpdateAppSetting( curWebConfig, xmlWebConfig, "idserv:RefreshTokenExpirationSliding" );
                ConfigManager.GetAndUpdateAppSetting( curWebConfig, xmlWebConfig, "idadfs:AuthorityEndpoint" );
                ConfigManager.GetAndUpdateAppSetting( curWebConfig, xmlWebConfig, "idadfs:MetadataEndpoint" );
                ConfigManager.GetAndUpdateAppSetting( curWebConfig, xmlWebConfig, "idserv:AdfsEnabled" );
                // Unlike the app settings above, the connection string helper takes the key before
                // the XML document.
                ConfigManager.GetAndUpdateConnectionString( curWebConfig, "mmea:DbConnectionString", xmlWebConfig );
                ConfigManager.GetAndUpdateAppSetting( curWebConfig, xmlWebConfig, "mmea:PublicPortalUrl" );
                // When the logging level is reported as carried over, the value is read back from
                // the local config. If the first file has no level, -1 resets any seed from the
                // XML. Example: first file carries 3, so the level is 3. A second file without the
                // key leaves 3 because nNbrSaved is already 1.
                if( ConfigManager.GetAndUpdateAppSetting( curWebConfig, xmlWebConfig, "mmea:LoggingLevel" ) )
                {
                    nNewLoggingLevel = ConfigManager.GetAppSettingInt( curWebConfig, "mmea:LoggingLevel", -1 );
                }
                else if( 0 == nNbrSaved ) // If the first one does not have the logging level value
                {
                    nNewLoggingLevel = -1;
                }
                // The timestamp follows the same rule as the logging level: read back when carried
                // over, and cleared only if the first file lacks it.
                if( ConfigManager.GetAndUpdateAppSetting( curWebConfig, xmlWebConfig, "mmea:Timestamp" ) )
                {
                    strNewTimestamp = ConfigManager.GetAppSetting( curWebConfig, "mmea:Timestamp", null );
                }
                else if( 0 == nNbrSaved ) // If the first one does not have the timestamp value
                {
                    strNewTimestamp = null;
                }

                // nNbrSaved counts only successful saves, and it is what limits the seeding and
                // reset rules above to the first file saved.
                try
                {
                    curWebConfig.Save();
                    nNbrSaved++;
                }
                catch( Exception exc )
                {
                    this.Logger.LogErrorFormat( "The Web config '{0}' could not be saved. Error: {1}", config.ApplicationMapping.WebConfigPath, this.Logger.FormatExceptionLogString( exc ) );
                }
            }

            // Save the logging level to app configs that were not synchronized
            if( nNewLoggingLevel >= 0 || !String.IsNullOrEmpty( strNewTimestamp ) )
            {
                this.ProcessAllConfigs( false, ( UserAuthenticationConfigurationBase config, System.Configuration.Configuration webConfig ) =>
                {
                    bool bSave = false;
                    if( nNewLoggingLevel >= 0 )
                    {
                        // bSave is true if either write reports a change, so a config whose values
                        // already match is not saved again.
                        bSave |= ConfigManager.SetAppSetting( webConfig, "mmea:LoggingLevel", nNewLoggingLevel.ToString() );
                    }

                    if( !String.IsNullOrEmpty( strNewTimestamp ) )
                    {
                        bSave |= ConfigManager.SetAppSetting( webConfig, "mmea:Timestamp", strNewTimestamp );
                    }

                    return bSave;
                } );
            }
        }


        /// <summary>
        /// Rereads all applications, which also refreshes LastConfiguration, then opens each
        /// Web.config and saves it only when the callback reports a change. Errors are logged and
        /// the loop continues. The update event fires before the last error is rethrown wrapped, so
        /// partial successes are still announced. The inner read takes the same lock again, which
        /// C# monitors allow on the same thread.
        /// </summary>
        protected void ProcessAllConfigs( bool bCreateConfigUpdates, ProcessConfigDelegate del )
        {
            lock( this.m_objOperationLock )
            {
                Exception lastException = null;
                UserAuthenticationConfiguration config = this.GetUserAuthenticationSettings();
                List<UserAuthenticationConfigurationBase> listApps = config.AvailableApplications;
                bool bModified = false;
                foreach( UserAuthenticationConfigurationBase webConfig in listApps )
                {
                    try
                    {
                        System.Configuration.Configuration curWebConfig = ConfigManager.OpenWebConfig( webConfig.ApplicationMapping.WebConfigPath,
                            webConfig.ApplicationMapping.ApplicationPath, webConfig.ApplicationMapping.SiteName );
                        if( del( webConfig, curWebConfig ) )
                        {
                            curWebConfig.Save();
                            bModified = true;
                        }
                    }
                    catch( Exception exc )
                    {
                        this.Logger.LogErrorFormat( "The Web config '{0}' cannot be saved. Please refer to the inner exception for more information. {1}",
                            webConfig.ApplicationMapping.WebConfigPath, this.Logger.FormatExceptionLogString(exc) );
                        lastException = exc;
                    }
                }

                if( bCreateConfigUpdates && bModified )
                {
                    this.ParentService.PerformConfigurationUpdate();
                }

                if( null != lastException )
                {
                    throw new OperationsModuleServiceException( "Error processing Web config.", lastException );
                }
            }
        }


        /// <summary>
        /// Clears the identity server tokens, then writes the current UTC time (yyyy-MM-dd
        /// HH:mm:ss) as mmea:Timestamp into every mobile API config and fires a configuration
        /// update if any file changed.
        /// </summary>
        protected void OnClearSessions()
        {
            IdentityServerDataManager.ClearTokens();
            this.ProcessAllConfigs( true, ( UserAuthenticationConfigurationBase config,
                System.Configuration.Configuration webConfig ) =>
            {
                return ConfigManager.SetAppSetting( webConfig, "mmea:Timestamp", DateTime.UtcNow.ToString( "yyyy-MM-dd HH:mm:ss" ) );
            } );
        }


        /// <summary>
        /// The level is stored as the enum's integer value in every mobile API config, with a
        /// configuration update fired if any changed.
        /// </summary>
        protected void OnSetLoggingLevel( CTraceLogger.ELoggingLevel loggingLevel )
        {
            this.ProcessAllConfigs( true, ( UserAuthenticationConfigurationBase config,
                System.Configuration.Configuration webConfig ) =>
            {
                return ConfigManager.SetAppSetting( webConfig, "mmea:LoggingLevel", ((int)loggingLevel).ToString() );
            } );
        }


        /// <summary>
        /// Applies the module settings to each application's mapping and requests a configuration
        /// update only if at least one mapping changed. A blank connection string means nothing is
        /// applied at all.
        /// </summary>
        protected void UpdateFromModuleSettings( ModuleSettings moduleSettings )
        {
            lock( this.m_objOperationLock )
            {
                bool bModified = false;

                if( String.IsNullOrWhiteSpace( moduleSettings.DBConnectionString ) )
                {
                    this.Logger.LogDebug( "No connection string to update." );
                    return;
                }

                // The cached configuration is preferred, and on a cache miss the read also fills
                // LastConfiguration.
                UserAuthenticationConfiguration config = this.LastConfiguration;
                if( null == config )
                {
                    config = this.LastConfiguration = this.GetUserAuthenticationSettings( this.Application );
                }

                if( null == config )
                {
                    this.Logger.LogDebug( "No configuration available to update." );
                    return;
                }

                foreach( UserAuthenticationConfigurationBase curConfig in config.AvailableApplications )
                {
                    // The update call comes before "|| bModified", so it still runs for every
                    // mapping after an earlier one reported a change; with the operands swapped,
                    // short-circuiting would skip the rest.
                    bModified = ConfigManager.UpdateFromModuleSettings( curConfig.ApplicationMapping, moduleSettings, this.Logger ) || bModified;
                }

                if( bModified )
                {
                    this.ParentService.PerformConfigurationUpdate();
                }
            }
        }


        /// <summary>
        /// Writes the settings of one application, the one named by config.ApplicationMapping, into
        /// its Web.config. On success that application becomes the tracked Application and a
        /// configuration update is fired.
        /// </summary>
        protected void OnUpdateUserAuthenticationSettings( UserAuthenticationConfiguration config )
        {
            lock( this.m_objOperationLock )
            {
                System.Configuration.Configuration curWebConfig = ConfigManager.OpenWebConfig( config.ApplicationMapping.WebConfigPath,
                    config.ApplicationMapping.ApplicationPath, config.ApplicationMapping.SiteName);
                // An empty provider URL leaves the existing authority endpoint untouched.
                if( !String.IsNullOrEmpty( config.IdentityProviderConfigurationUrl ) )
                {
                    ConfigManager.SetAppSetting( curWebConfig, "idserv:AuthorityEndpoint", config.IdentityProviderConfigurationUrl );
                }

                // AdfsEnabled mirrors the ActiveDirectory flag, while AuthMode picks a single
                // mode: EnterpriseAlert wins, then ActiveDirectory, else None. Example: both flags
                // set gives AdfsEnabled true and AuthMode IdentityServer.
                // GetUserAuthenticationSettings(Configuration) reads them back into the same
                // flags.
                if( config.MobileAppAuthenticationType.HasFlag( AuthenticationTypes.ActiveDirectory ) )
                {
                    ConfigManager.SetAppSetting( curWebConfig, "idserv:AdfsEnabled", "true" );
                }
                else
                {
                    ConfigManager.SetAppSetting( curWebConfig, "idserv:AdfsEnabled", "false" );
                }

                if( config.MobileAppAuthenticationType.HasFlag( AuthenticationTypes.EnterpriseAlert ) )
                {
                    ConfigManager.SetAppSetting( curWebConfig, "mapi:AuthMode", "IdentityServer" );
                }
                else if( config.MobileAppAuthenticationType.HasFlag( AuthenticationTypes.ActiveDirectory ) )
                {
                    ConfigManager.SetAppSetting( curWebConfig, "mapi:AuthMode", "Adfs" );
                }
                else
                {
                    ConfigManager.SetAppSetting( curWebConfig, "mapi:AuthMode", "None" );
                }

                ConfigManager.SetAppSetting( curWebConfig, "idserv:AccessTokenLifetime", config.IdentityAccessTokenLifetime.ToString() );
                ConfigManager.SetAppSetting( curWebConfig, "idserv:RefreshTokenLifetime", config.IdentityRefreshTokenLifetime.ToString() );
                ConfigManager.SetAppSetting( curWebConfig, "idserv:RefreshTokenExpirationSliding", config.IdentityRefreshTokenExpirationSliding ? "true" : "false" );

                // Set the public origin to the server name (portion of the URL before the first "/")
                if( config.MobileAppAuthenticationType.HasFlag( AuthenticationTypes.EnterpriseAlert ) )
                {
                    string strPublicDNS = config.PublicDNS;
                    if( !String.IsNullOrEmpty( strPublicDNS ) )
                    {
                        try
                        {
                            Uri uriPublicOrigin = new Uri( config.PublicDNS );
                            strPublicDNS = uriPublicOrigin.GetLeftPart( UriPartial.Authority );
                        }
                        catch { }
                    }

                    ConfigManager.SetAppSetting( curWebConfig, "idserv:PublicOrigin", strPublicDNS );
                    ConfigManager.SetAppSetting( curWebConfig, "idserv:PublicOriginEntered", config.PublicDNS );
                }

                // The ADFS metadata URL keeps the path and query of the current metadata setting
                // but moves them onto the new ADFS authority. If there is no usable current value,
                // the default federation metadata path under that authority is used.
                if( config.MobileAppAuthenticationType.HasFlag( AuthenticationTypes.ActiveDirectory ) )
                {
                    ConfigManager.SetAppSetting( curWebConfig, "idadfs:AuthorityEndpoint", config.ADFSAuthorityEndpoint );
                    // Any failure here, such as an authority that is not an absolute URI, leaves
                    // the metadata setting as it was, although the authority endpoint has already
                    // been set above.
                    if ( !String.IsNullOrEmpty( config.ADFSAuthorityEndpoint ) )
                    {
                        try
                        {
                            Uri uriPublicOrigin = new Uri( config.ADFSAuthorityEndpoint );
                            string strAdfsDNS = uriPublicOrigin.GetLeftPart( UriPartial.Authority );
                            strAdfsDNS = strAdfsDNS.Trim( '/' );
                            string strAdfsMetadata = ConfigManager.GetAppSetting( curWebConfig, "idadfs:MetadataEndpoint", string.Empty );
                            if ( !String.IsNullOrEmpty( strAdfsMetadata ) )
                            {
                                try
                                {
                                    Uri uriMetadata = new Uri( strAdfsMetadata );
                                    strAdfsMetadata = string.Format( "{0}{1}", strAdfsDNS, uriMetadata.PathAndQuery );
                                }
                                catch
                                {
                                    strAdfsMetadata = null;
                                }
                            }
                            if ( string.IsNullOrEmpty( strAdfsMetadata ) )
                            {
                                strAdfsMetadata = string.Format( "{0}/federationmetadata/2007-06/federationmetadata.xml", strAdfsDNS );
                            }
                            ConfigManager.SetAppSetting( curWebConfig, "idadfs:MetadataEndpoint", strAdfsMetadata );
                        }
                        catch { }
                    }
                }

                // The connection string is only overwritten when one is supplied.
                if( !String.IsNullOrEmpty( config.ConnectionString ) )
                {
                    ConfigManager.SetConnectionString( curWebConfig, "mmea:DbConnectionString", config.ConnectionString );
                }

                // Set the public portal URL
                string strPublicPortalURL = KeyValueCollectionManager.GetValueString( "MMEA", "EAPortalUrl", null );
                ConfigManager.SetAppSetting( curWebConfig, "mmea:PublicPortalUrl", strPublicPortalURL );

                // A failed save is rethrown wrapped, before Application changes or any update
                // event is fired.
                try
                {
                    curWebConfig.Save();
                }
                catch( Exception exc )
                {
                    throw new OperationsModuleServiceException( String.Format( "The Web config '{0}' cannot be saved. Please refer to the inner exception for more information. ", config.ApplicationMapping.WebConfigPath ), exc );
                }

                // We now need to track the currently logged on site
                this.Application = config.ApplicationMapping.ApplicationId;

                // Fire config update event
                this.ParentService.PerformConfigurationUpdate();
            }
        }

        /// <summary>
        /// Builds the full settings view: every discovered application, with the one matching
        /// strApplicationId as selected. Example: ids [A, B] with "B" gives index 1, while an empty
        /// or unknown id gives index 0. It throws if IIS has no matching application.
        /// </summary>
        protected UserAuthenticationConfiguration GetUserAuthenticationSettings( string strApplicationId )
        {
            lock( this.m_objOperationLock )
            {
                List<UserAuthenticationConfigurationBase> configs = this.GetIISMappings();
                if( 0 == configs.Count() )
                {
                    throw new OperationsModuleServiceException( StringTable.ERROR_NO_MOBILEAPI_CONFIGS );
                }

                // The id match is ordinal and case-sensitive, and an empty id never matches.
                UserAuthenticationConfigurationBase active = configs.FirstOrDefault( c =>
                    !String.IsNullOrEmpty( strApplicationId ) && c.ApplicationMapping.ApplicationId.Equals( strApplicationId ) );
                if( null == active )
                {   // If we could not resolve the referenced application, show the first on instead
                    active = configs[ 0 ];
                }

                UserAuthenticationConfiguration config = new UserAuthenticationConfiguration( active )
                {
                    AvailableApplications = configs,
                    SelectedApplicationIndex = configs.IndexOf( active ),
                    ServerName = System.Environment.MachineName,
                    ServerFQDN = this.GetFQDN()
                };

                return config;
            }
        }

        /// <summary>
        /// Appends the machine's DNS domain to the host name unless it already ends with it.
        /// Example: host "srv01" with domain "corp.local" gives "srv01.corp.local". An empty domain
        /// leaves the name unchanged, because every string ends with "".
        /// </summary>
        protected string GetFQDN()
        {
            string strDomainName = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
            string fqdn = Dns.GetHostName();
            if( false == fqdn.EndsWith( strDomainName ) )
            {
                fqdn += "." + strDomainName;
            }
            return fqdn;
        }

        /// <summary>
        /// Turns one Web.config into a settings object, applying defaults for missing keys; the
        /// ADFS realm defaults to a fixed URN.
        /// </summary>
        protected UserAuthenticationConfigurationBase GetUserAuthenticationSettings( System.Configuration.Configuration configuration )
        {
            string strAuthMode = ConfigManager.GetAppSetting( configuration, "mapi:AuthMode", String.Empty );
            // The URL as entered wins over the derived PublicOrigin; the latter is used only when
            // nothing was entered.
            string strIdServ_PublicOrigin = ConfigManager.GetAppSetting( configuration, "idserv:PublicOriginEntered", String.Empty );
            if( String.IsNullOrEmpty( strIdServ_PublicOrigin ) )
            {
                strIdServ_PublicOrigin = ConfigManager.GetAppSetting( configuration, "idserv:PublicOrigin", String.Empty );
            }
            string strIdAdfs_AuthorityEndpoint = ConfigManager.GetAppSetting( configuration, "idadfs:AuthorityEndpoint", String.Empty );
            string strIdServ_AuthorityEndpoint = ConfigManager.GetAppSetting( configuration, "idserv:AuthorityEndpoint", String.Empty );
            // AdfsEnabled is compared case-insensitively to "true", while the AuthMode check below
            // is ordinal and case-sensitive.
            string strIdServ_AdfsEnabled = ConfigManager.GetAppSetting( configuration, "idserv:AdfsEnabled", String.Empty );
            string strIdServ_AdfsWtRealm = ConfigManager.GetAppSetting( configuration, "idserv:AdfsWtRealm", "urn:evtaria.enterprisealert.mobileapi" );
            bool bAdfsEnabled = strIdServ_AdfsEnabled.Equals( "true", StringComparison.InvariantCultureIgnoreCase );
            int nIdServ_AccessTokenLifetime = ConfigManager.GetAppSettingInt( configuration, "idserv:AccessTokenLifetime", 3600 );
            // Read the value before to check which one the default comes from (sliding or not)
            bool bIdServ_SlidingTokenExpiration = ConfigManager.GetAppSetting( configuration, "idserv:RefreshTokenExpirationSliding", "true" ) != "false";
            int nIdServ_RefreshTokenLifetime = ConfigManager.GetAppSettingInt( configuration, "idserv:RefreshTokenLifetime",
                bIdServ_SlidingTokenExpiration ? 1296000 : 2592000 );

            UserAuthenticationConfigurationBase config = new UserAuthenticationConfigurationBase()
            {
                MobileAppAuthenticationType = AuthenticationTypes.NoAuthentication,
                PublicDNS = strIdServ_PublicOrigin,
                IdentityAccessTokenLifetime = nIdServ_AccessTokenLifetime,
                IdentityRefreshTokenLifetime = nIdServ_RefreshTokenLifetime,
                IdentityRefreshTokenExpirationSliding = bIdServ_SlidingTokenExpiration,
                MobileAppClientIdentifier = strIdServ_AdfsWtRealm,
                ADFSAuthorityEndpoint = strIdAdfs_AuthorityEndpoint,
                IdentityProviderConfigurationUrl = strIdServ_AuthorityEndpoint,
            };

            // The flags combine: AdfsEnabled adds ActiveDirectory and AuthMode "IdentityServer"
            // adds EnterpriseAlert. If neither is set, EnterpriseAlert is assumed, so AuthMode
            // "None" with ADFS off is read back as EnterpriseAlert.
            config.MobileAppAuthenticationType = AuthenticationTypes.NoAuthentication;
            if( bAdfsEnabled )
            {
                config.MobileAppAuthenticationType |= AuthenticationTypes.ActiveDirectory;
            }
            if( strAuthMode.Equals( "IdentityServer" ) )
            {
                config.MobileAppAuthenticationType |= AuthenticationTypes.EnterpriseAlert;
            }

            if( AuthenticationTypes.NoAuthentication == config.MobileAppAuthenticationType )
            {
                // Set default
                config.MobileAppAuthenticationType = AuthenticationTypes.EnterpriseAlert;
            }

            return config;
        }


        /// <summary>
        /// Asks IISManager for applications whose Web.config has idserv:PublicOrigin,
        /// idserv:AdfsEnabled and idserv:AadEnabled all present, then builds a settings object for
        /// each and attaches its mapping. The order of the list decides which application is the
        /// default selection.
        /// </summary>
        protected List<UserAuthenticationConfigurationBase> GetIISMappings()
        {
            List<IISApplicationMapping> listWebConfigs = IISManager.GetIISMappings( ( System.Configuration.Configuration webConfig ) =>
            {
                if( null == ConfigManager.GetAppSetting( webConfig, "idserv:PublicOrigin", null ) ||
                    null == ConfigManager.GetAppSetting( webConfig, "idserv:AdfsEnabled", null ) ||
                    null == ConfigManager.GetAppSetting( webConfig, "idserv:AadEnabled", null ) )
                {
                    return false;
                }
                return true;
            }, this.Logger );

            List<UserAuthenticationConfigurationBase> listConfigs = new List<UserAuthenticationConfigurationBase>();
            foreach( IISApplicationMapping config in listWebConfigs )
            {
                UserAuthenticationConfigurationBase authConfig = this.GetUserAuthenticationSettings( config.WebConfig );
                authConfig.ApplicationMapping = config;
                listConfigs.Add( authConfig );
            }

            return listConfigs;
        }


        /// <summary>
        /// Rewrites the public DNS settings for every application, or only for the selected one
        /// when bUpdateAllMobileAPIs is false. A save error is logged, the remaining applications
        /// are still handled, and the last error is rethrown unwrapped. No configuration update is
        /// fired here.
        /// </summary>
        protected void OnSetPublicDns( PublicDnsInfo publicDnsInfo, bool bUpdateAllMobileAPIs )
        {
            lock( this.m_objOperationLock )
            {
                Exception lastException = null;
                UserAuthenticationConfiguration config = this.GetUserAuthenticationSettings();
                List<UserAuthenticationConfigurationBase> listApps = bUpdateAllMobileAPIs
                    ? config.AvailableApplications
                    : new List<UserAuthenticationConfigurationBase>() { config };

                foreach( UserAuthenticationConfigurationBase webConfig in listApps )
                {
                    // Opening is outside the try, so a config that cannot be opened stops the loop
                    // and the remaining applications are not updated.
                    System.Configuration.Configuration curWebConfig = ConfigManager.OpenWebConfig( webConfig.ApplicationMapping.WebConfigPath,
                        webConfig.ApplicationMapping.ApplicationPath, webConfig.ApplicationMapping.SiteName );

                    if( !String.IsNullOrEmpty( publicDnsInfo.PublicDns ) )
                    {
                        string url = ConfigManager.GetAppSetting( curWebConfig, "idserv:PublicOriginEntered", null );
                        if( !String.IsNullOrEmpty( url ) )
                        {
                            try
                            {
                                Uri uriIdServPublicOriginEntered = new Uri( url );
                                url = string.Format( "https://{0}{1}", publicDnsInfo.PublicDns, uriIdServPublicOriginEntered.PathAndQuery );
                            }
                            catch
                            {
                                url = null;
                            }
                        }

                        if( String.IsNullOrEmpty( url ) )
                        {
                            url = string.Format( "https://{0}/EAMobileAPI", publicDnsInfo.PublicDns );
                        }
                        url = url.TrimEnd( '/' );

                        ConfigManager.SetAppSetting( curWebConfig, "idserv:PublicOrigin",
                            string.Format( "https://{0}", publicDnsInfo.PublicDns ) );
                        ConfigManager.SetAppSetting( curWebConfig, "idserv:PublicOriginEntered", url );
                        ConfigManager.SetAppSetting( curWebConfig, "idserv:AuthorityEndpoint", url + "/identity" );
                    }

                    // The portal URL is updated only when one is supplied, independently of the
                    // DNS change.
                    if( !String.IsNullOrEmpty( publicDnsInfo.PublicPortalUrl ) )
                    {
                        ConfigManager.SetAppSetting( curWebConfig, "mmea:PublicPortalUrl", publicDnsInfo.PublicPortalUrl );
                    }

                    try
                    {
                        curWebConfig.Save();
                    }
                    catch( Exception exc )
                    {
                        this.Logger.LogErrorFormat( "The Web config '{0}' cannot be saved. Please refer to the inner exception for more information. {1}",
                            webConfig.ApplicationMapping.WebConfigPath, this.Logger.FormatExceptionLogString(exc) );
                        lastException = exc;
                    }
                }

                if( null != lastException )
                {
                    throw lastException;
                }
            }
        }
    }
}
