/*
 * LINQ to SQL context for the alert tracking database. All constructors share one attribute-based
 * mapping. The context exposes the SCOMEvent table and a wrapper for the tracking stored
 * procedure.
 */
using System;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Reflection;
using Evtaria.Modules.MOMConnector.Properties;
using SqlServerStandIn;

namespace Evtaria.Modules.MOMConnector.Data
{
    [Database(Name = "MMEA")]
    public class SCOMDataContext : DataContext
    {
        /// <summary>
        /// Static, so mapping metadata is read from the attributes once and reused by every
        /// context.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();

        /// <summary>
        /// Takes its connection string from the application settings.
        /// </summary>
        public SCOMDataContext()
            : base(new SqlServerConnection(Settings.Default.MMEAConnectionString), mappingSource)
        {
            // Empty
        }

        public SCOMDataContext(string connection)
            : base(new SqlServerConnection(connection), mappingSource)
        {
            // Empty
        }

        public SCOMDataContext(IDbConnection connection)
            : base(connection, mappingSource)
        {
            // Empty
        }

        public SCOMDataContext(string connection, MappingSource mappingSource)
            : base(new SqlServerConnection(connection), mappingSource)
        {
            // Empty
        }

        public SCOMDataContext(IDbConnection connection, MappingSource mappingSource)
            : base(connection, mappingSource)
        {
            // Empty
        }

        public Table<SCOMEvent> SCOMEvents
        {
            // GetTable returns a queryable table; rows load only when a query is enumerated.
            get { return this.GetTable<SCOMEvent>(); }
        }

        [Function(Name = "dbo.sp_TrackScomEvent")]
        public int sp_TrackScomEvent([Parameter(Name = "Guid", DbType = "NVarChar(50)")] string guid, [Parameter(Name = "Timestamp", DbType = "DateTime")] System.Nullable<DateTime> timestamp, [Parameter(Name = "LastModifiedTime", DbType = "DateTime")] System.Nullable<DateTime> lastModifiedTime, [Parameter(Name = "Options", DbType = "Int")] System.Nullable<int> options)
        {
            // ExecuteMethodCall reads the Function and Parameter attributes of this method. The
            // arguments must keep the same order as the method's parameters.
            IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), guid, timestamp, lastModifiedTime, options);
            // Casts the procedure's integer return code.
            return ((int)(result.ReturnValue));
        }
    }
}
