namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MMESCGROUPS")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class MMESCGROUP : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _ESCGROUP;
		
		private string _DESCRIPTION;
		
		private int _OPTIONS;
		
		private System.Nullable<int> _GROUPACTIVE;
		
		private System.Nullable<int> _TimeZoneID;
		
		private string _ADNAME;
		
		private string _ADDESCRIPTION;
		
		private string _DISTNAME;
		
		private System.Nullable<int> _ROLE;
		
		private string _NAME;
		
		private string _GUID;
		
		private System.Nullable<int> _ADCONNOPTIONS;
		
		private EntityRef<TimeZone> _TimeZone;
		
		private EntitySet<TeamTag> _TeamTags;
		
		private EntitySet<ScheduleTeam> _ScheduleTeams;
		
		private EntitySet<MMESCALATION> _MMESCALATIONs;
		
		private EntitySet<MMESCSCHEDULE> _MMESCSCHEDULEs;
		
		private EntitySet<TeamPublishAddress> _TeamPublishAddresses;
		
		private EntitySet<TeamOnCallPlan> _TeamOnCallPlans;
		
		private EntitySet<TeamRole> _TeamRoles;
		
		private EntitySet<Subscription> _Subscriptions;
		
		private EntitySet<TeamBusinessTime> _TeamBusinessTimes;
		
		public MMESCGROUP()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ESCGROUP", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public string ESCGROUP
		{
			get
			{
				return this._ESCGROUP;
			}
			set
			{
				if ((this._ESCGROUP != value))
				{
					this.SendPropertyChanging();
					this._ESCGROUP = value;
					this.SendPropertyChanged("ESCGROUP");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DESCRIPTION", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string DESCRIPTION
		{
			get
			{
				return this._DESCRIPTION;
			}
			set
			{
				if ((this._DESCRIPTION != value))
				{
					this.SendPropertyChanging();
					this._DESCRIPTION = value;
					this.SendPropertyChanged("DESCRIPTION");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OPTIONS", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public int OPTIONS
		{
			get
			{
				return this._OPTIONS;
			}
			set
			{
				if ((this._OPTIONS != value))
				{
					this.SendPropertyChanging();
					this._OPTIONS = value;
					this.SendPropertyChanged("OPTIONS");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GROUPACTIVE", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public System.Nullable<int> GROUPACTIVE
		{
			get
			{
				return this._GROUPACTIVE;
			}
			set
			{
				if ((this._GROUPACTIVE != value))
				{
					this.SendPropertyChanging();
					this._GROUPACTIVE = value;
					this.SendPropertyChanged("GROUPACTIVE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeZoneID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public System.Nullable<int> TimeZoneID
		{
			get
			{
				return this._TimeZoneID;
			}
			set
			{
				if ((this._TimeZoneID != value))
				{
					this.SendPropertyChanging();
					this._TimeZoneID = value;
					this.SendPropertyChanged("TimeZoneID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADNAME", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public string ADNAME
		{
			get
			{
				return this._ADNAME;
			}
			set
			{
				if ((this._ADNAME != value))
				{
					this.SendPropertyChanging();
					this._ADNAME = value;
					this.SendPropertyChanged("ADNAME");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADDESCRIPTION", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public string ADDESCRIPTION
		{
			get
			{
				return this._ADDESCRIPTION;
			}
			set
			{
				if ((this._ADDESCRIPTION != value))
				{
					this.SendPropertyChanging();
					this._ADDESCRIPTION = value;
					this.SendPropertyChanged("ADDESCRIPTION");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DISTNAME", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public string DISTNAME
		{
			get
			{
				return this._DISTNAME;
			}
			set
			{
				if ((this._DISTNAME != value))
				{
					this.SendPropertyChanging();
					this._DISTNAME = value;
					this.SendPropertyChanged("DISTNAME");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ROLE", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public System.Nullable<int> ROLE
		{
			get
			{
				return this._ROLE;
			}
			set
			{
				if ((this._ROLE != value))
				{
					this.SendPropertyChanging();
					this._ROLE = value;
					this.SendPropertyChanged("ROLE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NAME", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
		public string NAME
		{
			get
			{
				return this._NAME;
			}
			set
			{
				if ((this._NAME != value))
				{
					this.SendPropertyChanging();
					this._NAME = value;
					this.SendPropertyChanged("NAME");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GUID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
		public string GUID
		{
			get
			{
				return this._GUID;
			}
			set
			{
				if ((this._GUID != value))
				{
					this.SendPropertyChanging();
					this._GUID = value;
					this.SendPropertyChanged("GUID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADCONNOPTIONS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
		public System.Nullable<int> ADCONNOPTIONS
		{
			get
			{
				return this._ADCONNOPTIONS;
			}
			set
			{
				if ((this._ADCONNOPTIONS != value))
				{
					this.SendPropertyChanging();
					this._ADCONNOPTIONS = value;
					this.SendPropertyChanged("ADCONNOPTIONS");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TimeZone_MMESCGROUP", Storage="_TimeZone", ThisKey="TimeZoneID", OtherKey="ID", IsForeignKey=true)]
		public TimeZone TimeZone
		{
			get
			{
				return this._TimeZone.Entity;
			}
			set
			{
				if (((this._TimeZone.Entity != value) || (this._TimeZone.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._TimeZone.Entity = value;
					if ((value != null))
					{
						this._TimeZoneID = value.ID;
					}
					else
					{
						this._TimeZoneID = null;
					}
					this.SendPropertyChanged("TimeZone");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCGROUP_TeamTag", Storage="_TeamTags", ThisKey="ID", OtherKey="MMESCGROUPID")]
		public EntitySet<TeamTag> TeamTags
		{
			get
			{
				return this._TeamTags;
			}
			set
			{
				this._TeamTags.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCGROUP_ScheduleTeam", Storage="_ScheduleTeams", ThisKey="ID", OtherKey="TeamId")]
		public EntitySet<ScheduleTeam> ScheduleTeams
		{
			get
			{
				return this._ScheduleTeams;
			}
			set
			{
				this._ScheduleTeams.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCGROUP_MMESCALATION", Storage="_MMESCALATIONs", ThisKey="ID", OtherKey="TeamID")]
		public EntitySet<MMESCALATION> MMESCALATIONs
		{
			get
			{
				return this._MMESCALATIONs;
			}
			set
			{
				this._MMESCALATIONs.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCGROUP_MMESCSCHEDULE", Storage="_MMESCSCHEDULEs", ThisKey="ID", OtherKey="ESCGROUPID")]
		public EntitySet<MMESCSCHEDULE> MMESCSCHEDULEs
		{
			get
			{
				return this._MMESCSCHEDULEs;
			}
			set
			{
				this._MMESCSCHEDULEs.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCGROUP_TeamPublishAddress", Storage="_TeamPublishAddresses", ThisKey="ID", OtherKey="TeamID")]
		public EntitySet<TeamPublishAddress> TeamPublishAddresses
		{
			get
			{
				return this._TeamPublishAddresses;
			}
			set
			{
				this._TeamPublishAddresses.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCGROUP_TeamOnCallPlan", Storage="_TeamOnCallPlans", ThisKey="ID", OtherKey="TeamID")]
		public EntitySet<TeamOnCallPlan> TeamOnCallPlans
		{
			get
			{
				return this._TeamOnCallPlans;
			}
			set
			{
				this._TeamOnCallPlans.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCGROUP_TeamRole", Storage="_TeamRoles", ThisKey="ID", OtherKey="TeamID")]
		public EntitySet<TeamRole> TeamRoles
		{
			get
			{
				return this._TeamRoles;
			}
			set
			{
				this._TeamRoles.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCGROUP_Subscription", Storage="_Subscriptions", ThisKey="ID", OtherKey="TeamID")]
		public EntitySet<Subscription> Subscriptions
		{
			get
			{
				return this._Subscriptions;
			}
			set
			{
				this._Subscriptions.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCGROUP_TeamBusinessTime", Storage="_TeamBusinessTimes", ThisKey="ID", OtherKey="TeamID")]
		public EntitySet<TeamBusinessTime> TeamBusinessTimes
		{
			get
			{
				return this._TeamBusinessTimes;
			}
			set
			{
				this._TeamBusinessTimes.Assign(value);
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
			this._TimeZone = default(EntityRef<TimeZone>);
			this._TeamTags = new EntitySet<TeamTag>();
			this._ScheduleTeams = new EntitySet<ScheduleTeam>();
			this._MMESCALATIONs = new EntitySet<MMESCALATION>();
			this._MMESCSCHEDULEs = new EntitySet<MMESCSCHEDULE>();
			this._TeamPublishAddresses = new EntitySet<TeamPublishAddress>();
			this._TeamOnCallPlans = new EntitySet<TeamOnCallPlan>();
			this._TeamRoles = new EntitySet<TeamRole>();
			this._Subscriptions = new EntitySet<Subscription>();
			this._TeamBusinessTimes = new EntitySet<TeamBusinessTime>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
