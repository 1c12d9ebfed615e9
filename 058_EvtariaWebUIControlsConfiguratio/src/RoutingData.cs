namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
	using System.Data;

	/// <summary>
	/// Typed table of the routes (MMROUTINGS); RoutingDataTableAdapters fills it.
	/// </summary>
	public partial class RoutingData : DataSet
	{
		public class MMROUTINGDataTable : DataTable
		{
			public MMROUTINGDataTable() : base("MMROUTINGS") { }

			public int Count
			{
				get { return Rows.Count; }
			}

			public MMROUTINGRow this[int index]
			{
				get { return (MMROUTINGRow)Rows[index]; }
			}

			public System.Collections.IEnumerator GetEnumerator()
			{
				return Rows.GetEnumerator();
			}

			protected override System.Type GetRowType() { return typeof(MMROUTINGRow); }

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MMROUTINGRow(builder); }
		}

		public class MMROUTINGRow : DataRow
		{
			internal MMROUTINGRow(DataRowBuilder builder) : base(builder) { }

			public string NAME { get { return IsNull("NAME") ? null : (string)this["NAME"]; } }

			public string MSGTYPE { get { return IsNull("MSGTYPE") ? null : (string)this["MSGTYPE"]; } }
		}
	}
}

namespace Evtaria.Web.UI.Controls.ConfigurationControl.RoutingDataTableAdapters
{
	using System.Data.Odbc;

	using Evtaria.Web.UI.Controls.ConfigurationControl.Properties;

	/// <summary>
	/// Reads the routes over ODBC; the connection starts on the control's settings and the routing
	/// manager sets the portal's connection string on it.
	/// </summary>
	public class MMROUTINGTableAdapter
	{
		private OdbcConnection m_connection = new OdbcConnection(Settings.Default.MMXSP70ConnectionString1);

		public OdbcConnection Connection
		{
			get { return m_connection; }
		}

		public RoutingData.MMROUTINGDataTable GetData()
		{
			return Fill("SELECT ID, NAME, MSGTYPE, PREFIX, SERVICE, ServiceID, PRIORITY, OPTIONS, STATUS FROM MMROUTINGS");
		}

		public RoutingData.MMROUTINGDataTable GetDistinctRoutes()
		{
			return Fill("SELECT NAME, MIN(MSGTYPE) AS MSGTYPE FROM MMROUTINGS GROUP BY NAME ORDER BY NAME");
		}

		public RoutingData.MMROUTINGDataTable GetDataByName(string strName)
		{
			return Fill("SELECT ID, NAME, MSGTYPE, PREFIX, SERVICE, ServiceID, PRIORITY, OPTIONS, STATUS FROM MMROUTINGS WHERE NAME = ?", strName);
		}

		private RoutingData.MMROUTINGDataTable Fill(string strSql, params object[] aParams)
		{
			RoutingData.MMROUTINGDataTable table = new RoutingData.MMROUTINGDataTable();
			OdbcCommand command = new OdbcCommand(strSql, m_connection);
			foreach (object param in aParams)
				command.Parameters.Add(new OdbcParameter() { Value = param });
			using (OdbcDataAdapter adapter = new OdbcDataAdapter(command))
			{
				adapter.Fill(table);
			}
			return table;
		}
	}
}
