/*
 * Installs, removes, exports, reloads and lists template packs that live in two remote components:
 * a Http client reached through a message queue connection, and a Http server reached by signed
 * HTTP posts. Install, uninstall, export, reload and listing each start by fetching the current
 * configuration message of both components. Where they change something, they edit the list under
 * the Services parameter by template pack name, write the list back into that same message and
 * send it as a configuration update. A pack travels as a zip whose extracted directory holds a
 * manifest plus WebRequester and WebHandler folders. ExtractTemplatePack produces that directory,
 * InstallTemplatePack consumes and deletes it, and CreateZipFromTemplatePack rebuilds it from
 * installed files. One logger and one crypt helper instance are shared by all calls.
 */
namespace Evtaria.Web.Services.WebTemplates
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using ICSharpCode.SharpZipLib.Zip;
    using System.Xml;

	using Evtaria.Common.Logging;
	using Evtaria.Common.IO;
    using Evtaria.Common.Security;
    using Evtaria.Configuration.Items;
    using Evtaria.Xml;
    using Evtaria.Web.MessageQueuing.MSMQ;
    using System.Net;

	/// <summary>
	/// Installer to install templates of the Template SDK
	/// </summary>
	public class TemplatePackInstaller
	{
        /// <summary>
        /// The Logger should be set for this object. If no logger is assigned
        /// a default logger will be used for this component.
        /// </summary>
		private CTraceLogger m_Logger;

        // Help Functions

        public string TemplateDirectory
        {
            // Used as the scratch root for extracted packs, export staging folders and the default
            // log file, so every caller can append a name directly without adding a separator.
            get
            {
                string strTemplateDirectory = Path.GetTempPath();

                // The separator is added only when missing, so a temp path that already ends in a
                // separator does not get a doubled one.
                if (!strTemplateDirectory.EndsWith("" + Path.DirectorySeparatorChar))
                    strTemplateDirectory += Path.DirectorySeparatorChar;

                return strTemplateDirectory;
            }
        }

        private CryptHelper m_CryptHelper = new CryptHelper();

        #region Public Interface
        /// <summary>
        /// Get or set the Logger for the template manager component.
        /// </summary>
		public CTraceLogger Logger
		{
			get 
			{ 
				// The default logger is created lazily on first access, writing to
				// TemplateInstaller.log in the temp directory at DEBUG level. A logger assigned
				// through the setter before that first access replaces it, and no default file is
				// created.
				if (m_Logger == null)
				{
					m_Logger = new CTraceLogger(TemplateDirectory + @"TemplateInstaller.log", false);
                    m_Logger.LoggingLevel = CTraceLogger.ELoggingLevel.DEBUG;
				}

				return m_Logger; 
			}
			set { m_Logger = value; }
		}

        /// <summary>
        /// Base address for all configuration posts to the Http server;
        /// SendAndReceiveMessageToServer appends the Config handler query to it, so the value must
        /// not already carry a query string.
        /// </summary>
        private string m_strTemplateBasedHttpServerUri = "http://localhost/EAWebService/EventConnectorServer.ashx";

        public string TemplateBasedHttpServerUri
        {
            get { return m_strTemplateBasedHttpServerUri; }
            set { m_strTemplateBasedHttpServerUri = value; }
        }

        /// <summary>
        /// Extracts a template pack from a zip file. 
        /// </summary>
        /// <param name="strPathToZipFile">The path to the zip file in the form (path\file.zip)</param>
        /// <returns>The template pack</returns>
		public TemplatePack ExtractTemplatePack(string strPathToZipFile)
		{
			// A new GUID gives each extraction its own folder under the temp directory, so two
			// packs extracted at the same time or with the same zip name do not overwrite each
			// other.
			string strTempDirName = Guid.NewGuid().ToString();
			string strPathToTemplateDirectory = TemplateDirectory + strTempDirName;

			Logger.LogDebug(this, "ExtractTemplatePack", "", 
				"Extracting template pack {0} to {1}", strPathToZipFile, strPathToTemplateDirectory); 

			try
			{
				Directory.CreateDirectory(strPathToTemplateDirectory);
				FastZip zipDecompressor = new FastZip();
				// Files in the zip overwrite anything already present. Null is passed for the
				// confirm delegate and for both filters, and true is passed as the final argument.
				zipDecompressor.ExtractZip(strPathToZipFile, strPathToTemplateDirectory, FastZip.Overwrite.Always, 
					null, null, null, true);
			}
			catch(Exception ex)
			{
				Logger.LogError(this, "ExtractTemplatePack", "", 
					"Error extracting zip {0}: {1}", strPathToZipFile, Logger.FormatExceptionLogString(ex));
				// Extraction errors are logged with the zip path and then rethrown to the caller
				// unchanged in type.
				throw ex;
			}

			// The trailing separator is added only after extraction, so the returned pack
			// directory can be joined directly with "WebRequester" and "WebHandler" by
			// InstallTemplatePack.
			strPathToTemplateDirectory += Path.DirectorySeparatorChar;

			// A zip without the manifest file at its root is not treated as a template pack. The
			// extracted folder is removed, ignoring any deletion error, before the installer
			// exception is raised.
			if (!File.Exists(TemplatePack.GetManifestFile(strPathToTemplateDirectory)))
			{
                try
                {
                    Directory.Delete(strPathToTemplateDirectory, true);
                }
                catch 
                { }

                Logger.LogError(this, "ExtractTemplatePack", "",
					"No manifest file in template pack found");
					
                throw new TemplatePackInstallerException(StringTable.ERROR_TEMPLATEPACK_INSTALLER_NO_MANIFEST);
            }

			try
			{
                Logger.LogDebug(this, "ExtractTemplatePack", "",
					"Template pack extracted. Loading manifest.");

				// The manifest is loaded from the extracted folder and its name is validated
				// before the pack is returned. On success the extracted directory belongs to the
				// caller and is deleted later by InstallTemplatePack.
				TemplatePack templatePack = TemplatePack.Load(strPathToTemplateDirectory);
                CheckTemplatePack(templatePack);

				Logger.LogDebug(this, "ExtractTemplatePack", "",
					"Template pack loaded. Name={0}", templatePack.Name);

				return templatePack;
			}
			catch (Exception ex)
			{
                Logger.LogError(this, "ExtractTemplatePack", "",
					"Error loading template pack from {0}: {1}", strPathToTemplateDirectory, Logger.FormatExceptionLogString(ex));
				throw ex;
			}
		}

        /// <summary>
        /// This validates the manifest data before anything is copied or registered. It rejects a
        /// null or empty pack name, a name of dots only, and any name holding characters that are
        /// not allowed in a file name or a path.
        /// </summary>
        private void CheckTemplatePack(TemplatePack templatePack)
        {
            // The service name is added to a path.
            // If the template pack is already installed InstallTemplatePack removes it before.
            // This leads to an removal of the wrong directory.
            // The only way to remove this bug is to prevent the use of invalid chars.
            if (String.IsNullOrEmpty(templatePack.Name))
                throw new TemplatePackInstallerException(StringTable.ERROR_TEMPLATEPACK_INSTALLER_EMPTY_TEMPLATE_NAME);

            // Example: a name of ".." has no invalid characters but trims to an empty string, so
            // it is rejected here together with names such as "a/b" or "x:y" that contain path or
            // file name characters.
            if (templatePack.Name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || templatePack.Name.IndexOfAny(Path.GetInvalidPathChars()) >= 0
                || templatePack.Name.Trim('.').Length == 0)
            {
                // The message lists each forbidden character once: the file name set comes first,
                // then any path characters not already in it, joined with single spaces.
                List<String> lstInvalidChars = new List<String>();

                foreach (char c in Path.GetInvalidFileNameChars())
                    lstInvalidChars.Add(c.ToString());

                foreach (char c in Path.GetInvalidPathChars())
                    if (!lstInvalidChars.Contains(c.ToString()))
                        lstInvalidChars.Add(c.ToString());

                string strInvalidChars = String.Join(" ", lstInvalidChars.ToArray());
                throw new TemplatePackInstallerException(String.Format(StringTable.ERROR_TEMPLATEPACK_INSTALLER_INVALID_TEMPLATE_NAME, strInvalidChars));
            }
        }

        /// <summary>
        /// Installs a template pack. This includes copying the templates from the template pack
        /// into the directory specified by the template manager module configuration and 
        /// configuring the module so that the templates can be used when messages are send
        /// using the template managers template handling.
        /// </summary>
        /// <param name="templatePack">The template pack to install</param>
        public void InstallTemplatePack(TemplatePack templatePack)
        {
            Logger.LogDebug(this, "InstallTemplatePack", templatePack.Name, 
                "Installing template pack from {0}.", templatePack.TemplatePackDirectory);

            // Both configurations are fetched before any file is copied. An unreachable component,
            // or one without a template directory, therefore stops the install before anything on
            // disk changes.
            CXMLMessage xmlConfigMessageClnt = GetClientConfiguration();
            CXMLMessage xmlConfigMessageSrvr = GetServerConfiguration();

            string strWebRequesterDirectory = xmlConfigMessageClnt.GetConfigParamString("WebRequesterDirectory");
            string strWebHandlerDirectory = xmlConfigMessageSrvr.GetConfigParamString("WebHandlerDirectory");

            // The configured directories may or may not end in a separator. Normalising them first
            // ensures the pack name is appended as its own folder rather than glued onto the last
            // segment.
            if (!strWebRequesterDirectory.EndsWith("" + Path.DirectorySeparatorChar))
                strWebRequesterDirectory += Path.DirectorySeparatorChar;

            if (!strWebHandlerDirectory.EndsWith("" + Path.DirectorySeparatorChar))
                strWebHandlerDirectory += Path.DirectorySeparatorChar;

            // Each pack gets a subfolder named after the pack in both template directories. This
            // is the same layout that the ".xsl" name prefixing in the Configure...SetService
            // methods points at, and that UninstallTemplatePack deletes.
            strWebRequesterDirectory += templatePack.Name + Path.DirectorySeparatorChar;
            strWebHandlerDirectory += templatePack.Name + Path.DirectorySeparatorChar;

            try
            {
                Logger.LogDebug(this, "InstallTemplatePack", templatePack.Name,
                    "Copying Web Requester files to {0}.", strWebRequesterDirectory);

                // Requester files are copied recursively, overwriting existing files, from the
                // WebRequester folder of the extracted pack into the client template directory.
                IOHelper.CopyDirectory(templatePack.TemplatePackDirectory + "WebRequester", strWebRequesterDirectory,
                    CopyDirectoryFlags.Recursive | CopyDirectoryFlags.OverwriteAllFiles, null);
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "InstallTemplatePack", templatePack.Name,
                    "Error copying web requester files to {0}: {1}", strWebRequesterDirectory, 
                    Logger.FormatExceptionLogString(ex));
                throw ex;
            }

            try
            {
                Logger.LogDebug(this, "InstallTemplatePack", templatePack.Name, "Copying Web Handler files to {0}.",
                    strWebHandlerDirectory);

                // Handler files are copied the same way from the pack's WebHandler folder into the
                // server template directory. This happens only after the requester copy has
                // succeeded.
                IOHelper.CopyDirectory(templatePack.TemplatePackDirectory + "WebHandler", strWebHandlerDirectory, 
                    CopyDirectoryFlags.Recursive | CopyDirectoryFlags.OverwriteAllFiles, null);
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "InstallTemplatePack", templatePack.Name, "Error copying web handler files to {0}: {1}", 
                    strWebHandlerDirectory, Logger.FormatExceptionLogString(ex));
                throw ex;
            }

            try
            {
                // The client is configured before the server. If the server step fails, the inner
                // catch removes the client service again, so the client is not left pointing at a
                // service the server lacks.
                ConfigureClientSetService(templatePack, xmlConfigMessageClnt);
                try
                {
                    ConfigureServerSetService(templatePack, xmlConfigMessageSrvr);

                    Logger.LogDebug(this, "InstallTemplatePack", templatePack.Name, 
                        "Template pack successful installed.");
                }
                catch 
                {
                    try
                    {
                        // A fresh client configuration is fetched for the rollback. The earlier
                        // message has already had its Services list edited and its header
                        // addresses rewritten by ConfigureClient. Rollback errors are swallowed so
                        // that the original server error is the one rethrown.
                        xmlConfigMessageClnt = GetClientConfiguration();
                        ConfigureClientRemoveService(templatePack.Name, xmlConfigMessageClnt);
                    }
                    catch
                    { }

                    // The bare throw keeps the original server exception and its stack for the
                    // outer catch, which logs it and removes the copied files.
                    throw;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "InstallTemplatePack", templatePack.Name, 
                    "Error installing template pack: {0}", Logger.FormatExceptionLogString(ex));

                try
                {
                    // On any configuration failure both copied pack folders are deleted, handler
                    // folder first. A failure deleting either is ignored, and the second delete is
                    // skipped if the first throws.
                    Directory.Delete(strWebHandlerDirectory, true);
                    Directory.Delete(strWebRequesterDirectory, true);
                }
                catch { }

                throw;
            }
            finally
            {
                try
                {
                    // The extracted pack directory is deleted whether configuration succeeded or
                    // failed, so it must not be reused after this call returns.
                    Directory.Delete(templatePack.TemplatePackDirectory, true);
                }
                catch { }
            }
        }

        /// <summary>
        /// Uninstalls a template pack by removing the template pack service from the template manager
        /// component and removing all template files from the configured template directory
        /// </summary>
        /// <param name="strName">The name of the template pack</param>
        /// <seealso cref="ConfigureClientRemoveService"/>
        /// <seealso cref="ConfigureServerRemoveService"/>
        public void UninstallTemplatePack(string strName)
        {
            Logger.LogDebug(this, "UninstallTemplatePack", strName, "Uninstalling template pack {0}.", strName);

            // Both configurations are fetched up front, so the directory paths used for file
            // deletion are known even if removing a service fails later.
            CXMLMessage xmlConfigMessageClnt = GetClientConfiguration();
            CXMLMessage xmlConfigMessageSrvr = GetServerConfiguration();

            string strWebHandlerDirectory = xmlConfigMessageSrvr.GetConfigParamString("WebHandlerDirectory");
            string strWebRequesterDirectory = xmlConfigMessageClnt.GetConfigParamString("WebRequesterDirectory");

            if (!strWebHandlerDirectory.EndsWith("" + Path.DirectorySeparatorChar))
                strWebHandlerDirectory += Path.DirectorySeparatorChar;

            if (!strWebRequesterDirectory.EndsWith("" + Path.DirectorySeparatorChar))
                strWebRequesterDirectory += Path.DirectorySeparatorChar;

            // The client service is removed before the server service. If the client removal
            // throws, the server removal is not attempted, but the finally block below still
            // deletes the files.
            try
            {
                ConfigureClientRemoveService(strName, xmlConfigMessageClnt);
                ConfigureServerRemoveService(strName, xmlConfigMessageSrvr);

                Logger.LogDebug(this, "UninstallTemplatePack", strName, 
                    "Template pack successful uninstalled.");
            }
            catch(Exception ex)
            {
                Logger.LogError(this, "UninstallTemplatePack", strName, 
                    "Error uninstalling template pack: {0}", Logger.FormatExceptionLogString(ex));

                throw ex;
            }
            finally
            {
                // The normalised base directories are kept separately so the deletion below can
                // check that each pack path still lies strictly inside its base.
                string strWebHandlerBaseDirectory = strWebHandlerDirectory;
                string strWebRequesterBaseDirectory = strWebRequesterDirectory;

                strWebHandlerDirectory += strName + Path.DirectorySeparatorChar;
                strWebRequesterDirectory += strName + Path.DirectorySeparatorChar;

                try
                {
                    // The name is not validated on uninstall. The guard stops a name such as ".."
                    // or an empty string from resolving to the base directory or above it, which a
                    // recursive delete would otherwise remove. Errors from either delete are
                    // ignored.
                    if (IsSubDirectoryOf(strWebHandlerBaseDirectory, strWebHandlerDirectory))
                        Directory.Delete(strWebHandlerDirectory, true);
                    if (IsSubDirectoryOf(strWebRequesterBaseDirectory, strWebRequesterDirectory))
                        Directory.Delete(strWebRequesterDirectory, true);
                }
                catch { }
            }
        }

        private static bool IsSubDirectoryOf(string strBaseDirectory, string strDirectory)
        {
            // Both paths are made absolute and end with a separator, so relative segments such as
            // ".." are resolved before comparing and "C:\T\ab" is not mistaken for a child of
            // "C:\T\a".
            string strFullBase = Path.GetFullPath(strBaseDirectory);
            if (!strFullBase.EndsWith("" + Path.DirectorySeparatorChar))
                strFullBase += Path.DirectorySeparatorChar;

            string strFullDirectory = Path.GetFullPath(strDirectory);
            if (!strFullDirectory.EndsWith("" + Path.DirectorySeparatorChar))
                strFullDirectory += Path.DirectorySeparatorChar;

            // Example: base "C:\T\" and directory "C:\T\Pack\" give true; directory "C:\T\..\"
            // resolves to "C:\", which is shorter, so false; an equal path fails the length test
            // and also gives false. The prefix test ignores case.
            return strFullDirectory.Length > strFullBase.Length
                && strFullDirectory.StartsWith(strFullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Creates a zip file from the specified template pack
        /// </summary>
        /// <param name="strPathToZipFile">The path to the zip file to create.</param>
        /// <param name="strTemplatePackName">The name of the template pack that should be exported.</param>
		public void CreateZipFromTemplatePack(string strPathToZipFile, string strTemplatePackName)
		{
            Logger.LogDebug(this, "CreateZipFromTemplatePack", strTemplatePackName,
                "Creating zip file from template pack {0}.", strTemplatePackName);

            // Both configurations are read only; nothing is sent back to either component during
            // an export.
            CXMLMessage xmlConfigMessageClnt = GetClientConfiguration();
            CXMLMessage xmlConfigMessageSrvr = GetServerConfiguration();

            string strReqTmplDirectory = null;
            string strRespTmplDirectory = null;

            WebRequester reqTmplClnt = null;
            WebHandler reqTmplSrvr = null;

            ConfigItemList clist = new ConfigItemList();
            // The Services parameter of the client message holds one list member per installed
            // service; the first member whose Name equals the pack name is used.
            XmlElement xmlElement = xmlConfigMessageClnt.XmlDocument.SelectSingleNode(
                String.Format("mm_message/mm_config/param[@name='{0}']", "Services")) as XmlElement;

            if (clist.Parse(xmlElement))
            {
                foreach (ConfigItemListMember configItemListMemeber in clist.Members.Values)
                {
                    if (configItemListMemeber.GetValue("Name") == strTemplatePackName)
                    {
                        strRespTmplDirectory = configItemListMemeber.GetValue("HttpRequesterDirectory");
                        reqTmplClnt = new WebRequester();
                        reqTmplClnt.Name = configItemListMemeber.GetValue("HttpRequester");
                        // RequestTimeout and ResendAttempts are parsed with int.Parse, so an empty
                        // or non-numeric value in the client configuration throws here and aborts
                        // the export.
                        reqTmplClnt.RequestTimeout = int.Parse(configItemListMemeber.GetValue("RequestTimeout"));
                        reqTmplClnt.ResendAttempts = int.Parse(configItemListMemeber.GetValue("ResendAttempts"));
                        reqTmplClnt.TargetURI = configItemListMemeber.GetValue("TargetURI");

                        Logger.LogDebug(this, "CreateZipFromTemplatePack", strTemplatePackName,
                            "Http requester in Http client component found.");

                        break;
                    }
                }
            }

            // A fresh list object is used for the server configuration so that members parsed from
            // the client message are not mixed in.
            clist = new ConfigItemList();
            xmlElement = xmlConfigMessageSrvr.XmlDocument.SelectSingleNode(
                String.Format("mm_message/mm_config/param[@name='{0}']", "Services")) as XmlElement;

            if (clist.Parse(xmlElement))
            {
                foreach (ConfigItemListMember configItemListMemeber in clist.Members.Values)
                {
                    if (configItemListMemeber.GetValue("Name") == strTemplatePackName)
                    {
                        // The folder paths are taken from what each component reports for the
                        // service, not from the pack name, so the export copies whatever folder is
                        // configured.
                        strReqTmplDirectory = configItemListMemeber.GetValue("HttpRequestHandlerDirectory");
                        reqTmplSrvr = new WebHandler();
                        reqTmplSrvr.Name = configItemListMemeber.GetValue("HttpRequestHandler");

                        Logger.LogDebug(this, "CreateZipFromTemplatePack", strTemplatePackName,
                            "Http request handler in Http server component found.");

                        break;
                    }
                }
            }

            // The pack must be registered in both components. A pack found in only one of them is
            // reported with a component-specific error before any file work starts.
            if (reqTmplClnt == null)
            {
                Logger.LogError(this, "CreateZipFromTemplatePack", "",
                    "A template pack with name {0} was not found in the http client component.", strTemplatePackName);
                throw new TemplatePackInstallerException(String.Format(
                    StringTable.ERROR_TEMPLATEPACK_INSTALLER_TEMPLATE_NOT_FOUND_CLIENT, strTemplatePackName));
            }

            if (reqTmplSrvr == null)
            {
                Logger.LogError(this, "CreateZipFromTemplatePack", "",
                    "A template pack with name {0} was not found in the http server component.", strTemplatePackName);
                throw new TemplatePackInstallerException(String.Format(
                    StringTable.ERROR_TEMPLATEPACK_INSTALLER_TEMPLATE_NOT_FOUND_SERVER, strTemplatePackName));
            }

            // An export is refused only when neither component reports a template folder; one
            // empty folder is allowed, and that part of the zip is then simply left out.
            if (String.IsNullOrEmpty(strRespTmplDirectory) && String.IsNullOrEmpty(strReqTmplDirectory))
            {
                Logger.LogError(this, "CreateZipFromTemplatePack", "",
                    "A template pack with name {0} was not correct installed. No files can be found.", strTemplatePackName);
                throw new TemplatePackInstallerException(String.Format(
                    StringTable.ERROR_TEMPLATEPACK_INSTALLER_TEMPLATE_NO_FILES, strTemplatePackName));
            }

            // UTC ticks make the staging folder name unique per call, for example "Orders_638..."
            // under the temp directory, and an existing folder of that name is cleared first.
            string strTempExportDir = TemplateDirectory + strTemplatePackName + "_" + DateTime.UtcNow.Ticks.ToString();

            try
            {
                Logger.LogDebug(this, "CreateZipFromTemplatePack", strTemplatePackName, 
                    "Creating temporary directory {0}", strTempExportDir);

                if (Directory.Exists(strTempExportDir))
                    Directory.Delete(strTempExportDir, true);
                
                Directory.CreateDirectory(strTempExportDir);
                strTempExportDir += Path.DirectorySeparatorChar;
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "CreateZipFromTemplatePack", strTemplatePackName,
                    "Error creating temporary directory {0}: {1}", strTempExportDir, Logger.FormatExceptionLogString(ex));
                throw ex;
            }

            try
            {
                if (!String.IsNullOrEmpty(strRespTmplDirectory))
                {
                    Logger.LogDebug(this, "CreateZipFromTemplatePack", strTemplatePackName,
                        "Copying web requester files from {0} to temporary directory", strRespTmplDirectory);

                    // The copied folders are named WebRequester and WebHandler, matching the
                    // layout InstallTemplatePack reads from an extracted pack, so an exported zip
                    // can be installed again.
                    IOHelper.CopyDirectory(strRespTmplDirectory, strTempExportDir + "WebRequester",
                        CopyDirectoryFlags.Recursive, null);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "CreateZipFromTemplatePack", strTemplatePackName,
                    "Error copying web requester files to temporary directory {0}: {1}",
                    strTempExportDir, Logger.FormatExceptionLogString(ex));
                throw ex;
            }

            try
            {
                if (!String.IsNullOrEmpty(strReqTmplDirectory))
                {
                    Logger.LogDebug(this, "CreateZipFromTemplatePack", strTemplatePackName,
                        "Copying web handler files from {0} to temporary directory", strReqTmplDirectory);

                    IOHelper.CopyDirectory(strReqTmplDirectory, strTempExportDir + "WebHandler",
                        CopyDirectoryFlags.Recursive, null);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "CreateZipFromTemplatePack", strTemplatePackName,
                    "Error copying web handler files to temporary directory {0}: {1}",
                    strTempExportDir, Logger.FormatExceptionLogString(ex));
                throw ex;
            }

            Logger.LogDebug(this, "CreateZipFromTemplatePack", strTemplatePackName,
                "Creating and saving template pack to {0}", strTempExportDir);

            // Installed ".xsl" names carry the pack name and a separator as a prefix. Example:
            // pack "Orders" stores "Orders\Request.xsl"; Substring(7) returns "Request.xsl", the
            // form an install expects in the manifest.
            if (reqTmplSrvr.Name.EndsWith(".xsl", StringComparison.CurrentCultureIgnoreCase))
                reqTmplSrvr.Name = reqTmplSrvr.Name.Substring(strTemplatePackName.Length+1);

            if (reqTmplClnt.Name.EndsWith(".xsl", StringComparison.CurrentCultureIgnoreCase))
                reqTmplClnt.Name = reqTmplClnt.Name.Substring(strTemplatePackName.Length+1);

            // The manifest is rebuilt from the configuration alone. The description is not stored
            // in either component and is written empty.
            TemplatePack templatePack = new TemplatePack();
            templatePack.Name = strTemplatePackName;
            templatePack.Description = "";
            templatePack.WebHandler = reqTmplSrvr;
            templatePack.WebRequester = reqTmplClnt;

            try
            {
                // Saving into the staging folder puts the manifest at the zip root, which is where
                // ExtractTemplatePack looks for it.
                templatePack.Save(strTempExportDir);
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "CreateZipFromTemplatePack", strTemplatePackName,
                    "Error saving manifest file to temporary directory {0}: {1}", 
                    strTempExportDir, Logger.FormatExceptionLogString(ex));
                throw ex;
            }

            try
            {
                Logger.LogDebug(this, "CreateZipFromTemplatePack", strTemplatePackName,
                    "Creating zip of directory {0}", strTempExportDir);

                FastZip zipCompressor = new FastZip();
                // The staging folder is zipped recursively with no file filter, so the zip holds
                // the manifest plus the two template folders.
                zipCompressor.CreateZip(strPathToZipFile, strTempExportDir, true, null);

                Logger.LogDebug(this, "CreateZipFromTemplatePack", strTemplatePackName,
                    "Zip file {0} created.", strPathToZipFile);
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "CreateZipFromTemplatePack", strTemplatePackName,
                    "Error creating zip file of temporary directory {0}: {1}", 
                    strTempExportDir, Logger.FormatExceptionLogString(ex));
                throw ex;
            }

            try
            {
                // Failing to remove the staging folder is only logged as a warning, because the
                // zip has already been written at this point.
                Directory.Delete(strTempExportDir, true);
            }
            catch 
            {
                Logger.LogWarn(this, "CreateZipFromTemplatePack", strTemplatePackName,
                    "Error deleting temporary deirectory {0}", strTempExportDir);
            }
		}

        /// <summary>
        /// Reloads the template file of the specified templates pack. This results in a reload in the TM component
        /// of the template files.
        /// Note that this makes only sense if the template files are edited (changed) and the template manager is
        /// running. Because the template manager caches the template files you have to reload the files if you have to change
        /// them.
        /// </summary>
        /// <exception cref="TemplatePackInstallerException">Is thrown if the template pack was not found. (HTTP Client or HTTP Server)</exception>
        /// <param name="strTemplatePackName">The name of the template pack</param>
        public void ReloadTemplateFiles(string strTemplatePackName)
        {
            Logger.LogDebug(this, "ReloadTemplateFiles", strTemplatePackName, "Reloading template files for {0}.",
                strTemplatePackName);

            CXMLMessage xmlConfigMessageClnt = GetClientConfiguration();
            CXMLMessage xmlConfigMessageSrvr = GetServerConfiguration();

            // HTTP CLIENT -------------------------------------------
            ConfigItemList clist = new ConfigItemList();
            XmlElement xmlElement = xmlConfigMessageClnt.XmlDocument.SelectSingleNode(
                String.Format("mm_message/mm_config/param[@name='{0}']", "Services")) as XmlElement;
            
            // bFoundTemplateClnt tracks whether the pack exists at all, while bUpdated tracks
            // whether a configuration update has to be sent.
            bool bFoundTemplateClnt = false;
            bool bUpdated = false;

            if (clist.Parse(xmlElement))
            {
                foreach (ConfigItemListMember configItemListMemeber in clist.Members.Values)
                {
                    if (configItemListMemeber.GetValue("Name") == strTemplatePackName)
                    {
						// Only an active client service is touched. The member's Name is written
						// with the value it already holds, and bUpdated then causes the list to be
						// written back and sent to the client.
						if (configItemListMemeber.GetValue("Active") == "1")
						{
							// Update Name with Name
							configItemListMemeber.SetValue("Name", strTemplatePackName);
							bUpdated = true;
						}

                        Logger.LogDebug(this, "ReloadTemplateFiles", strTemplatePackName,
                            "Http requester in Http client component found.");

                        bFoundTemplateClnt = true;
                        break;
                    }
                }
            }

            // A missing client service aborts the reload before the server is contacted. A found
            // but inactive service continues without sending anything to the client.
            if (!bFoundTemplateClnt)
            {
                Logger.LogError(this, "ReloadTemplateFiles", "",
                    "A template with name {0} was not found in the http client component.", strTemplatePackName);
                throw new TemplatePackInstallerException(String.Format(
                    StringTable.ERROR_TEMPLATEPACK_INSTALLER_TEMPLATE_NOT_FOUND_CLIENT, strTemplatePackName));
            }

            // UpdateXmlElement writes the edited list back into the same element of the fetched
            // message, which ConfigureClient then readdresses and sends.
            if (bUpdated)
            {
                Logger.LogDebug(this, "ReloadTemplateFiles", "",
                    "Client configuration was updated. Sending configuration request to client.");

                // Update the configuration message
                if (!clist.UpdateXmlElement(xmlElement))
                {
                    Logger.LogError(this, "ReloadTemplateFiles", "",
                        "Configuration error. Could not update configuration param in xml message.");
                    throw new ApplicationException("Configuration error. Could not update configuration param in xml message.");
                }
                // ----------------------------        

                this.ConfigureClient(xmlConfigMessageClnt);

                Logger.LogDebug(this, "ReloadTemplateFiles", "",
                    "Reloading of template files in Http client component successfully.");
            }
            // HTTP CLIENT END ---------------------------------------


            // HTTP SERVER -------------------------------------------
            clist = new ConfigItemList();
            // The server part repeats the lookup on the server message. Here no Active check is
            // made, so a found service always leads to a configuration update.
            xmlElement = xmlConfigMessageSrvr.XmlDocument.SelectSingleNode(
                String.Format("mm_message/mm_config/param[@name='{0}']", "Services")) as XmlElement;

            bool bFoundTemplateSrvr = false;

            if (clist.Parse(xmlElement))
            {
                foreach (ConfigItemListMember configItemListMemeber in clist.Members.Values)
                {
                    if (configItemListMemeber.GetValue("Name") == strTemplatePackName)
                    {
						// Update the configuration message
						// Update Name with Name
						configItemListMemeber.SetValue("Name", strTemplatePackName);
						bUpdated = true;

                        Logger.LogDebug(this, "ReloadTemplateFiles", strTemplatePackName,
                            "Http request handler in Http server component found.");

                        bFoundTemplateSrvr = true;
                        break;
                    }
                }
            }

            if (!bFoundTemplateSrvr)
            {
                Logger.LogError(this, "ReloadTemplateFiles", "",
                    "A template with name {0} was not found in the http server component.", strTemplatePackName);
                throw new TemplatePackInstallerException(String.Format(
                    StringTable.ERROR_TEMPLATEPACK_INSTALLER_TEMPLATE_NOT_FOUND_SERVER, strTemplatePackName));
            }

            // bUpdated may still be true from the client part, but it is also set whenever the
            // server service is found, so the server update is always sent once this point is
            // reached.
            if (bUpdated)
            {
                Logger.LogDebug(this, "ReloadTemplateFiles", "",
                    "Server configuration was updated. Sending configuration request to server.");

                // Update the configuration message
                if (!clist.UpdateXmlElement(xmlElement))
                {
                    Logger.LogError(this, "ReloadTemplateFiles", "", 
                        "Configuration error. Could not update configuration param in xml message.");
                    throw new ApplicationException("Configuration error. Could not update configuration param in xml message.");
                }
                // ----------------------------        

                this.ConfigureServer(xmlConfigMessageSrvr);

                Logger.LogDebug(this, "ReloadTemplateFiles", "",
                    "Reloading of template files in Http server component successfully.");
            }
            // HTTP SERVER END ---------------------------------------
        }

        /// <summary>
        /// Converts a configuration value for display. Example: null or "" gives 0, "30" gives 30,
        /// and "abc" gives -1, so -1 marks a value that is present but not an integer.
        /// </summary>
        public static int ConfigParamAsInt(string strValue)
        {
            if (String.IsNullOrEmpty(strValue))
                return 0;

            int nRetVal;

            if (int.TryParse(strValue, out nRetVal))
                return nRetVal;
            else
                return -1;
        }

        /// <summary>
        /// Returns a list of templates which are installed on the HTTP Server and the HTTP Client.
        /// </summary>
        /// <returns></returns>
        public List<TemplateInformation> GetInstalledTemplatesInfos()
        {
            Logger.LogDebug(this, "GetInstalledTemplateInfos", "", "Requesting template infos...");

            CXMLMessage xmlConfigMessageClnt = GetClientConfiguration();
            CXMLMessage xmlConfigMessageSrvr = GetServerConfiguration();

            ConfigItemList clist = new ConfigItemList();
            XmlElement xmlElement = xmlConfigMessageClnt.XmlDocument.SelectSingleNode(
                String.Format("mm_message/mm_config/param[@name='{0}']", "Services")) as XmlElement;

            List<TemplateInformation> lstTemplates = new List<TemplateInformation>();

            // One entry is created per client service, so the order of the result follows the
            // client list, and the client fields and Active come from there.
            if (clist.Parse(xmlElement))
            {
                foreach (ConfigItemListMember configItemListMemeber in clist.Members.Values)
                {
                    TemplateInformation ti = new TemplateInformation();
					ti.Name = configItemListMemeber.GetValue("Name");
                    ti.Active = configItemListMemeber.GetValue("Active") == "1";

                    ti.ClientConfigID = configItemListMemeber.ID;
                    ti.ClientStatus = configItemListMemeber.GetValue("Status");
                    ti.ClientQueueStatus = ConfigParamAsInt(configItemListMemeber.GetValue("QueueStatus"));
                    ti.ClientRequester = configItemListMemeber.GetValue("HttpRequester");
                    ti.ClientRequesterDirectory = configItemListMemeber.GetValue("HttpRequesterDirectory");
                    ti.ClientRequestTimeout = ConfigParamAsInt(configItemListMemeber.GetValue("RequestTimeout"));
                    ti.ClientResendAttempts = ConfigParamAsInt(configItemListMemeber.GetValue("ResendAttempts"));
                    ti.ClientTargetURI = configItemListMemeber.GetValue("TargetURI");

                    lstTemplates.Add(ti);
                }
            }

            clist = new ConfigItemList();
            xmlElement = xmlConfigMessageSrvr.XmlDocument.SelectSingleNode(
                String.Format("mm_message/mm_config/param[@name='{0}']", "Services")) as XmlElement;

            if (clist.Parse(xmlElement))
            {
                foreach (ConfigItemListMember configItemListMemeber in clist.Members.Values)
                {
                    // Server services are matched to client entries by Name; with duplicate names
                    // the first entry in the list is the one updated.
                    TemplateInformation ti = lstTemplates.Find(delegate(TemplateInformation i)
                    {
						return i.Name == configItemListMemeber.GetValue("Name");
                    });

                    // A server service with no client counterpart still appears in the list, with
                    // only its server fields filled in.
                    if (ti == null)
                    {
                        ti = new TemplateInformation();
                        lstTemplates.Add(ti);
                    }

                    // The &= makes a pack count as active only when both components mark it
                    // active. Example: client "1" and server "0" give false.
                    ti.Active &= configItemListMemeber.GetValue("Active") == "1";

                    ti.ServerConfigID = configItemListMemeber.ID;
                    ti.ServerStatus = configItemListMemeber.GetValue("Status");
                    ti.ServerRequestHandler = configItemListMemeber.GetValue("HttpRequestHandler");
                    ti.ServerRequestHandlerDirectory = configItemListMemeber.GetValue("HttpRequestHandlerDirectory");
                }
            }

            return lstTemplates;
        }
        #endregion

        // HTTP CLIENT
        #region Client Configuration Management
        /// <summary>
        /// Installs a template pack service for the http request
        /// </summary>
        /// <param name="templatePack">The template pack to install</param>
        /// <param name="xmlConfigMessage"></param>
        private void ConfigureClientSetService(TemplatePack templatePack, CXMLMessage xmlConfigMessage)
        {
            Logger.LogDebug(this, "InstallTemplatePack", "", 
                "Configure Http client. Setting new service {0}.", templatePack.Name);

            // The requester name is taken from the manifest and prefixed when it names an XSL
            // file.
            string strRequestServiceName = templatePack.WebRequester.Name;

            // Example: pack "Orders" with requester "Request.xsl" is stored as
            // "Orders\Request.xsl" on Windows, pointing into the pack's subfolder created by
            // InstallTemplatePack.
            if (strRequestServiceName.EndsWith(".xsl", StringComparison.CurrentCultureIgnoreCase))
                strRequestServiceName = templatePack.Name + Path.DirectorySeparatorChar + strRequestServiceName;

            XmlElement xmlElement = xmlConfigMessage.XmlDocument.SelectSingleNode(
                String.Format("mm_message/mm_config/param[@name='{0}']", "Services")) as XmlElement;

            ConfigItemList clist = new ConfigItemList();
            ConfigItemListMember configItemListMemeber = null;

            if (clist.Parse(xmlElement))
            {
                foreach (ConfigItemListMember configItemListMemeberCheck in clist.Members.Values)
                {
                    // The loop has no break, so if several services share the name, the last one
                    // found is the one overwritten.
                    if (configItemListMemeberCheck.GetValue("Name") == templatePack.Name)
                    {
                        // Service with name already exist. Overwrite the config.

                        Logger.LogWarn(this, "InstallTemplatePack", "",
                            "Configure Http client. Service {0} already exist. Overwrite existing settings.", templatePack.Name);

                        configItemListMemeber = configItemListMemeberCheck;
                    }
                }

                // Service with name not exist. Create a new one.
                if (configItemListMemeber == null)
                {
                    // BEGIN Special handling of WebRequester name
                    // If name of WebRequester already exist we will get a conflict.
                    foreach (ConfigItemListMember configItemListMemeberCheck in clist.Members.Values)
                    {
                        // A new service may not reuse a requester name already held by any other
                        // service. The exception names that service and is wrapped neither here
                        // nor by ConfigureClient, because it is thrown before ConfigureClient is
                        // called.
                        if (configItemListMemeberCheck.GetValue("HttpRequester") == strRequestServiceName)
                        {
                            throw new ApplicationException(String.Format(
                                "Configuration error. The specified Web Requester is already used by "
                                + "another service ({0}) of the Http client. This is not allowed! Please change the name "
                                + "of the Web Requester or remove template pack {0}.",
                                configItemListMemeberCheck.GetValue("Name")));
                        }
                    }
                    // END Special handling of WebRequester name

                    Logger.LogDebug(this, "InstallTemplatePack", "",
                        "Configure Http client. Service {0} does not exist. Creating new one.", templatePack.Name);

                    // Create new service
                    configItemListMemeber = new ConfigItemListMember(clist);
                    // The key -1 is used for a member that has no ID yet.
                    clist.Members.Add(-1, configItemListMemeber);
                }
            }

			// These values are written for a new and an existing service alike; other settings
			// already on an existing member are kept.
			configItemListMemeber.SetValue("Active", "1");
            configItemListMemeber.SetValue("Name", templatePack.Name);
            configItemListMemeber.SetValue("TargetURI", templatePack.WebRequester.TargetURI);
            configItemListMemeber.SetValue("RequestTimeout", templatePack.WebRequester.RequestTimeout.ToString());
            configItemListMemeber.SetValue("ResendAttempts", templatePack.WebRequester.ResendAttempts.ToString());
            configItemListMemeber.SetValue("HttpRequester", strRequestServiceName);

            // The list must be written back into the message before sending, otherwise
            // ConfigureClient would send the unchanged configuration.
            if (!clist.UpdateXmlElement(xmlElement))
            {
                throw new ApplicationException("Configuration error. Could not update configuration param in xml message.");
            }

            ConfigureClient(xmlConfigMessage);
        }

        /// <summary>
        /// Removes a template pack service for the http request
        /// </summary>
        /// <param name="strServiceName">The template pack to removce</param>
        /// <param name="xmlConfigMessage"></param>
        private void ConfigureClientRemoveService(string strServiceName, CXMLMessage xmlConfigMessage)
        {
            Logger.LogDebug(this, "ConfigureClientRemoveService", "", 
                "Configure Http client. Remove service {0}.", strServiceName);

            XmlElement xmlElement = xmlConfigMessage.XmlDocument.SelectSingleNode(
                String.Format("mm_message/mm_config/param[@name='{0}']", "Services")) as XmlElement;

            ConfigItemList clist = new ConfigItemList();
            ConfigItemListMember configItemListMemeber = null;
            // IDs are collected first and removed after the loop, so the collection is not changed
            // while it is enumerated; every member with the name is removed, not just one.
            List<int> lstClntServices = new List<int>();

            if (clist.Parse(xmlElement))
            {
                foreach (ConfigItemListMember configItemListMemeberCheck in clist.Members.Values)
                {
                    if (configItemListMemeberCheck.GetValue("Name") == strServiceName)
                    {
                        configItemListMemeber = configItemListMemeberCheck;
                        lstClntServices.Add(configItemListMemeber.ID);
                    }
                }

                // When no service matches, the method returns after a warning without sending
                // anything, which lets the install rollback call it even when the set step never
                // completed.
                if (configItemListMemeber == null)
                {
                    Logger.LogWarn(this, "ConfigureClientRemoveService", "",
                        "No service with name {0} in Http client found.", strServiceName);

                    return;
                }
            }

            foreach (int i in lstClntServices)
                clist.Members.Remove(i);

            if (!clist.UpdateXmlElement(xmlElement))
            {
                throw new ApplicationException("Configuration error. Could not update configuration param in xml message.");
            }
            
            ConfigureClient(xmlConfigMessage);
        }

        /// <summary>
        /// Configures the Http client component. The configuration comes from a previous http
        /// configuration get request and has been modified by one of the other Configure methods
        /// to create the value that should be set after sending the configuration request.
        /// The Http client does not need to be running to have the configuration updated by
        /// this function.
        /// </summary>
        /// <param name="xmlConfigMessage">The config message form the previous configuration get request
        /// after modifying the value</param>
        private void ConfigureClient(CXMLMessage xmlConfigMessage)
        {
            try
            {
                Logger.LogDebug(this, "ConfigureClient", "", 
                    "Sending configuration update to http client.");

                // The fetched message is reused as the update: only the header addresses are
                // rewritten. The target is the client configuration module, and the sender is the
                // installer's own module address.
                xmlConfigMessage.PutNode("mm_message/mm_header/@service_to",
                    CXMLMessage.CreateModuleAddress("mmhttpclnt-cfg", "HttpClient"));

                // IMPORTANT. If template manager is running as a service the client can only
                // send messages back to the template manager when he login as the template manager
                // ma_address. This means that we have to set the from address to the ma_address!
                xmlConfigMessage.PutNode("mm_message/mm_header/@service_from",
                    CXMLMessage.CreateModuleAddress("TemplatePackInstaller"));

                // Send Configuration File to Module
                CXMLMessage xmlConfigMessageAnswer = SendAndReceiveMessageToClient(xmlConfigMessage);

                // A config reply must carry result "ok". A status reply, or any other reply type,
                // is turned into an exception that includes the component's description.
                if (xmlConfigMessageAnswer.GetNodeValue("mm_message/mm_header/@type") == "config")
                {
                    if (xmlConfigMessageAnswer.GetNodeValue("mm_message/mm_config/@result") != "ok")
                    {
                        throw new ApplicationException("Configuration error. Http Client responses with the message: "
                            + xmlConfigMessageAnswer.GetNodeValue("mm_message/mm_config/description"));
                    }

                    Logger.LogDebug(this, "ConfigureClient", "",
                        "Configuration update successfully.");
                }
                else if (xmlConfigMessageAnswer.GetNodeValue("mm_message/mm_header/@type") == "status")
                {
                    throw new ApplicationException("Configuration error. Http Client responses with the message: "
                        + xmlConfigMessageAnswer.GetNodeValue("mm_message/mm_status/description"));
                }
                else
                {
                    throw new ApplicationException("Configuration error. Http Client responses with an invalid "
                        + "message of type " + xmlConfigMessageAnswer.GetNodeValue("mm_message/mm_header/@type"));
                }
            }
            catch (TemplatePackInstallerException tpiEx)
            {
                // Installer exceptions, such as the send timeout, pass through unchanged; any
                // other error is logged and wrapped in the client configuration installer
                // exception with the original as inner exception.
                Logger.LogError(this, "ConfigureClient", "", Logger.FormatExceptionLogString(tpiEx));
                throw;
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "ConfigureClient", "", Logger.FormatExceptionLogString(ex));
                throw new TemplatePackInstallerException(StringTable.ERROR_TEMPLATEPACK_INSTALLER_CONFIGURE_CLIENT, ex);
            }
        }
        #endregion

        // HTTP SERVER
        #region Server Configuration Management
        /// <summary>
        /// Installs a template pack service for the Http Server
        /// </summary>
        /// <param name="templatePack">The template pack to install</param>
        /// <param name="xmlConfigMessage"></param>
        private void ConfigureServerSetService(TemplatePack templatePack, CXMLMessage xmlConfigMessage)
        {
            Logger.LogDebug(this, "InstallTemplatePack", "", 
                "Configure Http server. Setting new service {0}.", templatePack.Name);

            // Handler names ending in ".xsl" get the same pack-name prefix as requester names on
            // the client side.
            string strRequestHandlerName = templatePack.WebHandler.Name;

            if (strRequestHandlerName.EndsWith(".xsl", StringComparison.CurrentCultureIgnoreCase))
                strRequestHandlerName = templatePack.Name + Path.DirectorySeparatorChar + strRequestHandlerName;

            XmlElement xmlElement = xmlConfigMessage.XmlDocument.SelectSingleNode(
                String.Format("mm_message/mm_config/param[@name='{0}']", "Services")) as XmlElement;

            ConfigItemList clist = new ConfigItemList();
            ConfigItemListMember configItemListMemeber = null;

            if (clist.Parse(xmlElement))
            {
                foreach (ConfigItemListMember configItemListMemeberCheck in clist.Members.Values)
                {
                    if (configItemListMemeberCheck.GetValue("Name") == templatePack.Name)
                    {
                        // Service with name already exist. Overwrite the config.

                        Logger.LogWarn(this, "InstallTemplatePack", "",
                            "Configure Http server. Service {0} already exist. Overwrite existing settings.", templatePack.Name);

                        // An existing server service is not edited in place: it is removed with
                        // its own configuration update, the configuration is fetched again, and
                        // this method is called again. On that second pass the name no longer
                        // matches, so the new-service path runs.
                        configItemListMemeber = configItemListMemeberCheck;

                        // Workaround: instead of overwriting existing configuration,
                        // remove it and configurate a new one.
						ConfigureServerRemoveService(templatePack.Name, xmlConfigMessage);
                        
						xmlConfigMessage = GetServerConfiguration();
						
						ConfigureServerSetService(templatePack, xmlConfigMessage);
                        return;
                    }
                }

                // Service with name not exist. Create a new one.
                if (configItemListMemeber == null)
                {
                    // BEGIN Special handling of WebHandler name
                    // If name of WebHandler already exist we will get a conflict.
                    foreach (ConfigItemListMember configItemListMemeberCheck in clist.Members.Values)
                    {
                        // As on the client, a handler name already used by a different service is
                        // refused before a new member is added.
                        if (configItemListMemeberCheck.GetValue("HttpRequestHandler") == strRequestHandlerName)
                        {
                            throw new ApplicationException(String.Format(
                                "Configuration error. The specified Web Handler is already used by "
                                + "another service ({0}) of the Http server. This is not allowed! Please change the name "
                                + "of the Web Handler or remove template pack {0}.", 
                                configItemListMemeberCheck.GetValue("Name")));
                        }
                    }
                    // END Special handling of WebHandler name

                    Logger.LogDebug(this, "InstallTemplatePack", "", 
                        "Configure Http server. Service {0} does not exist. Creating new one.", templatePack.Name);

                    configItemListMemeber = new ConfigItemListMember(clist);
                    // The key -1 is used for a member that has no ID yet, matching the client
                    // side.
                    clist.Members.Add(-1, configItemListMemeber);
                }
            }

			// Only Active, Name and the handler name are written for the server service; the
			// handler directory itself is not set by this method.
			configItemListMemeber.SetValue("Active", "1");
			configItemListMemeber.SetValue("Name", templatePack.Name);
			configItemListMemeber.SetValue("HttpRequestHandler", strRequestHandlerName);

            if (!clist.UpdateXmlElement(xmlElement))
            {
                throw new ApplicationException("Configuration error. Could not update configuration param in xml message.");
            }

            ConfigureServer(xmlConfigMessage);
        }

        /// <summary>
        /// Removes a template pack service for the Http Server
        /// </summary>
        /// <param name="strServiceName">The name of the service to remove</param>
        /// <param name="xmlConfigMessage"></param>
        private void ConfigureServerRemoveService(string strServiceName, CXMLMessage xmlConfigMessage)
        {
            Logger.LogDebug(this, "ConfigureServerRemoveService", "", 
                "Configure Http server. Remove service {0}.", strServiceName);

            XmlElement xmlElement = xmlConfigMessage.XmlDocument.SelectSingleNode(
                String.Format("mm_message/mm_config/param[@name='{0}']", "Services")) as XmlElement;

            ConfigItemList clist = new ConfigItemList();
            ConfigItemListMember configItemListMemeber = null;
            List<int> lstSrvrServices = new List<int>();

            // Removal mirrors the client version: all members with the name are collected, removed
            // after the loop, and nothing is sent when none is found.
            if (clist.Parse(xmlElement))
            {
                foreach (ConfigItemListMember configItemListMemeberCheck in clist.Members.Values)
                {
                    if (configItemListMemeberCheck.GetValue("Name") == strServiceName)
                    {
                        configItemListMemeber = configItemListMemeberCheck;
                        lstSrvrServices.Add(configItemListMemeber.ID);
                    }
                }

                if (configItemListMemeber == null)
                {
                    Logger.LogWarn(this, "ConfigureServerRemoveService", "",
                        "No service with name {0} in Http server found.", strServiceName);
                    return;
                }
            }

            foreach (int i in lstSrvrServices)
                clist.Members.Remove(i);

            if (!clist.UpdateXmlElement(xmlElement))
            {
                throw new ApplicationException("Configuration error. Could not update configuration param in xml message.");
            }

            ConfigureServer(xmlConfigMessage);
        }

        /// <summary>
        /// Configures the Http server. The configuration comes from a previous http
        /// configuration get request and has been modified by one of the other Configure methods
        /// to create the value that should be set after sending the configuration request.
        /// </summary>
        /// <param name="xmlConfigMessage">The config message form the previous configuration get request
        /// after modifying the value</param>
        /// <exception cref="TemplatePackInstallerException">Is thrown if the license has been exceeded.</exception>
        private void ConfigureServer(CXMLMessage xmlConfigMessage)
        {
            Logger.LogDebug(this, "ConfigureServer", "", "Sending configuration update to http server.");

            try
            {
                // The server update is addressed to the HttpServer module only and, like the
                // client update, carries the installer's module address as sender.
                xmlConfigMessage.PutNode("mm_message/mm_header/@service_to",
                    CXMLMessage.CreateModuleAddress("HttpServer"));

                // IMPORTANT. If template manager is running as a service the client can only
                // send messages back to the template manager when he login as the template manager
                // ma_address. This means that we have to set the from address to the ma_address!
                xmlConfigMessage.PutNode("mm_message/mm_header/@service_from",
                    CXMLMessage.CreateModuleAddress("TemplatePackInstaller"));

                // Send Configuration File to Module
                CXMLMessage xmlConfigAnswer = this.SendAndReceiveMessageToServer(xmlConfigMessage);

                // Both rejection paths, a config reply without "ok" and a status reply, store
                // their description here so the licence check below applies to either.
                string strConfigResponseError = null;

                if (xmlConfigAnswer.GetNodeValue("mm_message/mm_header/@type") == "config")
                {
                    if (xmlConfigAnswer.GetNodeValue("mm_message/mm_config/@result") == "ok")
                    {
                        // No Error: Successfully configured.

                        Logger.LogDebug(this, "ConfigureServer", "", "Configuration update successfully.");
                        return;
                    }
                    else // Error in configuration message
                    {
                        strConfigResponseError =
                            xmlConfigAnswer.GetNodeValue("mm_message/mm_config/description");
                    }
                }
                else if (xmlConfigAnswer.GetNodeValue("mm_message/mm_header/@type") == "status")
                {
                    strConfigResponseError =
                        xmlConfigAnswer.GetNodeValue("mm_message/mm_status/description");
                }
                else
                {
                    throw new ApplicationException("Configuration error. Http Server responses with an invalid " 
                        + "message of type " + xmlConfigAnswer.GetNodeValue("mm_message/mm_header/@type"));
                }

                // A description containing "license" in any case is reported as the not-licensed
                // installer exception, which the catch below passes through unwrapped; any other
                // description becomes a wrapped configuration error.
                if (strConfigResponseError.IndexOf("license", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    throw new TemplatePackInstallerException(StringTable.ERROR_TEMPLATEPACK_INSTALLER_NOT_LICENSED);
                else
                    throw new ApplicationException("Configuration error. Http Server responses with the message: "
                        + strConfigResponseError);
            }
            catch (TemplatePackInstallerException tpiEx)
            {
                Logger.LogError(this, "ConfigureServer", "", Logger.FormatExceptionLogString(tpiEx));
                throw;
            }
            catch (Exception ex)
            {
                Logger.LogError(this, "ConfigureServer", "", Logger.FormatExceptionLogString(ex));
                throw new TemplatePackInstallerException(StringTable.ERROR_TEMPLATEPACK_INSTALLER_CONFIGURE_SERVER, ex);
            }
        }
        #endregion

        // HELP FUNCTIONS
        #region Client/Server Communication

        /// <summary>
        /// Sends and Receives a Message to/from the Http Client.
        /// </summary>
        /// <param name="xmlRequest">The message to send</param>
        /// <returns>The response</returns>
        /// <exception cref="TemplatePackInstallerException">Is thrown after a request timeout of 30 seconds.</exception>
        private CXMLMessage SendAndReceiveMessageToClient(CXMLMessage xmlRequest)
        {
            CXMLMessage xmlResponse = null;

            // The client is reached through the "mmhttpclnt-cfg" queue connection with a 30 second
            // wait. A false return is reported as the client timeout error instead of returning a
            // null response.
            if (!CWebMSMQClientConnection.GetWebMSMQClient("mmhttpclnt-cfg", true).SendAndReceiveMessage(xmlRequest, out xmlResponse, new TimeSpan(0, 0, 30)))
                throw new TemplatePackInstallerException(StringTable.ERROR_TEMPLATEPACK_INSTALLER_CONFIGURE_CLIENT_TIMEOUT);
            else
                return xmlResponse;
        }

        /// <summary>
        /// Get the current configuration of all http services configured in the Http Client.
        /// </summary>
        /// <returns>Returns the current configuration</returns>
        /// <exception cref="ApplicationException">Is thrown in case of errors reported from the Http client component.</exception>
        private CXMLMessage GetClientConfiguration()
        {
            try
            {
                // The request goes from the installer's module address to the client configuration
                // module, and its reply is the message the public operations later edit and send
                // back.
                CXMLMessage xmlMessage = CXMLMessage.CreateConfigRequest(CXMLMessage.CreateModuleAddress("TemplatePackInstaller"),
                    CXMLMessage.CreateModuleAddress("mmhttpclnt-cfg", "HttpClient"));

                CXMLMessage xmlResponse = SendAndReceiveMessageToClient(xmlMessage);

                if (xmlResponse.GetNodeValue("mm_message/mm_header/@type") == "config")
                {
                    // Only an explicit "error" result is rejected. Any other result is accepted as
                    // long as the reply names a WebRequesterDirectory, so callers can rely on that
                    // parameter being non-empty.
                    if (xmlResponse.GetNodeValue("mm_message/mm_config/@result") == "error")
                    {
                        throw new ApplicationException("Configuration error. Http Client responses with the message: " 
                            + xmlResponse.GetNodeValue("mm_message/mm_config/description"));
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(xmlResponse.GetConfigParamString("WebRequesterDirectory")))
                            throw new ApplicationException("Configuration error. Could not determine template directory of Http Client.");
                        else
                            return xmlResponse;
                    }
                }
                else if (xmlResponse.GetNodeValue("mm_message/mm_header/@type") == "status")
                {
                    throw new ApplicationException("Configuration error. Http Client responses with the message: " 
                        + xmlResponse.GetNodeValue("mm_message/mm_status/description"));
                }
                else
                {
                    throw new ApplicationException("Configuration error. Http Client responses with an invalid message of type " 
                        + xmlResponse.GetNodeValue("mm_message/mm_header/@type"));
                }
            }
            catch(Exception ex)
            {
                Logger.LogError(this, "GetClientConfiguration", "", Logger.FormatExceptionLogString(ex));
                throw ex;
            }
        }

        /// <summary>
        /// Sends and Receives a Message to/from the new Http-Template-Server
        /// </summary>
        /// <param name="xmlRequest"></param>
        /// <returns></returns>
        /// <exception cref="TemplatePackInstallerException">Is thrown if the response cannot be parsed.</exception>
        private CXMLMessage SendAndReceiveMessageToServer(CXMLMessage xmlRequest)
        {
            // Template_servers are always signed! So we have to sign them too.
            // Keystore is by default ApplicationKeystore and will be used in SignMessageUsingKeystore as default keystore!
            m_CryptHelper.SignMessageUsingKeystore("HttpServer", xmlRequest);

            // Create WebRequest
			WebRequest wrTemplateServer = System.Net.WebRequest.Create(TemplateBasedHttpServerUri + "?Handler=Config");
            // Every server call, both the configuration query and the update, is signed with the
            // "HttpServer" key from the shared crypt helper and posted to the configured URI with
            // the Config handler selected in the query string.
            wrTemplateServer.Method = "POST";

            // Send Data
            using (StreamWriter streamWriterTemplateServer = new StreamWriter(wrTemplateServer.GetRequestStream()))
            {
                // The request stream is written and closed inside the using block before
                // GetResponse is called, because the request body has to be complete before the
                // response can be read.
                streamWriterTemplateServer.Write(xmlRequest.GetXml());
                streamWriterTemplateServer.Close();
            }

            // Receive Data
            using (WebResponse wrResponseTemplateServer = wrTemplateServer.GetResponse())
            using (StreamReader streamReaderTemplateServer = new StreamReader(wrResponseTemplateServer.GetResponseStream()))
            {
                // Parse the answer and return it
                CXMLMessage xmlAnswer = new CXMLMessage();

                // The whole response body is read and parsed. A body that fails to parse is
                // reported with the server timeout error string.
                if (xmlAnswer.SetXml(streamReaderTemplateServer.ReadToEnd()))
                    return xmlAnswer;
                else
                    throw new TemplatePackInstallerException(StringTable.ERROR_TEMPLATEPACK_INSTALLER_CONFIGURE_SERVER_TIMEOUT);
            }
        }

        /// <summary>
        /// Get the current configuration of all http services configured in the Http Server.
        /// </summary>
        /// <returns>Returns the current configuration</returns>
        /// <exception cref="ApplicationException">Is thrown in case of errors reported from the Http server component.</exception>
        private CXMLMessage GetServerConfiguration()
        {
            try
            {
                // The server query is addressed to HttpServer and sent over HTTP, not through the
                // message queue used for the client.
                CXMLMessage xmlMessage = CXMLMessage.CreateConfigRequest(CXMLMessage.CreateModuleAddress("TemplatePackInstaller"),
                    CXMLMessage.CreateModuleAddress("HttpServer"));

                CXMLMessage xmlResponse = SendAndReceiveMessageToServer(xmlMessage);

                if (xmlResponse.GetNodeValue("mm_message/mm_header/@type") == "config")
                {
                    if (xmlResponse.GetNodeValue("mm_message/mm_config/@result") == "error")
                    {
                        throw new ApplicationException("Configuration error. Http Server responses with the message: " 
                            + xmlResponse.GetNodeValue("mm_message/mm_config/description"));
                    }
                    else
                    {
                        // As with the client, only an explicit "error" result is rejected, and the
                        // reply must name a WebHandlerDirectory before it is returned to the
                        // caller.
                        if (String.IsNullOrEmpty(xmlResponse.GetConfigParamString("WebHandlerDirectory")))
                            throw new ApplicationException("Configuration error. Could not determine template directory of Http Server.");
                        else
                            return xmlResponse;
                    }
                }
                else if (xmlResponse.GetNodeValue("mm_message/mm_header/@type") == "status")
                {
                    throw new ApplicationException("Configuration error. Http Server responses with the message: " 
                        + xmlResponse.GetNodeValue("mm_message/mm_status/description"));
                }
                else
                {
                    throw new ApplicationException("Configuration error. Http Server responses with an invalid message of type " 
                        + xmlResponse.GetNodeValue("mm_message/mm_header/@type"));
                }
            }
            catch(Exception ex)
            {
                Logger.LogError(this, "GetServerConfiguration", "", Logger.FormatExceptionLogString(ex));
                throw ex;
            }
        }

        /// <summary>
        /// Switches the shared crypt helper to the machine key store, which stays set for later
        /// calls on this instance, including the signing of every later server request.
        /// </summary>
        public bool CreateAndUseMachineKeyContainer()
        {
            m_CryptHelper.UseMachineKeyStore = true;
            // Returns true only when keys for "HttpServer" are returned from the key store.
            return m_CryptHelper.GetRSAKeysFromKeyStore("HttpServer") != null;
        }
        #endregion
    }
}
