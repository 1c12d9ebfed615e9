/*
 * Holds the values a WPF wizard collects for an Enterprise Alert connector and, when the wizard
 * finishes in any mode other than Edit, creates that connector on the Service Manager server. Each
 * property setter stores a new value and raises PropertyChanged only when it differs from the
 * current one, so bound controls refresh without redundant events. AcceptChanges sends Edit mode
 * to UpdateConnectorInstance and every other mode to CreateConnectorInstance.
 * CreateConnectorInstance reads the server name from the console's user settings, registers three
 * management packs with a FrameworkClient and then asks it to create the connector. Success or
 * failure is recorded in WizardResult, with failure details in ErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Microsoft.Win32;
using Microsoft.EnterpriseManagement.UI.WpfWizardFramework;

namespace Evtaria.EnterpriseAlert.Interop.SCSM.Console
{
    internal class EAConnectorWizardData : WizardData, INotifyPropertyChanged
    {
        string strDisplayName = string.Empty;
        /// <summary>
        /// Setting the same value again raises no event, and the same holds for every property
        /// below.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return strDisplayName;
            }
            set
            {
                if (strDisplayName != value)
                {
                    strDisplayName = value;
                    NotifyPropertyChanged("DisplayName");
                }
            }
        }

        string strDataFilePath = string.Empty;
        public string DataFilePath
        {
            get
            {
                return strDataFilePath;
            }
            set
            {
                if (strDataFilePath != value)
                {
                    strDataFilePath = value;
                    NotifyPropertyChanged("DataFilePath");
                }
            }
        }

        string strMappingFilePath = string.Empty;
        public string MappingFilePath
        {
            get
            {
                return strMappingFilePath;
            }
            set
            {
                if (strMappingFilePath != value)
                {
                    strMappingFilePath = value;
                    NotifyPropertyChanged("MappingFilePath");
                }
            }
        }

        /// <summary>
        /// Kept as text. Nothing in this class parses it or checks its range.
        /// </summary>
        string strNumberMinutes = string.Empty;
        public string NumberMinutes
        {
            get
            {
                return strNumberMinutes;
            }
            set
            {
                if (strNumberMinutes != value)
                {
                    strNumberMinutes = value;
                    NotifyPropertyChanged("NumberMinutes");
                }
            }
        }

        string strConnectorID = string.Empty;
        public string ConnectorID
        {
            get
            {
                return strConnectorID;
            }
            set
            {
                if (strConnectorID != value)
                {
                    strConnectorID = value;
                    NotifyPropertyChanged("RuleName");
                }
            }
        }

        /// <summary>
        /// Stays Guid.Empty until a caller assigns an identifier.
        /// </summary>
        System.Guid guidEnterpriseManagementObjectID = Guid.Empty;
        public Guid EnterpriseManagementObjectID
        {
            get
            {
                return guidEnterpriseManagementObjectID;
            }
            set
            {
                if (guidEnterpriseManagementObjectID != value)
                {
                    guidEnterpriseManagementObjectID = value;
                    NotifyPropertyChanged("EnterpriseManagementObjectID");
                }
            }
        }

        string strErrorMessage = string.Empty;
        public string ErrorMessage
        {
            get
            {
                return strErrorMessage;
            }
            set
            {
                if (strErrorMessage != value)
                {
                    strErrorMessage = value;
                    NotifyPropertyChanged("ErrorMessage");
                }
            }
        }

        internal EAConnectorWizardData()
        {
        }

        /// <summary>
        /// The Edit branch sets neither WizardResult nor ErrorMessage, so both keep whatever values
        /// they already had.
        /// </summary>
        public override void AcceptChanges(WizardMode wizardMode)
        {
            if (wizardMode == WizardMode.Edit)
            {
                UpdateConnectorInstance();
            }
            else
            {
                try
                {
                    CreateConnectorInstance();
                    // Reached only if CreateConnectorInstance returns without throwing, so Success
                    // is never recorded for a partial run.
                    this.WizardResult = WizardResult.Success;
                }
                catch (Exception e)
                {
                    this.WizardResult = WizardResult.Fail;
                    // ToString is used instead of Message, so the stored text also carries the
                    // exception type, stack trace and any inner exceptions.
                    ErrorMessage = e.ToString();
                }
            }
        }

        private void CreateConnectorInstance()
        {
            try
            {
                // "localhost" is used when the key or the value is missing.
                string strServer = (Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\System Center\\2010\\Service Manager\\Console\\User Settings", "SDKServiceMachine", "localhost") ?? "localhost").ToString();

                // The using block disposes the client both after success and when InitMP or
                // connector creation throws.
                using (FrameworkClient frameworkClient = new FrameworkClient())
                {
                    // Init the frameworkClient
                    frameworkClient.ServerName = strServer;

                    // Initialize all the MPs this MP connects to. This is required for the framework-automation functions to work good.
                    List<ManagementPackMeta> mpAll = new List<ManagementPackMeta>();
                    // Add all needed sealed MPs.
                    mpAll.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Library", "1.0.0.0", ManagementPackMeta.MPTypes.MP_sealed, Resources.EVTARIA_MPs_KEYTOKEN));
                    // The sealed packs are described with a key token, while the unsealed pack
                    // below is created without one.
                    mpAll.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Templates", "1.0.0.0", ManagementPackMeta.MPTypes.MP_sealed, Resources.EVTARIA_MPs_KEYTOKEN));
                    // Add all needed unsealed MPs (MPB)
                    mpAll.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Resources", "1.0.0.0", ManagementPackMeta.MPTypes.MPB_unsealed));

                    // Packs are initialised in list order, and all of them before the connector is
                    // created. An exception from any InitMP call skips the remaining packs and the
                    // creation step.
                    foreach (var managementPack in mpAll)
                    {
                        // Init the MP
                        frameworkClient.InitMP(managementPack);
                    }

                    // Once creation completes, control leaves the using block and then returns to
                    // AcceptChanges, which marks the wizard as successful.
                    frameworkClient.CreateEnterpriseAlertConnector("message master® Enterprise Alert Connector");
                }
            }
            catch (Exception e)
            {
                // Errors are shown here and then rethrown, so the catch in AcceptChanges also
                // sees them.
                MessageBox.Show(e.Message + (e.InnerException != null ? e.InnerException.Message : string.Empty));
                // A bare throw keeps the original stack trace, so the text stored in ErrorMessage
                // still points to where the failure happened.
                throw;
            }
        }

        private void UpdateConnectorInstance()
        {
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        private void NotifyPropertyChanged(String info)
        {
            // Copying the delegate to a local first means that a subscriber detaching between the
            // null check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // The sender is this wizard data object, and the argument carries the name passed
                // in by the setter.
                handler(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion
    }

}
