namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ModuleConfigurationUpdates")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class ModuleConfigurationUpdate : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _ServerID;
		
		private System.Nullable<int> _ModuleID;
		
		private string _Configuration;
		
		private System.Nullable<System.DateTime> _TimeStamp;
		
		private System.Nullable<int> _Options;
		
		private string _Status;
		
		private int _StatusCode;
		
		private EntityRef<Instance> _Instance;
		
		private EntityRef<Module> _Module;
		
		private EntitySet<ModuleConfigurationUpdateFile> _ModuleConfigurationUpdateFiles;
		
		public ModuleConfigurationUpdate()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public int ServerID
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public System.Nullable<int> ModuleID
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Configuration", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public string Configuration
		{
			get
			{
				return this._Configuration;
			}
			set
			{
				if ((this._Configuration != value))
				{
					this.SendPropertyChanging();
					this._Configuration = value;
					this.SendPropertyChanged("Configuration");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeStamp", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public System.Nullable<System.DateTime> TimeStamp
		{
			get
			{
				return this._TimeStamp;
			}
			set
			{
				if ((this._TimeStamp != value))
				{
					this.SendPropertyChanging();
					this._TimeStamp = value;
					this.SendPropertyChanged("TimeStamp");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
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
		[global::System.Runtime.Serialization.DataMember(Order=8)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Instance_ModuleConfigurationUpdate", Storage="_Instance", ThisKey="ServerID", OtherKey="ID", IsForeignKey=true)]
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
						this._ServerID = default(int);
					}
					this.SendPropertyChanged("Instance");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Module_ModuleConfigurationUpdate", Storage="_Module", ThisKey="ModuleID", OtherKey="ID", IsForeignKey=true)]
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
					else
					{
						this._ModuleID = null;
					}
					this.SendPropertyChanged("Module");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ModuleConfigurationUpdate_ModuleConfigurationUpdateFile", Storage="_ModuleConfigurationUpdateFiles", ThisKey="ID", OtherKey="ConfigurationUpdateID")]
		public EntitySet<ModuleConfigurationUpdateFile> ModuleConfigurationUpdateFiles
		{
			get
			{
				return this._ModuleConfigurationUpdateFiles;
			}
			set
			{
				this._ModuleConfigurationUpdateFiles.Assign(value);
			}
		}
		
		/// <summary>
		/// The status is stored as its number and its text.
		/// </summary>
		public void SetStatus(Evtaria.Modules.ModuleConfigurationUpdateStatus status, string strStatus)
		{
			this.StatusCode = (int)status;
			this.Status = strStatus;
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
			this._ModuleConfigurationUpdateFiles = new EntitySet<ModuleConfigurationUpdateFile>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
