namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.CloudTeams")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class CloudTeam : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _ExternalID;
		
		private string _Name;
		
		private string _ExternalName;
		
		private string _Description;
		
		private string _APIKeyID;
		
		private System.Nullable<System.DateTime> _APIKeyExpires;
		
		private bool _Enabled;
		
		private bool _Deleted;
		
		private System.Nullable<int> _OwnerID;
		
		private string _OwnerExternalID;
		
		private System.DateTime _LastUpdate;
		
		private int _Options;
		
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntitySet<CloudTeamConfiguration> _CloudTeamConfigurations;
		
		private EntitySet<CloudTeamAlert> _CloudTeamAlerts;
		
		private EntitySet<CloudTeamUser> _CloudTeamUsers;
		
		public CloudTeam()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExternalID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public string ExternalID
		{
			get
			{
				return this._ExternalID;
			}
			set
			{
				if ((this._ExternalID != value))
				{
					this.SendPropertyChanging();
					this._ExternalID = value;
					this.SendPropertyChanged("ExternalID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExternalName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public string ExternalName
		{
			get
			{
				return this._ExternalName;
			}
			set
			{
				if ((this._ExternalName != value))
				{
					this.SendPropertyChanging();
					this._ExternalName = value;
					this.SendPropertyChanged("ExternalName");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_APIKeyID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public string APIKeyID
		{
			get
			{
				return this._APIKeyID;
			}
			set
			{
				if ((this._APIKeyID != value))
				{
					this.SendPropertyChanging();
					this._APIKeyID = value;
					this.SendPropertyChanged("APIKeyID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_APIKeyExpires", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public System.Nullable<System.DateTime> APIKeyExpires
		{
			get
			{
				return this._APIKeyExpires;
			}
			set
			{
				if ((this._APIKeyExpires != value))
				{
					this.SendPropertyChanging();
					this._APIKeyExpires = value;
					this.SendPropertyChanged("APIKeyExpires");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Enabled", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public bool Enabled
		{
			get
			{
				return this._Enabled;
			}
			set
			{
				if ((this._Enabled != value))
				{
					this.SendPropertyChanging();
					this._Enabled = value;
					this.SendPropertyChanged("Enabled");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Deleted", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public bool Deleted
		{
			get
			{
				return this._Deleted;
			}
			set
			{
				if ((this._Deleted != value))
				{
					this.SendPropertyChanging();
					this._Deleted = value;
					this.SendPropertyChanged("Deleted");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OwnerID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public System.Nullable<int> OwnerID
		{
			get
			{
				return this._OwnerID;
			}
			set
			{
				if ((this._OwnerID != value))
				{
					this.SendPropertyChanging();
					this._OwnerID = value;
					this.SendPropertyChanged("OwnerID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OwnerExternalID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
		public string OwnerExternalID
		{
			get
			{
				return this._OwnerExternalID;
			}
			set
			{
				if ((this._OwnerExternalID != value))
				{
					this.SendPropertyChanging();
					this._OwnerExternalID = value;
					this.SendPropertyChanged("OwnerExternalID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastUpdate", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
		public System.DateTime LastUpdate
		{
			get
			{
				return this._LastUpdate;
			}
			set
			{
				if ((this._LastUpdate != value))
				{
					this.SendPropertyChanging();
					this._LastUpdate = value;
					this.SendPropertyChanged("LastUpdate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_CloudTeam", Storage="_MMPROFILE_Min", ThisKey="OwnerID", OtherKey="ID", IsForeignKey=true)]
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
						this._OwnerID = value.ID;
					}
					else
					{
						this._OwnerID = null;
					}
					this.SendPropertyChanged("MMPROFILE_Min");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_CloudTeam", Storage="_MMPROFILE", ThisKey="OwnerID", OtherKey="ID", IsForeignKey=true)]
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
						this._OwnerID = value.ID;
					}
					else
					{
						this._OwnerID = null;
					}
					this.SendPropertyChanged("MMPROFILE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="CloudTeam_CloudTeamConfiguration", Storage="_CloudTeamConfigurations", ThisKey="ID", OtherKey="TeamID")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="CloudTeam_CloudTeamAlert", Storage="_CloudTeamAlerts", ThisKey="ID", OtherKey="TeamID")]
		public EntitySet<CloudTeamAlert> CloudTeamAlerts
		{
			get
			{
				return this._CloudTeamAlerts;
			}
			set
			{
				this._CloudTeamAlerts.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="CloudTeam_CloudTeamUser", Storage="_CloudTeamUsers", ThisKey="ID", OtherKey="TeamID")]
		public EntitySet<CloudTeamUser> CloudTeamUsers
		{
			get
			{
				return this._CloudTeamUsers;
			}
			set
			{
				this._CloudTeamUsers.Assign(value);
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
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
			this._CloudTeamConfigurations = new EntitySet<CloudTeamConfiguration>();
			this._CloudTeamAlerts = new EntitySet<CloudTeamAlert>();
			this._CloudTeamUsers = new EntitySet<CloudTeamUser>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
