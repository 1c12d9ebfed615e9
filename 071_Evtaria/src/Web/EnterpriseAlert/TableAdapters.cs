/*
 * Bundles three EventProvidersDataSet table adapters and keeps their connections aligned. One
 * ConnectionString assignment updates each adapter's Connection and also the DataAccess.EA
 * BaseDataManager connection, so both data paths change together.
 */
namespace Evtaria.Web.EnterpriseAlert {
    internal class TableAdapters {
        /// <summary>
        /// Holds the last value assigned through ConnectionString. It stays null until the setter
        /// runs.
        /// </summary>
        private System.String m_strConnectionString;

        #region Properties
        #region EventProvidersTableAdapter
        /// <summary>
        /// All adapters are created when the object is built, so the getters never return null and
        /// the setter can reach each Connection directly.
        /// </summary>
        private Evtaria.Web.EnterpriseAlert.EventProvidersDataSetTableAdapters.EventProvidersTableAdapter m_EventProvidersTableAdapter = new Evtaria.Web.EnterpriseAlert.EventProvidersDataSetTableAdapters.EventProvidersTableAdapter();

        public Evtaria.Web.EnterpriseAlert.EventProvidersDataSetTableAdapters.EventProvidersTableAdapter EventProvidersTableAdapter {
            get { return (this.m_EventProvidersTableAdapter); }
        }
        #endregion

        #region EventParametersTableAdapter
        private Evtaria.Web.EnterpriseAlert.EventProvidersDataSetTableAdapters.EventParametersTableAdapter m_EventParametersTableAdapter = new Evtaria.Web.EnterpriseAlert.EventProvidersDataSetTableAdapters.EventParametersTableAdapter();

        public Evtaria.Web.EnterpriseAlert.EventProvidersDataSetTableAdapters.EventParametersTableAdapter EventParametersTableAdapter {
            get { return (this.m_EventParametersTableAdapter); }
        }
        #endregion

        #region MMPROFILESTableAdapter
        private Evtaria.Web.EnterpriseAlert.EventProvidersDataSetTableAdapters.MMPROFILESTableAdapter m_MMPROFILESTableAdapter = new Evtaria.Web.EnterpriseAlert.EventProvidersDataSetTableAdapters.MMPROFILESTableAdapter();

        public Evtaria.Web.EnterpriseAlert.EventProvidersDataSetTableAdapters.MMPROFILESTableAdapter MMPROFILESTableAdapter {
            get { return (this.m_MMPROFILESTableAdapter); }
        }
        #endregion

        #region ConnectionString
        public System.String ConnectionString {
            get { return (m_strConnectionString); }
            // The value is stored first and then copied into each adapter's Connection. A later
            // read of ConnectionString returns the same string the adapters were given.
            set {
				m_strConnectionString = value;
				m_EventProvidersTableAdapter.Connection.ConnectionString = value;
                m_EventParametersTableAdapter.Connection.ConnectionString = value;
                this.MMPROFILESTableAdapter.Connection.ConnectionString = value;
                // The same value also goes to BaseDataManager.SetDatabaseConnection with true, so
                // one assignment reconfigures the DataAccess.EA layer as well as the adapters.
                Evtaria.DataAccess.EA.BaseDataManager.SetDatabaseConnection(value, true);
            }
        }
        #endregion
        #endregion
    }
}
