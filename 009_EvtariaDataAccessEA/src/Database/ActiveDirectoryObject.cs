namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ActiveDirectoryObjects")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class ActiveDirectoryObject : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private short _ObjectType;
		
		private System.Nullable<int> _ObjectID;
		
		private string _Guid;
		
		private string _DistinguishedName;
		
		private int _Options;
		
		private string _Name;
		
		private string _EmployeeID;
		
		private int _SyncCount;
		
		private string _SecurityID;
		
		private EntitySet<SubscriptionTeamMemberShip> _SubscriptionTeamMemberShips;
		
		public ActiveDirectoryObject()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectType", DbType="SmallInt NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public short ObjectType
		{
			get
			{
				return this._ObjectType;
			}
			set
			{
				if ((this._ObjectType != value))
				{
					this.SendPropertyChanging();
					this._ObjectType = value;
					this.SendPropertyChanged("ObjectType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public System.Nullable<int> ObjectID
		{
			get
			{
				return this._ObjectID;
			}
			set
			{
				if ((this._ObjectID != value))
				{
					this.SendPropertyChanging();
					this._ObjectID = value;
					this.SendPropertyChanged("ObjectID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Guid", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public string Guid
		{
			get
			{
				return this._Guid;
			}
			set
			{
				if ((this._Guid != value))
				{
					this.SendPropertyChanging();
					this._Guid = value;
					this.SendPropertyChanged("Guid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DistinguishedName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public string DistinguishedName
		{
			get
			{
				return this._DistinguishedName;
			}
			set
			{
				if ((this._DistinguishedName != value))
				{
					this.SendPropertyChanging();
					this._DistinguishedName = value;
					this.SendPropertyChanged("DistinguishedName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public int Options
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmployeeID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public string EmployeeID
		{
			get
			{
				return this._EmployeeID;
			}
			set
			{
				if ((this._EmployeeID != value))
				{
					this.SendPropertyChanging();
					this._EmployeeID = value;
					this.SendPropertyChanged("EmployeeID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SyncCount", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public int SyncCount
		{
			get
			{
				return this._SyncCount;
			}
			set
			{
				if ((this._SyncCount != value))
				{
					this.SendPropertyChanging();
					this._SyncCount = value;
					this.SendPropertyChanged("SyncCount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SecurityID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public string SecurityID
		{
			get
			{
				return this._SecurityID;
			}
			set
			{
				if ((this._SecurityID != value))
				{
					this.SendPropertyChanging();
					this._SecurityID = value;
					this.SendPropertyChanged("SecurityID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ActiveDirectoryObject_SubscriptionTeamMemberShip", Storage="_SubscriptionTeamMemberShips", ThisKey="ID", OtherKey="ActiveDirectoryObjectID")]
		public EntitySet<SubscriptionTeamMemberShip> SubscriptionTeamMemberShips
		{
			get
			{
				return this._SubscriptionTeamMemberShips;
			}
			set
			{
				this._SubscriptionTeamMemberShips.Assign(value);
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
			this._SubscriptionTeamMemberShips = new EntitySet<SubscriptionTeamMemberShip>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
