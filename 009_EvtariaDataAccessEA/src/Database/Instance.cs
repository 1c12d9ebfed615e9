namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Instances")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class Instance : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _HostName;
		
		private string _Status;
		
		private System.DateTime _LastAliveTimestamp;
		
		private int _StatusInt;
		
		private string _PublicKey;
		
		private System.Nullable<int> _Options;
		
		private EntitySet<CloudTeamConfiguration> _CloudTeamConfigurations;
		
		private EntitySet<ModuleWCFEndpoint> _ModuleWCFEndpoints;
		
		private EntitySet<SystemStatus> _SystemStatus;
		
		public Instance()
		{
			this.Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[global::System.Runtime.Serialization.DataMember(Order=1)]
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
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HostName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public string HostName
		{
			get
			{
				return this._HostName;
			}
			set
			{
				if ((this._HostName != value))
				{
					this.SendPropertyChanging();
					this._HostName = value;
					this.SendPropertyChanged("HostName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string Status
		{
			get
			{
				return this._Status;
			}
			set
			{
				if ((this._Status != value))
				{
					this.SendPropertyChanging();
					this._Status = value;
					this.SendPropertyChanged("Status");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastAliveTimestamp", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public System.DateTime LastAliveTimestamp
		{
			get
			{
				return this._LastAliveTimestamp;
			}
			set
			{
				if ((this._LastAliveTimestamp != value))
				{
					this.SendPropertyChanging();
					this._LastAliveTimestamp = value;
					this.SendPropertyChanged("LastAliveTimestamp");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusInt", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public int StatusInt
		{
			get
			{
				return this._StatusInt;
			}
			set
			{
				if ((this._StatusInt != value))
				{
					this.SendPropertyChanging();
					this._StatusInt = value;
					this.SendPropertyChanged("StatusInt");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PublicKey", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public string PublicKey
		{
			get
			{
				return this._PublicKey;
			}
			set
			{
				if ((this._PublicKey != value))
				{
					this.SendPropertyChanging();
					this._PublicKey = value;
					this.SendPropertyChanged("PublicKey");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public System.Nullable<int> Options
		{
			get
			{
				return this._Options;
			}
			set
			{
				if ((this._Options != value))
				{
					this.SendPropertyChanging();
					this._Options = value;
					this.SendPropertyChanged("Options");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Instance_CloudTeamConfiguration", Storage="_CloudTeamConfigurations", ThisKey="ID", OtherKey="ServerID")]
		public EntitySet<CloudTeamConfiguration> CloudTeamConfigurations
		{
			get
			{
				return this._CloudTeamConfigurations;
			}
			set
			{
				this._CloudTeamConfigurations.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Instance_ModuleWCFEndpoint", Storage="_ModuleWCFEndpoints", ThisKey="ID", OtherKey="ServerID")]
		public EntitySet<ModuleWCFEndpoint> ModuleWCFEndpoints
		{
			get
			{
				return this._ModuleWCFEndpoints;
			}
			set
			{
				this._ModuleWCFEndpoints.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Instance_SystemStatus", Storage="_SystemStatus", ThisKey="ID", OtherKey="InstanceID")]
		public EntitySet<SystemStatus> SystemStatus
		{
			get
			{
				return this._SystemStatus;
			}
			set
			{
				this._SystemStatus.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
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
		
		private void Initialize()
		{
			this._CloudTeamConfigurations = new EntitySet<CloudTeamConfiguration>();
			this._ModuleWCFEndpoints = new EntitySet<ModuleWCFEndpoint>();
			this._SystemStatus = new EntitySet<SystemStatus>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
