namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.RemoteActions")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class RemoteAction : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _AccessControlItemID;
		
		private System.Nullable<int> _ActionDefinitionID;
		
		private Evtaria.Models.RemoteActions.RemoteActionStatus _ActionStatus;
		
		private System.Nullable<Evtaria.Models.RemoteActions.RemoteActionStatus> _ActionDefinitionStatus;
		
		private string _ActionTagString;
		
		private Evtaria.Models.RemoteActions.RemoteActionTypes _ActionType;
		
		private string _ActionTypeDisplay;
		
		private System.DateTime _Created;
		
		private string _CreatedByProfName;
		
		private int _CredentialsID;
		
		private string _Description;
		
		private int _ExecutorType;
		
		private string _ExecutorTypeDisplay;
		
		private System.DateTime _LastExecuted;
		
		private string _LastExecutedBy;
		
		private System.Nullable<int> _LastExecutedByRoleId;
		
		private System.Nullable<Evtaria.Models.RemoteActions.RemoteJobStatus> _LastExecutedStatus;
		
		private string _LastExecutedByProfName;
		
		private System.Nullable<int> _LastExecutedByProfId;
		
		private string _Name;
		
		private System.Nullable<int> _Options;
		
		private System.Nullable<int> _ServerID;
		
		private int _Status;
		
		private string _StatusDescription;
		
		private System.Nullable<int> _DashboardOptions;
		
		private System.Nullable<int> _CreatedBy;
		
		private EntityRef<RemoteActionDefinition> _RemoteActionDefinition;
		
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
		
		private EntityRef<AccountCredential> _AccountCredential;
		
		private EntityRef<AccessControlItem> _AccessControlItem;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntitySet<RemoteActionParameter> _RemoteActionParameters;
		
		private EntitySet<RemoteActionTag> _RemoteActionTags;
		
		public RemoteAction()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccessControlItemID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public int AccessControlItemID
		{
			get
			{
				return this._AccessControlItemID;
			}
			set
			{
				if ((this._AccessControlItemID != value))
				{
					this.SendPropertyChanging();
					this._AccessControlItemID = value;
					this.SendPropertyChanged("AccessControlItemID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionDefinitionID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public System.Nullable<int> ActionDefinitionID
		{
			get
			{
				return this._ActionDefinitionID;
			}
			set
			{
				if ((this._ActionDefinitionID != value))
				{
					this.SendPropertyChanging();
					this._ActionDefinitionID = value;
					this.SendPropertyChanged("ActionDefinitionID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionStatus", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionDefinitionStatus", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public System.Nullable<Evtaria.Models.RemoteActions.RemoteActionStatus> ActionDefinitionStatus
		{
			get
			{
				return this._ActionDefinitionStatus;
			}
			set
			{
				if ((this._ActionDefinitionStatus != value))
				{
					this.SendPropertyChanging();
					this._ActionDefinitionStatus = value;
					this.SendPropertyChanged("ActionDefinitionStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionTagString", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public string ActionTagString
		{
			get
			{
				return this._ActionTagString;
			}
			set
			{
				if ((this._ActionTagString != value))
				{
					this.SendPropertyChanging();
					this._ActionTagString = value;
					this.SendPropertyChanged("ActionTagString");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionType", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionTypeDisplay", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public string ActionTypeDisplay
		{
			get
			{
				return this._ActionTypeDisplay;
			}
			set
			{
				if ((this._ActionTypeDisplay != value))
				{
					this.SendPropertyChanging();
					this._ActionTypeDisplay = value;
					this.SendPropertyChanged("ActionTypeDisplay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Created", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedByProfName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CredentialsID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
		public int CredentialsID
		{
			get
			{
				return this._CredentialsID;
			}
			set
			{
				if ((this._CredentialsID != value))
				{
					this.SendPropertyChanging();
					this._CredentialsID = value;
					this.SendPropertyChanged("CredentialsID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExecutorType", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExecutorTypeDisplay", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=14)]
		public string ExecutorTypeDisplay
		{
			get
			{
				return this._ExecutorTypeDisplay;
			}
			set
			{
				if ((this._ExecutorTypeDisplay != value))
				{
					this.SendPropertyChanging();
					this._ExecutorTypeDisplay = value;
					this.SendPropertyChanged("ExecutorTypeDisplay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastExecuted", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=15)]
		public System.DateTime LastExecuted
		{
			get
			{
				return this._LastExecuted;
			}
			set
			{
				if ((this._LastExecuted != value))
				{
					this.SendPropertyChanging();
					this._LastExecuted = value;
					this.SendPropertyChanged("LastExecuted");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastExecutedBy", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=16)]
		public string LastExecutedBy
		{
			get
			{
				return this._LastExecutedBy;
			}
			set
			{
				if ((this._LastExecutedBy != value))
				{
					this.SendPropertyChanging();
					this._LastExecutedBy = value;
					this.SendPropertyChanged("LastExecutedBy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastExecutedByRoleId", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=17)]
		public System.Nullable<int> LastExecutedByRoleId
		{
			get
			{
				return this._LastExecutedByRoleId;
			}
			set
			{
				if ((this._LastExecutedByRoleId != value))
				{
					this.SendPropertyChanging();
					this._LastExecutedByRoleId = value;
					this.SendPropertyChanged("LastExecutedByRoleId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastExecutedStatus", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=18)]
		public System.Nullable<Evtaria.Models.RemoteActions.RemoteJobStatus> LastExecutedStatus
		{
			get
			{
				return this._LastExecutedStatus;
			}
			set
			{
				if ((this._LastExecutedStatus != value))
				{
					this.SendPropertyChanging();
					this._LastExecutedStatus = value;
					this.SendPropertyChanged("LastExecutedStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastExecutedByProfName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=19)]
		public string LastExecutedByProfName
		{
			get
			{
				return this._LastExecutedByProfName;
			}
			set
			{
				if ((this._LastExecutedByProfName != value))
				{
					this.SendPropertyChanging();
					this._LastExecutedByProfName = value;
					this.SendPropertyChanged("LastExecutedByProfName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastExecutedByProfId", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=20)]
		public System.Nullable<int> LastExecutedByProfId
		{
			get
			{
				return this._LastExecutedByProfId;
			}
			set
			{
				if ((this._LastExecutedByProfId != value))
				{
					this.SendPropertyChanging();
					this._LastExecutedByProfId = value;
					this.SendPropertyChanged("LastExecutedByProfId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=21)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=22)]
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
		[global::System.Runtime.Serialization.DataMember(Order=23)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=24)]
		public int Status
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusDescription", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=25)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DashboardOptions", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=26)]
		public System.Nullable<int> DashboardOptions
		{
			get
			{
				return this._DashboardOptions;
			}
			set
			{
				if ((this._DashboardOptions != value))
				{
					this.SendPropertyChanging();
					this._DashboardOptions = value;
					this.SendPropertyChanged("DashboardOptions");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedBy", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=27)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RemoteActionDefinition_RemoteAction", Storage="_RemoteActionDefinition", ThisKey="ActionDefinitionID", OtherKey="ID", IsForeignKey=true)]
		public RemoteActionDefinition RemoteActionDefinition
		{
			get
			{
				return this._RemoteActionDefinition.Entity;
			}
			set
			{
				if (((this._RemoteActionDefinition.Entity != value) || (this._RemoteActionDefinition.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._RemoteActionDefinition.Entity = value;
					if ((value != null))
					{
						this._ActionDefinitionID = value.ID;
					}
					else
					{
						this._ActionDefinitionID = null;
					}
					this.SendPropertyChanged("RemoteActionDefinition");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_RemoteAction", Storage="_MMPROFILE_Min", ThisKey="CreatedBy", OtherKey="ID", IsForeignKey=true)]
		public MMPROFILE_Min MMPROFILE_Min
		{
			get
			{
				return this._MMPROFILE_Min.Entity;
			}
			set
			{
				if (((this._MMPROFILE_Min.Entity != value) || (this._MMPROFILE_Min.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._MMPROFILE_Min.Entity = value;
					if ((value != null))
					{
						this._CreatedBy = value.ID;
					}
					else
					{
						this._CreatedBy = null;
					}
					this.SendPropertyChanged("MMPROFILE_Min");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AccountCredential_RemoteAction", Storage="_AccountCredential", ThisKey="CredentialsID", OtherKey="ID", IsForeignKey=true)]
		public AccountCredential AccountCredential
		{
			get
			{
				return this._AccountCredential.Entity;
			}
			set
			{
				if (((this._AccountCredential.Entity != value) || (this._AccountCredential.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._AccountCredential.Entity = value;
					if ((value != null))
					{
						this._CredentialsID = value.ID;
					}
					this.SendPropertyChanged("AccountCredential");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AccessControlItem_RemoteAction", Storage="_AccessControlItem", ThisKey="AccessControlItemID", OtherKey="ID", IsForeignKey=true)]
		public AccessControlItem AccessControlItem
		{
			get
			{
				return this._AccessControlItem.Entity;
			}
			set
			{
				if (((this._AccessControlItem.Entity != value) || (this._AccessControlItem.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._AccessControlItem.Entity = value;
					if ((value != null))
					{
						this._AccessControlItemID = value.ID;
					}
					this.SendPropertyChanged("AccessControlItem");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_RemoteAction", Storage="_MMPROFILE", ThisKey="CreatedBy", OtherKey="ID", IsForeignKey=true)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RemoteAction_RemoteActionParameter", Storage="_RemoteActionParameters", ThisKey="ID", OtherKey="ActionID")]
		public EntitySet<RemoteActionParameter> RemoteActionParameters
		{
			get
			{
				return this._RemoteActionParameters;
			}
			set
			{
				this._RemoteActionParameters.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RemoteAction_RemoteActionTag", Storage="_RemoteActionTags", ThisKey="ID", OtherKey="RemoteActionID")]
		public EntitySet<RemoteActionTag> RemoteActionTags
		{
			get
			{
				return this._RemoteActionTags;
			}
			set
			{
				this._RemoteActionTags.Assign(value);
			}
		}
		
		/// <summary>
		/// Runs while the context is still open, since lazy loading fails after disposal: the
		/// definition, the parameters with their definitions and the tags are loaded; the
		/// execution infos add the credential and the owner the action runs with.
		/// </summary>
		public void LoadDetails(bool loadExecutionInfos)
		{
			var definition = this.RemoteActionDefinition;
			foreach (RemoteActionParameter parameter in this.RemoteActionParameters)
			{
				var definitionParameter = parameter.RemoteActionDefinitionParameter;
			}
			this.RemoteActionTags.Load();
			if (loadExecutionInfos)
			{
				var credential = this.AccountCredential;
				var owner = this.MMPROFILE;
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
			this._RemoteActionDefinition = default(EntityRef<RemoteActionDefinition>);
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._AccountCredential = default(EntityRef<AccountCredential>);
			this._AccessControlItem = default(EntityRef<AccessControlItem>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
			this._RemoteActionParameters = new EntitySet<RemoteActionParameter>();
			this._RemoteActionTags = new EntitySet<RemoteActionTag>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
