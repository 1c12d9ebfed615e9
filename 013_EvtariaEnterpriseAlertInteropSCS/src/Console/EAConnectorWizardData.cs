/*
 * Holds the values a WPF wizard gathers (display name, data and mapping file paths, a minute
 * count, connector ID, an object GUID and an error message) as bindable properties. Each setter
 * stores a value only when it differs from the current one, then raises PropertyChanged with that
 * property's name so bound controls refresh. AcceptChanges records a Success result for every mode
 * except Edit, and in Edit mode leaves WizardResult as it was.
 */
using System;
using Microsoft.EnterpriseManagement.UI.WpfWizardFramework;
using ITSMInterop = Evtaria.EnterpriseAlert.Interop.ITSM;

using System.ComponentModel;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.Common;
using System.Xml.Serialization;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Console
{
    class EAConnectorWizardData : WizardData, INotifyPropertyChanged
    {
        /// <summary>
        /// Text fields start as string.Empty rather than null, so every getter returns an empty
        /// string until something is assigned.
        /// </summary>
        private string strDisplayName = string.Empty;
        private string strDataFilePath = string.Empty;
        private string strMappingFilePath = string.Empty;
        private string strNumberMinutes = string.Empty;
        private string strConnectorID = string.Empty;
        /// <summary>
        /// Starts as Guid.Empty, so assigning Guid.Empty before any other value counts as no change
        /// and raises no event.
        /// </summary>
        private Guid guidEnterpriseManagementObjectID = Guid.Empty;
        private string strErrorMessage = string.Empty;

        internal EAConnectorWizardData()
        {
            
        }

        public string DisplayName
        {
            get { return strDisplayName; }
            set
            {
                // String != compares by value, so assigning "abc" over an existing "abc" skips
                // both the store and the event; every setter here follows this pattern.
                if (strDisplayName != value)
                {
                    strDisplayName = value;
                    // The literal must match the property name exactly, or WPF bindings listening
                    // for this property will not refresh.
                    NotifyPropertyChanged("DisplayName");
                }
            }
        }

        public string DataFilePath
        {
            get { return strDataFilePath; }
            set
            {
                if (strDataFilePath != value)
                {
                    strDataFilePath = value;
                    NotifyPropertyChanged("DataFilePath");
                }
            }
        }

        public string MappingFilePath
        {
            get { return strMappingFilePath; }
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
        /// Kept as text; nothing here parses or range-checks it, so any string is accepted.
        /// </summary>
        public string NumberMinutes
        {
            get { return strNumberMinutes; }
            set
            {
                if (strNumberMinutes != value)
                {
                    strNumberMinutes = value;
                    NotifyPropertyChanged("NumberMinutes");
                }
            }
        }

        public string ConnectorID
        {
            get { return strConnectorID; }
            set
            {
                if (strConnectorID != value)
                {
                    strConnectorID = value;
                    NotifyPropertyChanged("ConnectorID");
                }
            }
        }

        public Guid EnterpriseManagementObjectID
        {
            get { return guidEnterpriseManagementObjectID; }
            set
            {
                if (guidEnterpriseManagementObjectID != value)
                {
                    guidEnterpriseManagementObjectID = value;
                    NotifyPropertyChanged("EnterpriseManagementObjectID");
                }
            }
        }

        public string ErrorMessage
        {
            get { return strErrorMessage; }
            set
            {
                if (strErrorMessage != value)
                {
                    strErrorMessage = value;
                    NotifyPropertyChanged("ErrorMessage");
                }
            }
        }

        public override void AcceptChanges(WizardMode wizardMode)
        {           
            // In Edit mode the method does nothing, so WizardResult is not set here in that case.
            if (wizardMode != WizardMode.Edit)
            {
                // The try wraps only the WizardResult assignment; if that throws, the result
                // becomes Fail and the full exception text goes into ErrorMessage, which raises
                // its own PropertyChanged.
                try
                {
                    // Set our results to Success.
                    this.WizardResult = WizardResult.Success;
                }
                catch (Exception exceptionObj)
                {
                    // Set our results to Failure.
                    this.WizardResult = WizardResult.Fail;

                    // Set the error message.
                    this.ErrorMessage = exceptionObj.ToString();
                }
            }
        }

        private void CreateConnectorInstance()
        {

        }

        private void UpdateConnectorInstance()
        {

        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string info)
        {
            // With no subscribers the event field is null, and this check turns the call into a
            // no-op instead of a NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
