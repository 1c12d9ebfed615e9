/*
 * Derives page bounds for a paged query from a page size, a zero-based page index and a total
 * record count. Each setter recomputes the values that depend on it the moment it runs, so the
 * order of assignment matters: set MaxRecordsPerPage first, then TotalRecordCount or PageIndex,
 * then RecordCount. With 10 per page, PageIndex 2 gives RecordsFrom 21, and RecordCount 5 then
 * gives RecordsTo 25.
 */
namespace Evtaria.Database
{
    /// <summary>
    /// Paginated Query Helper
    /// </summary>
	public class DataPaging
	{
        #region Members

		protected const int MAX_RECORDS_PER_PAGE = 10;

		long m_lPageIndex;

		/// <summary>
		/// Stays -1 until a total is assigned; a total of 0 also produces -1.
		/// </summary>
		long m_lLastPageIndex = -1;

		long m_lTotalRecordCount;

		long m_lRecordsFrom;

		long m_lRecordsTo;

		long m_lRecordCount;
		#endregion

        #region Properties

		public long PageIndex 
		{ 
			get
			{
				return m_lPageIndex;
			}
			set
			{
				// -1 is mapped to page 0, so clamping against an empty result (LastPageIndex -1)
				// still leaves RecordsFrom at 1 instead of -9.
				if (value == -1)
				{
					m_lPageIndex = 0;
				}
				else
				{
					m_lPageIndex = value;
				}
				// RecordsFrom is one-based: page 0 starts at record 1 and page 3 at record 31 with
				// 10 per page.
				RecordsFrom = MaxRecordsPerPage * m_lPageIndex + 1;
			}
		}

		public long LastPageIndex 
		{ 
			get
			{
				return m_lLastPageIndex;
			}
			set
			{
				m_lLastPageIndex = value;
				// Pulls the current page back when it lies past the new last page; this also
				// recomputes RecordsFrom through the PageIndex setter.
				if (PageIndex > m_lLastPageIndex)
				{
					PageIndex = m_lLastPageIndex;
				}
			}
		}

		public long TotalRecordCount 
		{ 
			get
			{
				return m_lTotalRecordCount;
			}
			set
			{
				m_lTotalRecordCount  = value;
				// A partial last page adds a page. With 10 per page, 25 records give 25/10 = 2,
				// and 30 records give 30/10 - 1 = 2.
				if (m_lTotalRecordCount % MaxRecordsPerPage > 0)
				{
					LastPageIndex = System.Math.Abs( m_lTotalRecordCount / MaxRecordsPerPage);
				}
				else
				{
					LastPageIndex =System.Math.Abs( m_lTotalRecordCount / MaxRecordsPerPage) - 1;
				}
			}
		}

		public long RecordsFrom 
		{ 
			get
			{
				return m_lRecordsFrom;
			}
			set
			{
				m_lRecordsFrom = value;
			}
		}

		public long RecordsTo 
		{ 
			get
			{
				return m_lRecordsTo;
			}
			set
			{
				m_lRecordsTo = value;
			}
		}

		public long RecordCount 
		{ 
			get
			{
				return m_lRecordCount;
			}
			set
			{
				m_lRecordCount = value;
				// Reads RecordsFrom as it stands, so PageIndex has to be set before RecordCount.
				// For example, RecordsFrom 21 with 5 rows gives 25.
				RecordsTo = RecordsFrom - 1 + m_lRecordCount;
			}
		}

		public long MaxRecordsPerPage 
		{ 
			get
			{
				return m_lMaxRecordsPerPage;
			}
			set
			{
				m_lMaxRecordsPerPage = value;
			}
		}

		/// <summary>
		/// Starts at MAX_RECORDS_PER_PAGE. Changing it later does not recompute RecordsFrom or
		/// LastPageIndex until their setters run again.
		/// </summary>
		long m_lMaxRecordsPerPage = MAX_RECORDS_PER_PAGE;

        #endregion

        #region Methods

		public DataPaging()
		{


		}


		#endregion
		
	}
}
