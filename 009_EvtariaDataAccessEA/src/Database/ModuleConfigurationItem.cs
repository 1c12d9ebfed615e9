namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ModuleConfigurationItems")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class ModuleConfigurationItem : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _ModuleID;
		
		private System.Nullable<int> _ServerID;
		
		private string _ServiceID;
		
		private string _Status;
		
		private int _StatusCode;
		
		private int _ErrorCode;
		
		private string _StatusDescription;
		
		private string _StatusDescription_DE;
		
		private int _QueueStatus;
		
		private System.DateTime _LastStatusUpdate;
		
		private System.Nullable<int> _Options;
		
		private string _Name;
		
		private bool _IsActive;
		
		private bool _UpdateFiles;
		
		private EntityRef<Instance> _Instance;
		
		private EntityRef<Module> _Module;
		
		private EntitySet<ModuleConfigurationItemFile> _ModuleConfigurationItemFiles;
		
		public ModuleConfigurationItem()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public int ModuleID
		{
			get
			{
				return this._ModuleID;
			}
			set
			{
				if ((this._ModuleID != value))
				{
					this.SendPropertyChanging();
					this._ModuleID = value;
					this.SendPropertyChanged("ModuleID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public System.Nullable<int> ServerID
		{
			get
			{
				return this._ServerID;
			}
			set
			{
				if ((this._ServerID != value))
				{
					this.SendPropertyChanging();
					this._ServerID = value;
					this.SendPropertyChanged("ServerID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public string ServiceID
		{
			get
			{
				return this._ServiceID;
			}
			set
			{
				if ((this._ServiceID != value))
				{
					this.SendPropertyChanging();
					this._ServiceID = value;
					this.SendPropertyChanged("ServiceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusCode", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public int StatusCode
		{
			get
			{
				return this._StatusCode;
			}
			set
			{
				if ((this._StatusCode != value))
				{
					this.SendPropertyChanging();
					this._StatusCode = value;
					this.SendPropertyChanged("StatusCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ErrorCode", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public int ErrorCode
		{
			get
			{
				return this._ErrorCode;
			}
			set
			{
				if ((this._ErrorCode != value))
				{
					this.SendPropertyChanging();
					this._ErrorCode = value;
					this.SendPropertyChanged("ErrorCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusDescription", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public string StatusDescription
		{
			get
			{
				return this._StatusDescription;
			}
			set
			{
				if ((this._StatusDescription != value))
				{
					this.SendPropertyChanging();
					this._StatusDescription = value;
					this.SendPropertyChanged("StatusDescription");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusDescription_DE", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public string StatusDescription_DE
		{
			get
			{
				return this._StatusDescription_DE;
			}
			set
			{
				if ((this._StatusDescription_DE != value))
				{
					this.SendPropertyChanging();
					this._StatusDescription_DE = value;
					this.SendPropertyChanged("StatusDescription_DE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_QueueStatus", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public int QueueStatus
		{
			get
			{
				return this._QueueStatus;
			}
			set
			{
				if ((this._QueueStatus != value))
				{
					this.SendPropertyChanging();
					this._QueueStatus = value;
					this.SendPropertyChanged("QueueStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastStatusUpdate", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
		public System.DateTime LastStatusUpdate
		{
			get
			{
				return this._LastStatusUpdate;
			}
			set
			{
				if ((this._LastStatusUpdate != value))
				{
					this.SendPropertyChanging();
					this._LastStatusUpdate = value;
					this.SendPropertyChanged("LastStatusUpdate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsActive", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=14)]
		public bool IsActive
		{
			get
			{
				return this._IsActive;
			}
			set
			{
				if ((this._IsActive != value))
				{
					this.SendPropertyChanging();
					this._IsActive = value;
					this.SendPropertyChanged("IsActive");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UpdateFiles", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=15)]
		public bool UpdateFiles
		{
			get
			{
				return this._UpdateFiles;
			}
			set
			{
				if ((this._UpdateFiles != value))
				{
					this.SendPropertyChanging();
					this._UpdateFiles = value;
					this.SendPropertyChanged("UpdateFiles");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Instance_ModuleConfigurationItem", Storage="_Instance", ThisKey="ServerID", OtherKey="ID", IsForeignKey=true)]
		public Instance Instance
		{
			get
			{
				return this._Instance.Entity;
			}
			set
			{
				if (((this._Instance.Entity != value) || (this._Instance.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._Instance.Entity = value;
					if ((value != null))
					{
						this._ServerID = value.ID;
					}
					else
					{
						this._ServerID = null;
					}
					this.SendPropertyChanged("Instance");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Module_ModuleConfigurationItem", Storage="_Module", ThisKey="ModuleID", OtherKey="ID", IsForeignKey=true)]
		public Module Module
		{
			get
			{
				return this._Module.Entity;
			}
			set
			{
				if (((this._Module.Entity != value) || (this._Module.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._Module.Entity = value;
					if ((value != null))
					{
						this._ModuleID = value.ID;
					}
					this.SendPropertyChanged("Module");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ModuleConfigurationItem_ModuleConfigurationItemFile", Storage="_ModuleConfigurationItemFiles", ThisKey="ID", OtherKey="ModuleConfigurationItemID")]
		public EntitySet<ModuleConfigurationItemFile> ModuleConfigurationItemFiles
		{
			get
			{
				return this._ModuleConfigurationItemFiles;
			}
			set
			{
				this._ModuleConfigurationItemFiles.Assign(value);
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
			this._Instance = default(EntityRef<Instance>);
			this._Module = default(EntityRef<Module>);
			this._ModuleConfigurationItemFiles = new EntitySet<ModuleConfigurationItemFile>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
