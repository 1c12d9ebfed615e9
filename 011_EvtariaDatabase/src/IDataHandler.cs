/*
 * Describes a result holder that DatabaseHelper.ExecuteSQLQuery fills: it supplies the target
 * DataTable, the adapter whose SelectCommand gets replaced, and the paging parameters.
 */
using System.Data;
using System.Data.Odbc;

namespace Evtaria.Database
{
	/// <summary>
	///  An interface that should be implemented by any data storage class that 
	///  requires the results of a paginated query.
	/// </summary>
	public interface IDataHandler
	{
		DataTable GetDataTable();

		OdbcDataAdapter DataAdpter
		{
			get;
		}

		PagedDBQueryParams PagedQueryParams
		{
			get;
		}
	}
}
