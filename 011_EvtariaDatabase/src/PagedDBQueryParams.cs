/*
 * Carries the inner SQL, the order-by column and the sort direction for one paged query. Asc is
 * nullable, so null stands for a direction that has not been chosen.
 */
namespace Evtaria.Database
{
	/// <summary>
	/// Used for retrieval of database records for a paginated datagrid.
	/// </summary>
	public class PagedDBQueryParams
	{
		public PagedDBQueryParams()
		{
		}

		string m_strInnerSQL;

		public string InnerSQL
		{
			get{ return m_strInnerSQL; }
			set{ m_strInnerSQL = value; }
		}

		string m_strOrderBy;

		public string OrderBy
		{
			get{ return m_strOrderBy; }
			set{ m_strOrderBy = value; }
		}
    
		bool? m_bAsc;

		public bool? Asc
		{
			get { return m_bAsc;}
			set { m_bAsc = value; }
		}

	}
}
