namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Policies")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class Policy : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _Name;
		
		private System.Nullable<int> _EventProviderID;
		
		private string _Groupname;
		
		private string _Condition;
		
		private string _Transform;
		
		private System.Nullable<int> _DestinationID;
		
		private System.Nullable<int> _DestinationType;
		
		private string _Destination;
		
		private string _ServiceTo;
		
		private string _DestinationDisplay;
		
		private string _SourceDisplay;
		
		private System.Nullable<int> _EventTypeID;
		
		private System.Nullable<int> _AccessControlItemID;
		
		private bool _Active;
		
		private string _Description;
		
		private string _ServiceID;
		
		private string _ServiceName;
		
		private System.Nullable<int> _CalloutID;
		
		private int _PolicyType;
		
		private System.Nullable<int> _ActionID;
		
		private string _DestinationFullname;
		
		private System.Nullable<int> _ExecutionCountLast24h;
		
		private System.Nullable<long> _ExecutionCountTotal;
		
		private System.Nullable<System.DateTime> _ExecutionLastTimestamp;
		
		private System.Nullable<int> _Options;
		
		private System.Nullable<int> _OwnerID;
		
		private int _PolicyFlags;
		
		private int _PolicyOptions;
		
		private int _Type;
		
		private EntityRef<EventProvider> _EventProvider;
		
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
		
		private EntityRef<EmergencyCallout> _EmergencyCallout;
		
		private EntityRef<AccessControlItem> _AccessControlItem;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntitySet<PolicyTag> _PolicyTags;
		
		private EntitySet<EventParametersDisplayed> _EventParametersDisplayeds;
		
		private EntitySet<MaintenanceWindowPolicy> _MaintenanceWindowPolicies;
		
		public Policy()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventProviderID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public System.Nullable<int> EventProviderID
		{
			get
			{
				return this._EventProviderID;
			}
			set
			{
				if ((this._EventProviderID != value))
				{
					this.SendPropertyChanging();
					this._EventProviderID = value;
					this.SendPropertyChanged("EventProviderID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Groupname", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public string Groupname
		{
			get
			{
				return this._Groupname;
			}
			set
			{
				if ((this._Groupname != value))
				{
					this.SendPropertyChanging();
					this._Groupname = value;
					this.SendPropertyChanged("Groupname");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Condition", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public string Condition
		{
			get
			{
				return this._Condition;
			}
			set
			{
				if ((this._Condition != value))
				{
					this.SendPropertyChanging();
					this._Condition = value;
					this.SendPropertyChanged("Condition");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Transform", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public string Transform
		{
			get
			{
				return this._Transform;
			}
			set
			{
				if ((this._Transform != value))
				{
					this.SendPropertyChanging();
					this._Transform = value;
					this.SendPropertyChanged("Transform");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DestinationID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DestinationType", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public System.Nullable<int> DestinationType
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Destination", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceTo", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public string ServiceTo
		{
			get
			{
				return this._ServiceTo;
			}
			set
			{
				if ((this._ServiceTo != value))
				{
					this.SendPropertyChanging();
					this._ServiceTo = value;
					this.SendPropertyChanged("ServiceTo");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DestinationDisplay", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
		public string DestinationDisplay
		{
			get
			{
				return this._DestinationDisplay;
			}
			set
			{
				if ((this._DestinationDisplay != value))
				{
					this.SendPropertyChanging();
					this._DestinationDisplay = value;
					this.SendPropertyChanged("DestinationDisplay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SourceDisplay", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
		public string SourceDisplay
		{
			get
			{
				return this._SourceDisplay;
			}
			set
			{
				if ((this._SourceDisplay != value))
				{
					this.SendPropertyChanging();
					this._SourceDisplay = value;
					this.SendPropertyChanged("SourceDisplay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventTypeID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
		public System.Nullable<int> EventTypeID
		{
			get
			{
				return this._EventTypeID;
			}
			set
			{
				if ((this._EventTypeID != value))
				{
					this.SendPropertyChanging();
					this._EventTypeID = value;
					this.SendPropertyChanged("EventTypeID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccessControlItemID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=14)]
		public System.Nullable<int> AccessControlItemID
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Active", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=15)]
		public bool Active
		{
			get
			{
				return this._Active;
			}
			set
			{
				if ((this._Active != value))
				{
					this.SendPropertyChanging();
					this._Active = value;
					this.SendPropertyChanged("Active");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=16)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=17)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=18)]
		public string ServiceName
		{
			get
			{
				return this._ServiceName;
			}
			set
			{
				if ((this._ServiceName != value))
				{
					this.SendPropertyChanging();
					this._ServiceName = value;
					this.SendPropertyChanged("ServiceName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CalloutID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=19)]
		public System.Nullable<int> CalloutID
		{
			get
			{
				return this._CalloutID;
			}
			set
			{
				if ((this._CalloutID != value))
				{
					this.SendPropertyChanging();
					this._CalloutID = value;
					this.SendPropertyChanged("CalloutID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PolicyType", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=20)]
		public int PolicyType
		{
			get
			{
				return this._PolicyType;
			}
			set
			{
				if ((this._PolicyType != value))
				{
					this.SendPropertyChanging();
					this._PolicyType = value;
					this.SendPropertyChanged("PolicyType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActionID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=21)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DestinationFullname", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=22)]
		public string DestinationFullname
		{
			get
			{
				return this._DestinationFullname;
			}
			set
			{
				if ((this._DestinationFullname != value))
				{
					this.SendPropertyChanging();
					this._DestinationFullname = value;
					this.SendPropertyChanged("DestinationFullname");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExecutionCountLast24h", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=23)]
		public System.Nullable<int> ExecutionCountLast24h
		{
			get
			{
				return this._ExecutionCountLast24h;
			}
			set
			{
				if ((this._ExecutionCountLast24h != value))
				{
					this.SendPropertyChanging();
					this._ExecutionCountLast24h = value;
					this.SendPropertyChanged("ExecutionCountLast24h");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExecutionCountTotal", DbType="BigInt")]
		[global::System.Runtime.Serialization.DataMember(Order=24)]
		public System.Nullable<long> ExecutionCountTotal
		{
			get
			{
				return this._ExecutionCountTotal;
			}
			set
			{
				if ((this._ExecutionCountTotal != value))
				{
					this.SendPropertyChanging();
					this._ExecutionCountTotal = value;
					this.SendPropertyChanged("ExecutionCountTotal");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExecutionLastTimestamp", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=25)]
		public System.Nullable<System.DateTime> ExecutionLastTimestamp
		{
			get
			{
				return this._ExecutionLastTimestamp;
			}
			set
			{
				if ((this._ExecutionLastTimestamp != value))
				{
					this.SendPropertyChanging();
					this._ExecutionLastTimestamp = value;
					this.SendPropertyChanged("ExecutionLastTimestamp");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=26)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OwnerID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=27)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PolicyFlags", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=28)]
		public int PolicyFlags
		{
			get
			{
				return this._PolicyFlags;
			}
			set
			{
				if ((this._PolicyFlags != value))
				{
					this.SendPropertyChanging();
					this._PolicyFlags = value;
					this.SendPropertyChanged("PolicyFlags");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PolicyOptions", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=29)]
		public int PolicyOptions
		{
			get
			{
				return this._PolicyOptions;
			}
			set
			{
				if ((this._PolicyOptions != value))
				{
					this.SendPropertyChanging();
					this._PolicyOptions = value;
					this.SendPropertyChanged("PolicyOptions");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=30)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventProvider_Policy", Storage="_EventProvider", ThisKey="EventProviderID", OtherKey="ID", IsForeignKey=true)]
		public EventProvider EventProvider
		{
			get
			{
				return this._EventProvider.Entity;
			}
			set
			{
				if (((this._EventProvider.Entity != value) || (this._EventProvider.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._EventProvider.Entity = value;
					if ((value != null))
					{
						this._EventProviderID = value.ID;
					}
					else
					{
						this._EventProviderID = null;
					}
					this.SendPropertyChanged("EventProvider");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_Policy", Storage="_MMPROFILE_Min", ThisKey="OwnerID", OtherKey="ID", IsForeignKey=true)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EmergencyCallout_Policy", Storage="_EmergencyCallout", ThisKey="CalloutID", OtherKey="ID", IsForeignKey=true)]
		public EmergencyCallout EmergencyCallout
		{
			get
			{
				return this._EmergencyCallout.Entity;
			}
			set
			{
				if (((this._EmergencyCallout.Entity != value) || (this._EmergencyCallout.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._EmergencyCallout.Entity = value;
					if ((value != null))
					{
						this._CalloutID = value.ID;
					}
					else
					{
						this._CalloutID = null;
					}
					this.SendPropertyChanged("EmergencyCallout");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AccessControlItem_Policy", Storage="_AccessControlItem", ThisKey="AccessControlItemID", OtherKey="ID", IsForeignKey=true)]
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
					else
					{
						this._AccessControlItemID = null;
					}
					this.SendPropertyChanged("AccessControlItem");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Policy", Storage="_MMPROFILE", ThisKey="OwnerID", OtherKey="ID", IsForeignKey=true)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Policy_PolicyTag", Storage="_PolicyTags", ThisKey="ID", OtherKey="PolicyID")]
		public EntitySet<PolicyTag> PolicyTags
		{
			get
			{
				return this._PolicyTags;
			}
			set
			{
				this._PolicyTags.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Policy_EventParametersDisplayed", Storage="_EventParametersDisplayeds", ThisKey="ID", OtherKey="PolicyID")]
		public EntitySet<EventParametersDisplayed> EventParametersDisplayeds
		{
			get
			{
				return this._EventParametersDisplayeds;
			}
			set
			{
				this._EventParametersDisplayeds.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Policy_MaintenanceWindowPolicy", Storage="_MaintenanceWindowPolicies", ThisKey="ID", OtherKey="PolicyID")]
		public EntitySet<MaintenanceWindowPolicy> MaintenanceWindowPolicies
		{
			get
			{
				return this._MaintenanceWindowPolicies;
			}
			set
			{
				this._MaintenanceWindowPolicies.Assign(value);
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
			this._EventProvider = default(EntityRef<EventProvider>);
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._EmergencyCallout = default(EntityRef<EmergencyCallout>);
			this._AccessControlItem = default(EntityRef<AccessControlItem>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
			this._PolicyTags = new EntitySet<PolicyTag>();
			this._EventParametersDisplayeds = new EntitySet<EventParametersDisplayed>();
			this._MaintenanceWindowPolicies = new EntitySet<MaintenanceWindowPolicy>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
