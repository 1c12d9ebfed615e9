namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.RemoteActionsHistorys")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class RemoteActionsHistory : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _Name;
		
		private string _Command;
		
		private string _Arguments;
		
		private System.Nullable<int> _Options;
		
		private System.Nullable<int> _Type;
		
		private string _Description;
		
		private string _CreatedByProfName;
		
		private string _DefinitionName;
		
		private string _DefinitionDescription;
		
		private int _ExecutorType;
		
		private Evtaria.Models.RemoteActions.RemoteActionTypes _ActionType;
		
		private string _Location;
		
		private System.Nullable<int> _ActionID;
		
		private System.DateTime _Created;
		
		private System.Nullable<int> _CreatedBy;
		
		private System.Nullable<int> _ModuleServiceID;
		
		private EntityRef<ModuleService> _ModuleService;
		
		private EntityRef<RemoteAction> _RemoteAction;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		public RemoteActionsHistory()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Command", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string Command
		{
			get
			{
				return this._Command;
			}
			set
			{
				if ((this._Command != value))
				{
					this.SendPropertyChanging();
					this._Command = value;
					this.SendPropertyChanged("Command");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Arguments", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public string Arguments
		{
			get
			{
				return this._Arguments;
			}
			set
			{
				if ((this._Arguments != value))
				{
					this.SendPropertyChanging();
					this._Arguments = value;
					this.SendPropertyChanged("Arguments");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public System.Nullable<int> Type
		{
			get
			{
				return this._Type;
			}
			set
			{
				if ((this._Type != value))
				{
					this.SendPropertyChanging();
					this._Type = value;
					this.SendPropertyChanged("Type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedByProfName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public string CreatedByProfName
		{
			get
			{
				return this._CreatedByProfName;
			}
			set
			{
				if ((this._CreatedByProfName != value))
				{
					this.SendPropertyChanging();
					this._CreatedByProfName = value;
					this.SendPropertyChanged("CreatedByProfName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DefinitionName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public string DefinitionName
		{
			get
			{
				return this._DefinitionName;
			}
			set
			{
				if ((this._DefinitionName != value))
				{
					this.SendPropertyChanging();
					this._DefinitionName = value;
					this.SendPropertyChanged("DefinitionName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DefinitionDescription", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public string DefinitionDescription
		{
			get
			{
				return this._DefinitionDescription;
			}
			set
			{
				if ((this._DefinitionDescription != value))
				{
					this.SendPropertyChanging();
					this._DefinitionDescription = value;
					this.SendPropertyChanged("DefinitionDescription");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExecutorType", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
		public int ExecutorType
		{
			get
			{
				return this._ExecutorType;
			}
			set
			{
				if ((this._ExecutorType != value))
				{
					this.SendPropertyChanging();
					this._ExecutorType = value;
					this.SendPropertyChanged("ExecutorType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionType", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
		public Evtaria.Models.RemoteActions.RemoteActionTypes ActionType
		{
			get
			{
				return this._ActionType;
			}
			set
			{
				if ((this._ActionType != value))
				{
					this.SendPropertyChanging();
					this._ActionType = value;
					this.SendPropertyChanged("ActionType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Location", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
		public string Location
		{
			get
			{
				return this._Location;
			}
			set
			{
				if ((this._Location != value))
				{
					this.SendPropertyChanging();
					this._Location = value;
					this.SendPropertyChanged("Location");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=14)]
		public System.Nullable<int> ActionID
		{
			get
			{
				return this._ActionID;
			}
			set
			{
				if ((this._ActionID != value))
				{
					this.SendPropertyChanging();
					this._ActionID = value;
					this.SendPropertyChanged("ActionID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Created", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=15)]
		public System.DateTime Created
		{
			get
			{
				return this._Created;
			}
			set
			{
				if ((this._Created != value))
				{
					this.SendPropertyChanging();
					this._Created = value;
					this.SendPropertyChanged("Created");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedBy", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=16)]
		public System.Nullable<int> CreatedBy
		{
			get
			{
				return this._CreatedBy;
			}
			set
			{
				if ((this._CreatedBy != value))
				{
					this.SendPropertyChanging();
					this._CreatedBy = value;
					this.SendPropertyChanged("CreatedBy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleServiceID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=17)]
		public System.Nullable<int> ModuleServiceID
		{
			get
			{
				return this._ModuleServiceID;
			}
			set
			{
				if ((this._ModuleServiceID != value))
				{
					this.SendPropertyChanging();
					this._ModuleServiceID = value;
					this.SendPropertyChanged("ModuleServiceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ModuleService_RemoteActionsHistory", Storage="_ModuleService", ThisKey="ModuleServiceID", OtherKey="ID", IsForeignKey=true)]
		public ModuleService ModuleService
		{
			get
			{
				return this._ModuleService.Entity;
			}
			set
			{
				if (((this._ModuleService.Entity != value) || (this._ModuleService.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._ModuleService.Entity = value;
					if ((value != null))
					{
						this._ModuleServiceID = value.ID;
					}
					else
					{
						this._ModuleServiceID = null;
					}
					this.SendPropertyChanged("ModuleService");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RemoteAction_RemoteActionsHistory", Storage="_RemoteAction", ThisKey="ActionID", OtherKey="ID", IsForeignKey=true)]
		public RemoteAction RemoteAction
		{
			get
			{
				return this._RemoteAction.Entity;
			}
			set
			{
				if (((this._RemoteAction.Entity != value) || (this._RemoteAction.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._RemoteAction.Entity = value;
					if ((value != null))
					{
						this._ActionID = value.ID;
					}
					else
					{
						this._ActionID = null;
					}
					this.SendPropertyChanged("RemoteAction");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_RemoteActionsHistory", Storage="_MMPROFILE", ThisKey="CreatedBy", OtherKey="ID", IsForeignKey=true)]
		public MMPROFILE MMPROFILE
		{
			get
			{
				return this._MMPROFILE.Entity;
			}
			set
			{
				if (((this._MMPROFILE.Entity != value) || (this._MMPROFILE.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._MMPROFILE.Entity = value;
					if ((value != null))
					{
						this._CreatedBy = value.ID;
					}
					else
					{
						this._CreatedBy = null;
					}
					this.SendPropertyChanged("MMPROFILE");
				}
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
			this._ModuleService = default(EntityRef<ModuleService>);
			this._RemoteAction = default(EntityRef<RemoteAction>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
