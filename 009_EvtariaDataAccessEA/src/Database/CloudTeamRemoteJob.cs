namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.CloudTeamRemoteJobs")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class CloudTeamRemoteJob : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _RemoteJobID;
		
		private int _CloudTeamRemoteActionID;
		
		private System.Nullable<int> _Status;
		
		private int _ExternalStatus;
		
		private string _ExternalID;
		
		private System.DateTime _LastUpdate;
		
		private int _Options;
		
		private EntityRef<CloudTeamRemoteAction> _CloudTeamRemoteAction;
		
		public CloudTeamRemoteJob()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RemoteJobID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public int RemoteJobID
		{
			get
			{
				return this._RemoteJobID;
			}
			set
			{
				if ((this._RemoteJobID != value))
				{
					this.SendPropertyChanging();
					this._RemoteJobID = value;
					this.SendPropertyChanged("RemoteJobID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CloudTeamRemoteActionID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public int CloudTeamRemoteActionID
		{
			get
			{
				return this._CloudTeamRemoteActionID;
			}
			set
			{
				if ((this._CloudTeamRemoteActionID != value))
				{
					this.SendPropertyChanging();
					this._CloudTeamRemoteActionID = value;
					this.SendPropertyChanged("CloudTeamRemoteActionID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExternalStatus", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public int ExternalStatus
		{
			get
			{
				return this._ExternalStatus;
			}
			set
			{
				if ((this._ExternalStatus != value))
				{
					this.SendPropertyChanging();
					this._ExternalStatus = value;
					this.SendPropertyChanged("ExternalStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExternalID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastUpdate", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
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
		[global::System.Runtime.Serialization.DataMember(Order=8)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="CloudTeamRemoteAction_CloudTeamRemoteJob", Storage="_CloudTeamRemoteAction", ThisKey="CloudTeamRemoteActionID", OtherKey="ID", IsForeignKey=true)]
		public CloudTeamRemoteAction CloudTeamRemoteAction
		{
			get
			{
				return this._CloudTeamRemoteAction.Entity;
			}
			set
			{
				if (((this._CloudTeamRemoteAction.Entity != value) || (this._CloudTeamRemoteAction.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._CloudTeamRemoteAction.Entity = value;
					if ((value != null))
					{
						this._CloudTeamRemoteActionID = value.ID;
					}
					this.SendPropertyChanged("CloudTeamRemoteAction");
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
			this._CloudTeamRemoteAction = default(EntityRef<CloudTeamRemoteAction>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
