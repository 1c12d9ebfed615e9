namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
	using System;
	using System.Web;
	using Xml = Evtaria.Xml;
	using System.Xml;
	using System.Data.SqlClient;
	using System.Data;
	using System.Reflection;

	public class RoutingInfo
	{
		#region properties

		private string m_strRoute;
		/// <summary>
		/// Returns the value set explicitly if there is one, otherwise the address built from
		/// RouteRow.NAME, and null when neither is present.
		/// </summary>
		public string Route
		{
			get
			{
				if ( m_strRoute != null )
				{
					return m_strRoute;
				}
				else if ( RouteRow != null )
				{
					return RoutingManager.Instance.FormatAddress( RouteRow.NAME );
				}
				else
				{
					return null;
				}
			}
			set
			{
				m_strRoute = value;
			}
		}

		public RoutingData.MMROUTINGRow RouteRow
		{
			get;
			set;
		}

		#endregion
	}

	public class RoutingManager
	{
		#region properties

		/// <summary>the default address for the service configuration page</summary>
		public const string DEFAULT_ADDRESS = "/Routing";

		/// <summary>
		/// Created once by the static initializer, so all callers share this instance, its table
		/// adapter and the connection string set on it.
		/// </summary>
		private static RoutingManager m_instance = new RoutingManager();
		/// <summary>singleton pattern, only one instance is necessary, because it communicates with the config module</summary>
		internal static RoutingManager Instance
		{
			get { return m_instance; }
		}

		private TableAdapters m_TableAdapters = new TableAdapters();

		#endregion

		#region interface

#pragma warning disable 1591
		protected RoutingManager()
		{
		}
#pragma warning restore 1591

		/// <summary>
		/// Sets and gets the database parameters. (connectionstring) set by HTTP-Module.
		/// </summary>
		internal string DBConnectionString
		{
			get
			{
				return m_TableAdapters.DBConnectionString;
			}
			// Also replaces the connection string of the routing adapter's connection, so queries
			// made after this use the new value.
			set
			{
				m_TableAdapters.DBConnectionString = value;
			}
		}

		/// <summary>
		/// Formats the name properly
		/// </summary>
		/// <param name="strRouteName">The plain, unformatted name of the route</param>
		/// <returns>the address of the route</returns>
		public string FormatAddress( string strRouteName )
		{
			// The name is inserted as is, so "Main" gives "/Routing/Main".
			return string.Format( "{0}/{1}", DEFAULT_ADDRESS, strRouteName );
		}

		/// <summary>
		/// Formats the name for display;
		/// </summary>
		/// <param name="drRoute">the representation of the route</param>
		/// <returns>the display string</returns>
		public string FormatText( RoutingData.MMROUTINGRow drRoute )
		{
			return drRoute.NAME;
		}

		/// <summary>
		/// Gets all Routes
		/// </summary>
		/// <returns>DataTable of MMROUTINGs</returns>
		public RoutingData.MMROUTINGDataTable GetRoutes()
		{
			return m_TableAdapters.RoutingTableAdapter.GetData();
		}

		/// <summary>
		/// Gets a distinct list of all Routes
		/// </summary>
		/// <returns>DataTable of distinct MMROUTINGs</returns>
		public RoutingData.MMROUTINGDataTable GetDistinctRoutes()
		{
			return m_TableAdapters.RoutingTableAdapter.GetDistinctRoutes();
		}

		/// <summary>
		/// Gets the Route of an item by the item's module address
		/// </summary>
		/// <param name="strModuleAddress">the module address of the item</param>
		/// <returns>the Route</returns>
		public RoutingData.MMROUTINGRow GetRouteByAddress( string strModuleAddress )
		{
			// Returns null unless the module name is "routing" in any casing, the service name is
			// neither empty nor "/", and a row matches it. When several rows match, the first one
			// is returned.
			string strModuleName = Xml.CXMLMessage.GetModuleName( strModuleAddress );
			if ( string.IsNullOrEmpty( strModuleName ) )
			{
				return null;
			}

			if ( strModuleName.Equals( "routing", StringComparison.InvariantCultureIgnoreCase ) )
			{
				string strServiceName = Xml.CXMLMessage.GetServiceName( strModuleAddress );
				if ( string.IsNullOrEmpty( strServiceName ) || strServiceName.Equals( "/" ) )
				{
					return null;
				}

				RoutingData.MMROUTINGDataTable dtRoutes = m_TableAdapters.RoutingTableAdapter.GetDataByName( strServiceName );
				if ( dtRoutes.Count == 0 )
				{
					return null;
				}

				return dtRoutes[ 0 ];
			}
			else
			{
				return null;
			}
		
		}
		#endregion

		#region tabelAdapters

		private class TableAdapters
		{
			#region private instances

			private string m_strDBConnectionString;
			RoutingDataTableAdapters.MMROUTINGTableAdapter m_routingTableAdapter = new RoutingDataTableAdapters.MMROUTINGTableAdapter();

			#region properties
			internal string DBConnectionString
			{
				set
				{
					m_strDBConnectionString = value;
					// Keeps the adapter's connection in step with the stored value. The getter
					// returns the stored copy, not the connection's own string.
					m_routingTableAdapter.Connection.ConnectionString = value;
				}
				get
				{
					return m_strDBConnectionString;
				}
			}

			internal RoutingDataTableAdapters.MMROUTINGTableAdapter RoutingTableAdapter
			{
				get { return m_routingTableAdapter; }
			}
			#endregion
		}
		#endregion
		#endregion
	}
}
