namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.RemoteActionDefinitions")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class RemoteActionDefinition : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private bool _CreateIncident;
		
		private Evtaria.Models.RemoteActions.RemoteActionStatus _ActionStatus;
		
		private string _Name;
		
		private string _Description;
		
		private System.Nullable<int> _Options;
		
		private System.Nullable<int> _ServerID;
		
		private int _Type;
		
		private string _Location;
		
		private System.Nullable<int> _Status;
		
		private string _ReferenceID;
		
		private string _Command;
		
		private string _Arguments;
		
		private string _ExecutionData;
		
		private string _ServiceID;
		
		private System.Nullable<int> _ModuleID;
		
		private string _ModuleService;
		
		private EntityRef<Module> _Module;
		
		private EntitySet<RemoteActionDefinitionParameter> _RemoteActionDefinitionParameters;
		
		private EntitySet<RemoteAction> _RemoteActions;
		
		public RemoteActionDefinition()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreateIncident", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public bool CreateIncident
		{
			get
			{
				return this._CreateIncident;
			}
			set
			{
				if ((this._CreateIncident != value))
				{
					this.SendPropertyChanging();
					this._CreateIncident = value;
					this.SendPropertyChanged("CreateIncident");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionStatus", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public Evtaria.Models.RemoteActions.RemoteActionStatus ActionStatus
		{
			get
			{
				return this._ActionStatus;
			}
			set
			{
				if ((this._ActionStatus != value))
				{
					this.SendPropertyChanging();
					this._ActionStatus = value;
					this.SendPropertyChanged("ActionStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public int Type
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Location", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public System.Nullable<int> Status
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReferenceID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
		public string ReferenceID
		{
			get
			{
				return this._ReferenceID;
			}
			set
			{
				if ((this._ReferenceID != value))
				{
					this.SendPropertyChanging();
					this._ReferenceID = value;
					this.SendPropertyChanged("ReferenceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Command", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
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
		[global::System.Runtime.Serialization.DataMember(Order=13)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExecutionData", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=14)]
		public string ExecutionData
		{
			get
			{
				return this._ExecutionData;
			}
			set
			{
				if ((this._ExecutionData != value))
				{
					this.SendPropertyChanging();
					this._ExecutionData = value;
					this.SendPropertyChanged("ExecutionData");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=15)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=16)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleService", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=17)]
		public string ModuleService
		{
			get
			{
				return this._ModuleService;
			}
			set
			{
				if ((this._ModuleService != value))
				{
					this.SendPropertyChanging();
					this._ModuleService = value;
					this.SendPropertyChanged("ModuleService");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Module_RemoteActionDefinition", Storage="_Module", ThisKey="ModuleID", OtherKey="ID", IsForeignKey=true)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RemoteActionDefinition_RemoteActionDefinitionParameter", Storage="_RemoteActionDefinitionParameters", ThisKey="ID", OtherKey="ActionDefinitionID")]
		public EntitySet<RemoteActionDefinitionParameter> RemoteActionDefinitionParameters
		{
			get
			{
				return this._RemoteActionDefinitionParameters;
			}
			set
			{
				this._RemoteActionDefinitionParameters.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RemoteActionDefinition_RemoteAction", Storage="_RemoteActions", ThisKey="ID", OtherKey="ActionDefinitionID")]
		public EntitySet<RemoteAction> RemoteActions
		{
			get
			{
				return this._RemoteActions;
			}
			set
			{
				this._RemoteActions.Assign(value);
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
		
		private void attach_RemoteActionDefinitionParameters(RemoteActionDefinitionParameter entity)
		{
			this.SendPropertyChanging();
			entity.RemoteActionDefinition = this;
		}
		
		private void detach_RemoteActionDefinitionParameters(RemoteActionDefinitionParameter entity)
		{
			this.SendPropertyChanging();
			entity.RemoteActionDefinition = null;
		}
		
		private void Initialize()
		{
			this._Module = default(EntityRef<Module>);
			this._RemoteActionDefinitionParameters = new EntitySet<RemoteActionDefinitionParameter>(new Action<RemoteActionDefinitionParameter>(this.attach_RemoteActionDefinitionParameters), new Action<RemoteActionDefinitionParameter>(this.detach_RemoteActionDefinitionParameters));
			this._RemoteActions = new EntitySet<RemoteAction>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
