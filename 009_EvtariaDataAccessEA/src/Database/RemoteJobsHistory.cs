namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.RemoteJobsHistory")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class RemoteJobsHistory : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _Status;
		
		private string _StatusDescription;
		
		private string _ProfileName;
		
		private System.Nullable<System.DateTime> _LastTimestamp;
		
		private System.Nullable<int> _ResultCode;
		
		private Evtaria.Models.RemoteActions.RemoteJobStatus _JobStatus;
		
		private System.DateTime _CreationTime;
		
		private System.Nullable<System.DateTime> _StartTime;
		
		private System.Nullable<int> _JobOptions;
		
		private System.Nullable<int> _Options;
		
		private System.Nullable<int> _ProfileID;
		
		private int _ActionHistoryID;
		
		private int _ServerID;
		
		private string _ReferenceID;
		
		private EntityRef<RemoteActionsHistory> _RemoteActionsHistory;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
		
		private EntitySet<RemoteJobsHistoryParameter> _RemoteJobsHistoryParameters;
		
		public RemoteJobsHistory()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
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
		[global::System.Runtime.Serialization.DataMember(Order=3)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public string ProfileName
		{
			get
			{
				return this._ProfileName;
			}
			set
			{
				if ((this._ProfileName != value))
				{
					this.SendPropertyChanging();
					this._ProfileName = value;
					this.SendPropertyChanged("ProfileName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastTimestamp", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public System.Nullable<System.DateTime> LastTimestamp
		{
			get
			{
				return this._LastTimestamp;
			}
			set
			{
				if ((this._LastTimestamp != value))
				{
					this.SendPropertyChanging();
					this._LastTimestamp = value;
					this.SendPropertyChanged("LastTimestamp");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ResultCode", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public System.Nullable<int> ResultCode
		{
			get
			{
				return this._ResultCode;
			}
			set
			{
				if ((this._ResultCode != value))
				{
					this.SendPropertyChanging();
					this._ResultCode = value;
					this.SendPropertyChanged("ResultCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JobStatus", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public Evtaria.Models.RemoteActions.RemoteJobStatus JobStatus
		{
			get
			{
				return this._JobStatus;
			}
			set
			{
				if ((this._JobStatus != value))
				{
					this.SendPropertyChanging();
					this._JobStatus = value;
					this.SendPropertyChanged("JobStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreationTime", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public System.DateTime CreationTime
		{
			get
			{
				return this._CreationTime;
			}
			set
			{
				if ((this._CreationTime != value))
				{
					this.SendPropertyChanging();
					this._CreationTime = value;
					this.SendPropertyChanged("CreationTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StartTime", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public System.Nullable<System.DateTime> StartTime
		{
			get
			{
				return this._StartTime;
			}
			set
			{
				if ((this._StartTime != value))
				{
					this.SendPropertyChanging();
					this._StartTime = value;
					this.SendPropertyChanged("StartTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JobOptions", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public System.Nullable<int> JobOptions
		{
			get
			{
				return this._JobOptions;
			}
			set
			{
				if ((this._JobOptions != value))
				{
					this.SendPropertyChanging();
					this._JobOptions = value;
					this.SendPropertyChanged("JobOptions");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
		public System.Nullable<int> ProfileID
		{
			get
			{
				return this._ProfileID;
			}
			set
			{
				if ((this._ProfileID != value))
				{
					this.SendPropertyChanging();
					this._ProfileID = value;
					this.SendPropertyChanged("ProfileID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionHistoryID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
		public int ActionHistoryID
		{
			get
			{
				return this._ActionHistoryID;
			}
			set
			{
				if ((this._ActionHistoryID != value))
				{
					this.SendPropertyChanging();
					this._ActionHistoryID = value;
					this.SendPropertyChanged("ActionHistoryID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=14)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReferenceID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=15)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RemoteActionsHistory_RemoteJobsHistory", Storage="_RemoteActionsHistory", ThisKey="ActionHistoryID", OtherKey="ID", IsForeignKey=true)]
		public RemoteActionsHistory RemoteActionsHistory
		{
			get
			{
				return this._RemoteActionsHistory.Entity;
			}
			set
			{
				if (((this._RemoteActionsHistory.Entity != value) || (this._RemoteActionsHistory.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._RemoteActionsHistory.Entity = value;
					if ((value != null))
					{
						this._ActionHistoryID = value.ID;
					}
					this.SendPropertyChanged("RemoteActionsHistory");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_RemoteJobsHistory", Storage="_MMPROFILE", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true)]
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
						this._ProfileID = value.ID;
					}
					else
					{
						this._ProfileID = null;
					}
					this.SendPropertyChanged("MMPROFILE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_RemoteJobsHistory", Storage="_MMPROFILE_Min", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true)]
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
						this._ProfileID = value.ID;
					}
					else
					{
						this._ProfileID = null;
					}
					this.SendPropertyChanged("MMPROFILE_Min");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RemoteJobsHistory_RemoteJobsHistoryParameter", Storage="_RemoteJobsHistoryParameters", ThisKey="ID", OtherKey="RemoteJobsHistoryID")]
		public EntitySet<RemoteJobsHistoryParameter> RemoteJobsHistoryParameters
		{
			get
			{
				return this._RemoteJobsHistoryParameters;
			}
			set
			{
				this._RemoteJobsHistoryParameters.Assign(value);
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
			this._RemoteActionsHistory = default(EntityRef<RemoteActionsHistory>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._RemoteJobsHistoryParameters = new EntitySet<RemoteJobsHistoryParameter>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
