/*
 * Manages connector template packs for SOAP event providers through TemplatePackInstaller:
 * building a downloadable zip, uninstalling a provider's pack, and extracting and installing an
 * uploaded pack. Each operation creates its own installer with the web diagnostics logger, and
 * failures surface as ConfigSDKTemplateException.
 */
using System;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Configuration;
using Evtaria.Web.Services.WebTemplates;
using Evtaria.Web.UI.Policies;
using Resources;

namespace Evtaria.Web.UI.Modules
{
    public class ConfigSDKTemplate
    {
        public ConfigSDKTemplate()
        {
        }

        /// <summary>
        /// Only SOAP providers qualify. Any earlier zip with the provider's name is deleted and
        /// rebuilt, and the mapped physical path is returned, or null when no such provider exists.
        /// </summary>
        public static string GetDownloadPath(string strProviderName)
        {
            EventProvider curEventProvider = EventProviderManager.GetEventProviderByName(strProviderName, false, EventProviderTypes.SOAP);
            if (curEventProvider != null)
            {
                string strFileName = curEventProvider.Name + ".zip";

                const string SDK_DOWNLOAD_PATH = "~/TemplatePacks/";
                string strDownloadPath = Evtaria.Web.Http.HttpContextManager.Server.MapPath(SDK_DOWNLOAD_PATH + strFileName);

                if (System.IO.File.Exists(strDownloadPath))
                {
                    System.IO.File.Delete(strDownloadPath);
                }

                TemplatePackInstaller templatePackInstaller = new TemplatePackInstaller();
                templatePackInstaller.Logger = WebDiagnostics.Current.Logger;
                templatePackInstaller.CreateZipFromTemplatePack(strDownloadPath, curEventProvider.Name);

                return strDownloadPath;
            }

            return null;
        }

        public static void DeleteConnectorTemplate(int nEventProviderId)
        {
            EventProvider curEventProvider = EventProviderManager.GetEventProviderByID(nEventProviderId);
            // Non-SOAP or unknown providers are ignored without error. Policies are detached from
            // the provider before its pack is uninstalled, and any failure is rethrown as
            // ConfigSDKTemplateException; Config.Delete then checks whether the provider still
            // exists.
            if (curEventProvider != null && curEventProvider.Type == (int)EventProviderTypes.SOAP)
            {
                try
                {
                    PolicyDataManager.ClearEventProvider(nEventProviderId);

                    TemplatePackInstaller templatePackInstaller = new TemplatePackInstaller();
                    templatePackInstaller.Logger = WebDiagnostics.Current.Logger;
                    templatePackInstaller.UninstallTemplatePack(curEventProvider.Name);
                }
                catch (Exception ex)
                {
                    throw new ConfigSDKTemplateException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Installation runs only if extraction succeeds, since extraction errors propagate.
        /// </summary>
        public static TemplatePack ExtractAndInstall(string strSourceFilePath)
        {
            TemplatePack extractedTemplatePack = ExtractTemplatePack(strSourceFilePath);

            Install(extractedTemplatePack);

            return extractedTemplatePack;
        }

        private static TemplatePack ExtractTemplatePack(string strSourceFilePath)
        {
            try
            {
                TemplatePackInstaller templatePackInstaller = new TemplatePackInstaller();
                templatePackInstaller.Logger = WebDiagnostics.Current.Logger;
                return templatePackInstaller.ExtractTemplatePack(strSourceFilePath);
            }
            catch (Exception ex)
            {
                // Installer errors keep their own message; other exceptions are reported with the
                // generic extraction message.
                if (ex is TemplatePackInstallerException)
                {
                    throw new ConfigSDKTemplateException(ex.Message, ex);
                }
                else
                {
                    throw new ConfigSDKTemplateException(UserMessages.ERROR_TEXT_CONNECTOR_TEMPLATES_EXTRACT_ERROR, ex);
                }
            }
        }

        private static void Install(TemplatePack templatePack)
        {
            try
            {
                TemplatePackInstaller templatePackInstaller = new TemplatePackInstaller();
                templatePackInstaller.Logger = WebDiagnostics.Current.Logger;
                templatePackInstaller.InstallTemplatePack(templatePack);

                // After installation, policies whose target has no provider are cleared and the
                // provider cache is reloaded, so new providers are visible immediately.
                PolicyDataManager.ClearServiceToForPoliciesWithoutProviders();
                EventProviderManager.RefreshEventProviders(true);

            }
            catch (Exception ex)
            {
                if (ex is TemplatePackInstallerException)
                {
                    throw new ConfigSDKTemplateException(ex.Message, ex);
                }
                else
                {
                    throw new ConfigSDKTemplateException(UserMessages.ERROR_TEXT_CONNECTOR_TEMPLATES_EXTRACT_ERROR, ex);
                }
            }
        }
    }
}
