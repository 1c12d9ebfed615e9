#pragma warning disable 1591

namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.DelayedAlerts")]
	[DataContract()]
	public class DelayedAlert : INotifyPropertyChanging, INotifyPropertyChanged
	{
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification="Designer initialize method.")]
    	[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Too much work.")]
		private void Initialize()
		{
		}
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private System.DateTime _CreationTime;
		
		private System.Nullable<System.DateTime> _StartTime;
		
		private System.Nullable<int> _Status;
		
		private string _AlertData;
		
		private int _EventType;
		
		private System.Nullable<int> _EventID;
		
		private string _EventIDExternal;
		
		private System.Nullable<int> _PolicyID;
		
		private string _SourceService;
		
		private System.Nullable<int> _SourceUserID;
		
		private string _SourceUser;
		
		private int _DestinationType;
		
		private System.Nullable<int> _DestinationID;
		
		private string _Destination;
		
		private int _Options;
		
		private System.Nullable<System.DateTime> _EventTimestamp;
		
		public DelayedAlert()
		{
			this.Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMember(Order=1)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreationTime", DbType="DateTime NOT NULL")]
		[DataMember(Order=2)]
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
		[DataMember(Order=3)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="Int")]
		[DataMember(Order=4)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlertData", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		[DataMember(Order=5)]
		public string AlertData
		{
			get
			{
				return this._AlertData;
			}
			set
			{
				if ((this._AlertData != value))
				{
					this.SendPropertyChanging();
					this._AlertData = value;
					this.SendPropertyChanged("AlertData");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventType", DbType="Int NOT NULL")]
		[DataMember(Order=6)]
		public int EventType
		{
			get
			{
				return this._EventType;
			}
			set
			{
				if ((this._EventType != value))
				{
					this.SendPropertyChanging();
					this._EventType = value;
					this.SendPropertyChanged("EventType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventID", DbType="Int")]
		[DataMember(Order=7)]
		public System.Nullable<int> EventID
		{
			get
			{
				return this._EventID;
			}
			set
			{
				if ((this._EventID != value))
				{
					this.SendPropertyChanging();
					this._EventID = value;
					this.SendPropertyChanged("EventID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventIDExternal", DbType="NVarChar(255)")]
		[DataMember(Order=8)]
		public string EventIDExternal
		{
			get
			{
				return this._EventIDExternal;
			}
			set
			{
				if ((this._EventIDExternal != value))
				{
					this.SendPropertyChanging();
					this._EventIDExternal = value;
					this.SendPropertyChanged("EventIDExternal");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PolicyID", DbType="Int")]
		[DataMember(Order=9)]
		public System.Nullable<int> PolicyID
		{
			get
			{
				return this._PolicyID;
			}
			set
			{
				if ((this._PolicyID != value))
				{
					this.SendPropertyChanging();
					this._PolicyID = value;
					this.SendPropertyChanged("PolicyID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SourceService", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[DataMember(Order=10)]
		public string SourceService
		{
			get
			{
				return this._SourceService;
			}
			set
			{
				if ((this._SourceService != value))
				{
					this.SendPropertyChanging();
					this._SourceService = value;
					this.SendPropertyChanged("SourceService");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SourceUserID", DbType="Int")]
		[DataMember(Order=11)]
		public System.Nullable<int> SourceUserID
		{
			get
			{
				return this._SourceUserID;
			}
			set
			{
				if ((this._SourceUserID != value))
				{
					this.SendPropertyChanging();
					this._SourceUserID = value;
					this.SendPropertyChanged("SourceUserID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SourceUser", DbType="NVarChar(255)")]
		[DataMember(Order=12)]
		public string SourceUser
		{
			get
			{
				return this._SourceUser;
			}
			set
			{
				if ((this._SourceUser != value))
				{
					this.SendPropertyChanging();
					this._SourceUser = value;
					this.SendPropertyChanged("SourceUser");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DestinationType", DbType="Int NOT NULL")]
		[DataMember(Order=13)]
		public int DestinationType
		{
			get
			{
				return this._DestinationType;
			}
			set
			{
				if ((this._DestinationType != value))
				{
					this.SendPropertyChanging();
					this._DestinationType = value;
					this.SendPropertyChanged("DestinationType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DestinationID", DbType="Int")]
		[DataMember(Order=14)]
		public System.Nullable<int> DestinationID
		{
			get
			{
				return this._DestinationID;
			}
			set
			{
				if ((this._DestinationID != value))
				{
					this.SendPropertyChanging();
					this._DestinationID = value;
					this.SendPropertyChanged("DestinationID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Destination", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[DataMember(Order=15)]
		public string Destination
		{
			get
			{
				return this._Destination;
			}
			set
			{
				if ((this._Destination != value))
				{
					this.SendPropertyChanging();
					this._Destination = value;
					this.SendPropertyChanged("Destination");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=16)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventTimestamp", DbType="DateTime")]
		[DataMember(Order=17)]
		public System.Nullable<System.DateTime> EventTimestamp
		{
			get
			{
				return this._EventTimestamp;
			}
			set
			{
				if ((this._EventTimestamp != value))
				{
					this.SendPropertyChanging();
					this._EventTimestamp = value;
					this.SendPropertyChanged("EventTimestamp");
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
		
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
		{
			this.Initialize();
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ServiceNowIncidents")]
	[DataContract()]
	public class ServiceNowIncident : INotifyPropertyChanging, INotifyPropertyChanged
	{
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification="Designer initialize method.")]
    	[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Too much work.")]
		private void Initialize()
		{
		}
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _IncidentID;
		
		private int _ModifiedCount;
		
		private int _ReassignmentCount;
		
		private System.DateTime _Timestamp;
		
		private string _ConnectionID;
		
		private int _Options;
		
		private int _State;
		
		public ServiceNowIncident()
		{
			this.Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IncidentID", DbType="NVarChar(100) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		[DataMember(Order=1)]
		public string IncidentID
		{
			get
			{
				return this._IncidentID;
			}
			set
			{
				if ((this._IncidentID != value))
				{
					this.SendPropertyChanging();
					this._IncidentID = value;
					this.SendPropertyChanged("IncidentID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedCount", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
		public int ModifiedCount
		{
			get
			{
				return this._ModifiedCount;
			}
			set
			{
				if ((this._ModifiedCount != value))
				{
					this.SendPropertyChanging();
					this._ModifiedCount = value;
					this.SendPropertyChanged("ModifiedCount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReassignmentCount", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int ReassignmentCount
		{
			get
			{
				return this._ReassignmentCount;
			}
			set
			{
				if ((this._ReassignmentCount != value))
				{
					this.SendPropertyChanging();
					this._ReassignmentCount = value;
					this.SendPropertyChanged("ReassignmentCount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Timestamp", DbType="DateTime NOT NULL")]
		[DataMember(Order=4)]
		public System.DateTime Timestamp
		{
			get
			{
				return this._Timestamp;
			}
			set
			{
				if ((this._Timestamp != value))
				{
					this.SendPropertyChanging();
					this._Timestamp = value;
					this.SendPropertyChanged("Timestamp");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConnectionID", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		[DataMember(Order=5)]
		public string ConnectionID
		{
			get
			{
				return this._ConnectionID;
			}
			set
			{
				if ((this._ConnectionID != value))
				{
					this.SendPropertyChanging();
					this._ConnectionID = value;
					this.SendPropertyChanged("ConnectionID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=6)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_State", DbType="Int NOT NULL")]
		[DataMember(Order=7)]
		public int State
		{
			get
			{
				return this._State;
			}
			set
			{
				if ((this._State != value))
				{
					this.SendPropertyChanging();
					this._State = value;
					this.SendPropertyChanged("State");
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
		
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
		{
			this.Initialize();
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.OnCallPlanExceptionDays")]
	[DataContract()]
	public class OnCallPlanExceptionDay : INotifyPropertyChanging, INotifyPropertyChanged
	{
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification="Designer initialize method.")]
    	[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Too much work.")]
		private void Initialize()
		{
			this._OnCallPlan = default(EntityRef<OnCallPlan>);
		}

		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _OnCallPlanID;
		
		private System.DateTime _ExceptionDay;
		
		private int _Options;
		
		private EntityRef<OnCallPlan> _OnCallPlan;

		public OnCallPlanExceptionDay()
		{
			this.Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMember(Order=1)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OnCallPlanID", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
		public int OnCallPlanID
		{
			get
			{
				return this._OnCallPlanID;
			}
			set
			{
				if ((this._OnCallPlanID != value))
				{
					if (this._OnCallPlan.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._OnCallPlanID = value;
					this.SendPropertyChanged("OnCallPlanID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExceptionDay", DbType="DateTime NOT NULL")]
		[DataMember(Order=3)]
		public System.DateTime ExceptionDay
		{
			get
			{
				return this._ExceptionDay;
			}
			set
			{
				if ((this._ExceptionDay != value))
				{
					this.SendPropertyChanging();
					this._ExceptionDay = value;
					this.SendPropertyChanged("ExceptionDay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=4)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="OnCallPlan_OnCallPlanExceptionDay", Storage="_OnCallPlan", ThisKey="OnCallPlanID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public OnCallPlan OnCallPlan
		{
			get
			{
				return this._OnCallPlan.Entity;
			}
			set
			{
				OnCallPlan previousValue = this._OnCallPlan.Entity;
				if (((previousValue != value) 
							|| (this._OnCallPlan.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._OnCallPlan.Entity = null;
						previousValue.OnCallPlanExceptionDays.Remove(this);
					}
					this._OnCallPlan.Entity = value;
					if ((value != null))
					{
						value.OnCallPlanExceptionDays.Add(this);
						this._OnCallPlanID = value.ID;
					}
					else
					{
						this._OnCallPlanID = default(int);
					}
					this.SendPropertyChanged("OnCallPlan");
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
		
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
		{
			this.Initialize();
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ModuleWCFEndpoints")]
	[DataContract()]
	public class ModuleWCFEndpoint : INotifyPropertyChanging, INotifyPropertyChanged
	{
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification="Designer initialize method.")]
    	[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Too much work.")]
		private void Initialize()
		{
			this._Instance = default(EntityRef<Instance>);
			this._Module = default(EntityRef<Module>);
		}

		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _ServerID;
		
		private int _ModuleID;
		
		private System.Nullable<int> _ModuleServiceID;
		
		private string _WCFEndpoint;
		
		private string _SecurityItem;
		
		private System.Nullable<int> _Options;
		
		private EntityRef<Instance> _Instance;
		
		private EntityRef<Module> _Module;

		public ModuleWCFEndpoint()
		{
			this.Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMember(Order=1)]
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
		[DataMember(Order=2)]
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
					if (this._Instance.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ServerID = value;
					this.SendPropertyChanged("ServerID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleID", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int ModuleID
		{
			get
			{
				return this._ModuleID;
			}
			set
			{
				if ((this._ModuleID != value))
				{
					if (this._Module.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ModuleID = value;
					this.SendPropertyChanged("ModuleID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleServiceID", DbType="Int")]
		[DataMember(Order=4)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_WCFEndpoint", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[DataMember(Order=5)]
		public string WCFEndpoint
		{
			get
			{
				return this._WCFEndpoint;
			}
			set
			{
				if ((this._WCFEndpoint != value))
				{
					this.SendPropertyChanging();
					this._WCFEndpoint = value;
					this.SendPropertyChanged("WCFEndpoint");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SecurityItem", DbType="NVarChar(MAX)")]
		[DataMember(Order=6)]
		public string SecurityItem
		{
			get
			{
				return this._SecurityItem;
			}
			set
			{
				if ((this._SecurityItem != value))
				{
					this.SendPropertyChanging();
					this._SecurityItem = value;
					this.SendPropertyChanged("SecurityItem");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[DataMember(Order=7)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Instance_ModuleWCFEndpoint", Storage="_Instance", ThisKey="ServerID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Instance Instance
		{
			get
			{
				return this._Instance.Entity;
			}
			set
			{
				Instance previousValue = this._Instance.Entity;
				if (((previousValue != value) 
							|| (this._Instance.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Instance.Entity = null;
						previousValue.ModuleWCFEndpoints.Remove(this);
					}
					this._Instance.Entity = value;
					if ((value != null))
					{
						value.ModuleWCFEndpoints.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Module_ModuleWCFEndpoint", Storage="_Module", ThisKey="ModuleID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Module Module
		{
			get
			{
				return this._Module.Entity;
			}
			set
			{
				Module previousValue = this._Module.Entity;
				if (((previousValue != value) 
							|| (this._Module.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Module.Entity = null;
						previousValue.ModuleWCFEndpoints.Remove(this);
					}
					this._Module.Entity = value;
					if ((value != null))
					{
						value.ModuleWCFEndpoints.Add(this);
						this._ModuleID = value.ID;
					}
					else
					{
						this._ModuleID = default(int);
					}
					this.SendPropertyChanged("Module");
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
		
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
		{
			this.Initialize();
		}
	}
}
#pragma warning restore 1591
