namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Linq;
	using System.Reflection;
	using SqlServerStandIn;

	/// <summary>
	/// The LINQ to SQL context of the MMEA database. It is built on a connection of the SQL Server
	/// stand-in, so the connection string that BaseDataManager.SetDatabaseConnection stores is the
	/// one that reaches the database.
	/// </summary>
	public partial class MMEADataContext : System.Data.Linq.DataContext
	{
		
		public static readonly MappingSource SharedMappingSource = new AttributeMappingSource();
		
		public MMEADataContext() : 
				this(BaseDataManager.SqlConnectionString, SharedMappingSource)
		{
		}
		
		public MMEADataContext(string connection, MappingSource mappingSource) : 
				base(new SqlServerConnection(connection), mappingSource)
		{
		}
	}
}
