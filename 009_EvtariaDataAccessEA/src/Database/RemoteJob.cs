namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.RemoteJobs")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class RemoteJob : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private System.Nullable<int> _ActionID;
		
		private System.DateTime _CreationTime;
		
		private string _ExternalReferenceID;
		
		private Evtaria.Models.RemoteActions.RemoteJobStatus _JobStatus;
		
		private System.Nullable<System.DateTime> _LastTimestamp;
		
		private System.Nullable<int> _Options;
		
		private System.Nullable<int> _ResultCode;
		
		private System.Nullable<int> _ServerID;
		
		private System.Nullable<System.DateTime> _StartTime;
		
		private string _StatusDescription;
		
		private System.Nullable<int> _ProfileID;
		
		private System.Nullable<int> _Status;
		
		private string _InternalReferenceID;
		
		private string _ProfileName;
		
		private System.Nullable<int> _CredentialsID;
		
		private EntityRef<AccountCredential> _AccountCredential;
		
		private EntityRef<RemoteAction> _RemoteAction;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntitySet<RemoteJobParameter> _RemoteJobParameters;
		
		public RemoteJob()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreationTime", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExternalReferenceID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public string ExternalReferenceID
		{
			get
			{
				return this._ExternalReferenceID;
			}
			set
			{
				if ((this._ExternalReferenceID != value))
				{
					this.SendPropertyChanging();
					this._ExternalReferenceID = value;
					this.SendPropertyChanged("ExternalReferenceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JobStatus", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastTimestamp", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ResultCode", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StartTime", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusDescription", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InternalReferenceID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=14)]
		public string InternalReferenceID
		{
			get
			{
				return this._InternalReferenceID;
			}
			set
			{
				if ((this._InternalReferenceID != value))
				{
					this.SendPropertyChanging();
					this._InternalReferenceID = value;
					this.SendPropertyChanged("InternalReferenceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=15)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CredentialsID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=16)]
		public System.Nullable<int> CredentialsID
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AccountCredential_RemoteJob", Storage="_AccountCredential", ThisKey="CredentialsID", OtherKey="ID", IsForeignKey=true)]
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
					else
					{
						this._CredentialsID = null;
					}
					this.SendPropertyChanged("AccountCredential");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RemoteAction_RemoteJob", Storage="_RemoteAction", ThisKey="ActionID", OtherKey="ID", IsForeignKey=true)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_RemoteJob", Storage="_MMPROFILE", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RemoteJob_RemoteJobParameter", Storage="_RemoteJobParameters", ThisKey="ID", OtherKey="JobID")]
		public EntitySet<RemoteJobParameter> RemoteJobParameters
		{
			get
			{
				return this._RemoteJobParameters;
			}
			set
			{
				this._RemoteJobParameters.Assign(value);
			}
		}
		
		/// <summary>
		/// Runs while the context is still open, since lazy loading fails after disposal: the
		/// action with its details, the parameters, the credential and the creating profile.
		/// </summary>
		public void LoadDetails()
		{
			if (this.RemoteAction != null)
			{
				this.RemoteAction.LoadDetails(true);
			}
			this.RemoteJobParameters.Load();
			var credential = this.AccountCredential;
			var profile = this.MMPROFILE;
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
			this._AccountCredential = default(EntityRef<AccountCredential>);
			this._RemoteAction = default(EntityRef<RemoteAction>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
			this._RemoteJobParameters = new EntitySet<RemoteJobParameter>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
