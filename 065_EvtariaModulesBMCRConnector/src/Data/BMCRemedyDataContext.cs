/*
 * LINQ to SQL context exposing BMCREvent rows through BMCREvents. Constructors given a string wrap
 * it in a SqlServerConnection, and the parameterless one reads MMEAConnectionString from
 * application settings. Every overload calls the OnCreated hook.
 */
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Evtaria.Modules.BMCRConnector.Properties;
using SqlServerStandIn;

namespace Evtaria.Modules.BMCRConnector.Data
{
    [global::System.Data.Linq.Mapping.DatabaseAttribute(Name = "MMEA_Dev")]
    public partial class BMCRemedyDataContext : System.Data.Linq.DataContext
    {
        /// <summary>
        /// Shared by every context built without an explicit mapping source, so they all use one
        /// attribute mapping.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();

        #region Extensibility Method Definitions
        partial void OnCreated();
        #endregion

        public BMCRemedyDataContext() :
                base(new SqlServerConnection(Settings.Default.MMEAConnectionString), mappingSource)
        {
            OnCreated();
        }

        public BMCRemedyDataContext(string connection) :
                base(new SqlServerConnection(connection), mappingSource)
        {
            OnCreated();
        }

        public BMCRemedyDataContext(IDbConnection connection) :
                base(connection, mappingSource)
        {
            OnCreated();
        }

        public BMCRemedyDataContext(string connection, MappingSource mappingSource) :
                base(new SqlServerConnection(connection), mappingSource)
        {
            OnCreated();
        }

        public BMCRemedyDataContext(IDbConnection connection, MappingSource mappingSource) :
                base(connection, mappingSource)
        {
            OnCreated();
        }

        public Table<BMCREvent> BMCREvents
        {
            get
            {
                return this.GetTable<BMCREvent>();
            }
        }
    }
}
