namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MMTICKETS")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class MMTICKET : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _STATUSCHANGEUSER;
		
		private string _MSGDATA;
		
		private System.Nullable<int> _TYPE;
		
		private System.Nullable<int> _DESTINATIONID;
		
		private string _SOURCESERVICE;
		
		private string _STATUSCHANGEREASON;
		
		private System.Nullable<int> _OPTIONS;
		
		private System.Nullable<int> _ITERATIONCOUNT;
		
		private System.Nullable<System.DateTime> _TICKETTIMEOUT;
		
		private int _PRIORITY;
		
		private string _STATUS;
		
		private System.Nullable<int> _EVENTID;
		
		private string _DESTINATION;
		
		private string _SOURCEUSER;
		
		private System.Nullable<int> _INTERNALID;
		
		private System.DateTime _CREATIONTIME;
		
		private string _ALERTTEXT;
		
		private System.Nullable<System.DateTime> _CLOSINGTIME;
		
		private System.Nullable<System.DateTime> _ACCEPTEDTIME;
		
		private System.Nullable<int> _ESCALATIONSTEPSLEFT;
		
		private string _SENDINGTIME;
		
		private EntityRef<AlertRuntimeDetail> _AlertRuntimeDetail;
		
		private EntityRef<AlertDetail> _AlertDetail;
		
		private EntitySet<EmergencyCalloutAlert> _EmergencyCalloutAlerts;
		
		private EntitySet<MMTICKETMESSAGE> _MMTICKETMESSAGEs;
		
		private EntitySet<AlertResponse> _AlertResponses;
		
		public MMTICKET()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_STATUSCHANGEUSER", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public string STATUSCHANGEUSER
		{
			get
			{
				return this._STATUSCHANGEUSER;
			}
			set
			{
				if ((this._STATUSCHANGEUSER != value))
				{
					this.SendPropertyChanging();
					this._STATUSCHANGEUSER = value;
					this.SendPropertyChanged("STATUSCHANGEUSER");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGDATA", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string MSGDATA
		{
			get
			{
				return this._MSGDATA;
			}
			set
			{
				if ((this._MSGDATA != value))
				{
					this.SendPropertyChanging();
					this._MSGDATA = value;
					this.SendPropertyChanged("MSGDATA");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TYPE", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public System.Nullable<int> TYPE
		{
			get
			{
				return this._TYPE;
			}
			set
			{
				if ((this._TYPE != value))
				{
					this.SendPropertyChanging();
					this._TYPE = value;
					this.SendPropertyChanged("TYPE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DESTINATIONID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public System.Nullable<int> DESTINATIONID
		{
			get
			{
				return this._DESTINATIONID;
			}
			set
			{
				if ((this._DESTINATIONID != value))
				{
					this.SendPropertyChanging();
					this._DESTINATIONID = value;
					this.SendPropertyChanged("DESTINATIONID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SOURCESERVICE", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public string SOURCESERVICE
		{
			get
			{
				return this._SOURCESERVICE;
			}
			set
			{
				if ((this._SOURCESERVICE != value))
				{
					this.SendPropertyChanging();
					this._SOURCESERVICE = value;
					this.SendPropertyChanged("SOURCESERVICE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_STATUSCHANGEREASON", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public string STATUSCHANGEREASON
		{
			get
			{
				return this._STATUSCHANGEREASON;
			}
			set
			{
				if ((this._STATUSCHANGEREASON != value))
				{
					this.SendPropertyChanging();
					this._STATUSCHANGEREASON = value;
					this.SendPropertyChanged("STATUSCHANGEREASON");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OPTIONS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public System.Nullable<int> OPTIONS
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ITERATIONCOUNT", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public System.Nullable<int> ITERATIONCOUNT
		{
			get
			{
				return this._ITERATIONCOUNT;
			}
			set
			{
				if ((this._ITERATIONCOUNT != value))
				{
					this.SendPropertyChanging();
					this._ITERATIONCOUNT = value;
					this.SendPropertyChanged("ITERATIONCOUNT");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TICKETTIMEOUT", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public System.Nullable<System.DateTime> TICKETTIMEOUT
		{
			get
			{
				return this._TICKETTIMEOUT;
			}
			set
			{
				if ((this._TICKETTIMEOUT != value))
				{
					this.SendPropertyChanging();
					this._TICKETTIMEOUT = value;
					this.SendPropertyChanged("TICKETTIMEOUT");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PRIORITY", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
		public int PRIORITY
		{
			get
			{
				return this._PRIORITY;
			}
			set
			{
				if ((this._PRIORITY != value))
				{
					this.SendPropertyChanging();
					this._PRIORITY = value;
					this.SendPropertyChanged("PRIORITY");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_STATUS", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
		public string STATUS
		{
			get
			{
				return this._STATUS;
			}
			set
			{
				if ((this._STATUS != value))
				{
					this.SendPropertyChanging();
					this._STATUS = value;
					this.SendPropertyChanged("STATUS");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EVENTID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
		public System.Nullable<int> EVENTID
		{
			get
			{
				return this._EVENTID;
			}
			set
			{
				if ((this._EVENTID != value))
				{
					this.SendPropertyChanging();
					this._EVENTID = value;
					this.SendPropertyChanged("EVENTID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DESTINATION", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=14)]
		public string DESTINATION
		{
			get
			{
				return this._DESTINATION;
			}
			set
			{
				if ((this._DESTINATION != value))
				{
					this.SendPropertyChanging();
					this._DESTINATION = value;
					this.SendPropertyChanged("DESTINATION");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SOURCEUSER", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=15)]
		public string SOURCEUSER
		{
			get
			{
				return this._SOURCEUSER;
			}
			set
			{
				if ((this._SOURCEUSER != value))
				{
					this.SendPropertyChanging();
					this._SOURCEUSER = value;
					this.SendPropertyChanged("SOURCEUSER");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_INTERNALID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=16)]
		public System.Nullable<int> INTERNALID
		{
			get
			{
				return this._INTERNALID;
			}
			set
			{
				if ((this._INTERNALID != value))
				{
					this.SendPropertyChanging();
					this._INTERNALID = value;
					this.SendPropertyChanged("INTERNALID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CREATIONTIME", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=17)]
		public System.DateTime CREATIONTIME
		{
			get
			{
				return this._CREATIONTIME;
			}
			set
			{
				if ((this._CREATIONTIME != value))
				{
					this.SendPropertyChanging();
					this._CREATIONTIME = value;
					this.SendPropertyChanged("CREATIONTIME");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ALERTTEXT", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=18)]
		public string ALERTTEXT
		{
			get
			{
				return this._ALERTTEXT;
			}
			set
			{
				if ((this._ALERTTEXT != value))
				{
					this.SendPropertyChanging();
					this._ALERTTEXT = value;
					this.SendPropertyChanged("ALERTTEXT");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CLOSINGTIME", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=19)]
		public System.Nullable<System.DateTime> CLOSINGTIME
		{
			get
			{
				return this._CLOSINGTIME;
			}
			set
			{
				if ((this._CLOSINGTIME != value))
				{
					this.SendPropertyChanging();
					this._CLOSINGTIME = value;
					this.SendPropertyChanged("CLOSINGTIME");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ACCEPTEDTIME", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=20)]
		public System.Nullable<System.DateTime> ACCEPTEDTIME
		{
			get
			{
				return this._ACCEPTEDTIME;
			}
			set
			{
				if ((this._ACCEPTEDTIME != value))
				{
					this.SendPropertyChanging();
					this._ACCEPTEDTIME = value;
					this.SendPropertyChanged("ACCEPTEDTIME");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ESCALATIONSTEPSLEFT", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=21)]
		public System.Nullable<int> ESCALATIONSTEPSLEFT
		{
			get
			{
				return this._ESCALATIONSTEPSLEFT;
			}
			set
			{
				if ((this._ESCALATIONSTEPSLEFT != value))
				{
					this.SendPropertyChanging();
					this._ESCALATIONSTEPSLEFT = value;
					this.SendPropertyChanged("ESCALATIONSTEPSLEFT");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SENDINGTIME", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=22)]
		public string SENDINGTIME
		{
			get
			{
				return this._SENDINGTIME;
			}
			set
			{
				if ((this._SENDINGTIME != value))
				{
					this.SendPropertyChanging();
					this._SENDINGTIME = value;
					this.SendPropertyChanged("SENDINGTIME");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AlertRuntimeDetail_MMTICKET", Storage="_AlertRuntimeDetail", ThisKey="ID", OtherKey="ID")]
		public AlertRuntimeDetail AlertRuntimeDetail
		{
			get
			{
				return this._AlertRuntimeDetail.Entity;
			}
			set
			{
				if (((this._AlertRuntimeDetail.Entity != value) || (this._AlertRuntimeDetail.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._AlertRuntimeDetail.Entity = value;
					this.SendPropertyChanged("AlertRuntimeDetail");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AlertDetail_MMTICKET", Storage="_AlertDetail", ThisKey="ID", OtherKey="ID")]
		public AlertDetail AlertDetail
		{
			get
			{
				return this._AlertDetail.Entity;
			}
			set
			{
				if (((this._AlertDetail.Entity != value) || (this._AlertDetail.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._AlertDetail.Entity = value;
					this.SendPropertyChanged("AlertDetail");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMTICKET_EmergencyCalloutAlert", Storage="_EmergencyCalloutAlerts", ThisKey="ID", OtherKey="AlertID")]
		public EntitySet<EmergencyCalloutAlert> EmergencyCalloutAlerts
		{
			get
			{
				return this._EmergencyCalloutAlerts;
			}
			set
			{
				this._EmergencyCalloutAlerts.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMTICKET_MMTICKETMESSAGE", Storage="_MMTICKETMESSAGEs", ThisKey="ID", OtherKey="TICKETID")]
		public EntitySet<MMTICKETMESSAGE> MMTICKETMESSAGEs
		{
			get
			{
				return this._MMTICKETMESSAGEs;
			}
			set
			{
				this._MMTICKETMESSAGEs.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMTICKET_AlertResponse", Storage="_AlertResponses", ThisKey="ID", OtherKey="AlertID")]
		public EntitySet<AlertResponse> AlertResponses
		{
			get
			{
				return this._AlertResponses;
			}
			set
			{
				this._AlertResponses.Assign(value);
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
			this._AlertRuntimeDetail = default(EntityRef<AlertRuntimeDetail>);
			this._AlertDetail = default(EntityRef<AlertDetail>);
			this._EmergencyCalloutAlerts = new EntitySet<EmergencyCalloutAlert>();
			this._MMTICKETMESSAGEs = new EntitySet<MMTICKETMESSAGE>();
			this._AlertResponses = new EntitySet<AlertResponse>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}

		/// <summary>
		/// STATUS as an alert status; case is ignored, and null or unmatched text gives None.
		/// </summary>
		public Common.Definitions.EnterpriseAlert.AlertStatus Status
		{
			get
			{
				Common.Definitions.EnterpriseAlert.AlertStatus status;
				return Enum.TryParse(this.STATUS, true, out status) ? status : Common.Definitions.EnterpriseAlert.AlertStatus.None;
			}
		}

		public Common.Definitions.EnterpriseAlert.AlertTypes Type
		{
			get { return (Common.Definitions.EnterpriseAlert.AlertTypes)this.TYPE.GetValueOrDefault(); }
		}

		public Common.Definitions.EnterpriseAlert.TicketPriorities Priority
		{
			get { return (Common.Definitions.EnterpriseAlert.TicketPriorities)this.PRIORITY; }
		}
	}
}
