#pragma warning disable 1591

namespace Evtaria.Modules.BMCBPPMConnector.Data
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="MMEA_Local")]
	public class BMCBPPMDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		public BMCBPPMDataContext() : 
				base(new global::SqlServerStandIn.SqlServerConnection(global::Evtaria.Modules.BMCBPPMConnector.Properties.Settings.Default.MMEAConnectionString), mappingSource)
		{
		}
		
		public BMCBPPMDataContext(string connection) : 
				base(new global::SqlServerStandIn.SqlServerConnection(connection), mappingSource)
		{
		}
		
		public BMCBPPMDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public BMCBPPMDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(new global::SqlServerStandIn.SqlServerConnection(connection), mappingSource)
		{
		}
		
		public BMCBPPMDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public System.Data.Linq.Table<BMCBPPMEvent> BMCBPPMEvents
		{
			get
			{
				return this.GetTable<BMCBPPMEvent>();
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.BMCBPPMEvents")]
	public partial class BMCBPPMEvent : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _EventID;
		
		private string _ServiceName;
		
		private System.DateTime _InsertTimestamp;
		
		public BMCBPPMEvent()
		{
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				if ((this._ID != value))
				{
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventID", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		public string EventID
		{
			get
			{
				return this._EventID;
			}
			set
			{
				if ((this._EventID != value))
				{
					this.OnEventIDChanging(value);
					this.SendPropertyChanging();
					this._EventID = value;
					this.SendPropertyChanged("EventID");
					this.OnEventIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceName", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		public string ServiceName
		{
			get
			{
				return this._ServiceName;
			}
			set
			{
				if ((this._ServiceName != value))
				{
					this.OnServiceNameChanging(value);
					this.SendPropertyChanging();
					this._ServiceName = value;
					this.SendPropertyChanged("ServiceName");
					this.OnServiceNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InsertTimestamp", DbType="DateTime NOT NULL")]
		public System.DateTime InsertTimestamp
		{
			get
			{
				return this._InsertTimestamp;
			}
			set
			{
				if ((this._InsertTimestamp != value))
				{
					this.OnInsertTimestampChanging(value);
					this.SendPropertyChanging();
					this._InsertTimestamp = value;
					this.SendPropertyChanged("InsertTimestamp");
					this.OnInsertTimestampChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		partial void OnCreated();
		
		partial void OnIDChanging(int value);
		
		partial void OnIDChanged();
		
		partial void OnEventIDChanging(string value);
		
		partial void OnEventIDChanged();
		
		partial void OnServiceNameChanging(string value);
		
		partial void OnServiceNameChanged();
		
		partial void OnInsertTimestampChanging(System.DateTime value);
		
		partial void OnInsertTimestampChanged();
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}

#pragma warning restore 1591
