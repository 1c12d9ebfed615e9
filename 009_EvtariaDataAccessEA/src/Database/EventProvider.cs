namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.EventProviders")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class EventProvider : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private Evtaria.Common.Definitions.EnterpriseAlert.EventProviderTypes _ProviderType;
		
		private string _Name;
		
		private Evtaria.Common.Definitions.EnterpriseAlert.EventProviderOptions _ProviderOptions;
		
		private string _ServiceID;
		
		private string _ResponseAddress;
		
		private string _LicenseName;
		
		private string _DisplayName;
		
		private System.Nullable<int> _Type;
		
		private System.DateTime _DateCreated;
		
		private string _Description;
		
		private System.Nullable<int> _Options;
		
		private string _ProviderDisplayName;
		
		private Evtaria.Common.Definitions.MediaType.MediaTypes _RelatedMediaType;
		
		private string _ImageUrl;
		
		private string _ClientAddress;
		
		private System.Nullable<int> _UserID;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntitySet<EventParameter> _EventParameters;
		
		private EntitySet<Policy> _Policies;
		
		private EntitySet<EventType> _EventTypes;
		
		private EntitySet<EmergencyCallout> _EmergencyCallouts;
		
		private EntitySet<EAEvent> _EAEvents;
		
		public EventProvider()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProviderType", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public Evtaria.Common.Definitions.EnterpriseAlert.EventProviderTypes ProviderType
		{
			get
			{
				return this._ProviderType;
			}
			set
			{
				if ((this._ProviderType != value))
				{
					this.SendPropertyChanging();
					this._ProviderType = value;
					this.SendPropertyChanged("ProviderType");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProviderOptions", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public Evtaria.Common.Definitions.EnterpriseAlert.EventProviderOptions ProviderOptions
		{
			get
			{
				return this._ProviderOptions;
			}
			set
			{
				if ((this._ProviderOptions != value))
				{
					this.SendPropertyChanging();
					this._ProviderOptions = value;
					this.SendPropertyChanged("ProviderOptions");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ResponseAddress", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public string ResponseAddress
		{
			get
			{
				return this._ResponseAddress;
			}
			set
			{
				if ((this._ResponseAddress != value))
				{
					this.SendPropertyChanging();
					this._ResponseAddress = value;
					this.SendPropertyChanged("ResponseAddress");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LicenseName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public string LicenseName
		{
			get
			{
				return this._LicenseName;
			}
			set
			{
				if ((this._LicenseName != value))
				{
					this.SendPropertyChanging();
					this._LicenseName = value;
					this.SendPropertyChanged("LicenseName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public string DisplayName
		{
			get
			{
				return this._DisplayName;
			}
			set
			{
				if ((this._DisplayName != value))
				{
					this.SendPropertyChanging();
					this._DisplayName = value;
					this.SendPropertyChanged("DisplayName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public System.Nullable<int> Type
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateCreated", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public System.DateTime DateCreated
		{
			get
			{
				return this._DateCreated;
			}
			set
			{
				if ((this._DateCreated != value))
				{
					this.SendPropertyChanging();
					this._DateCreated = value;
					this.SendPropertyChanged("DateCreated");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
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
		[global::System.Runtime.Serialization.DataMember(Order=12)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProviderDisplayName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
		public string ProviderDisplayName
		{
			get
			{
				return this._ProviderDisplayName;
			}
			set
			{
				if ((this._ProviderDisplayName != value))
				{
					this.SendPropertyChanging();
					this._ProviderDisplayName = value;
					this.SendPropertyChanged("ProviderDisplayName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RelatedMediaType", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=14)]
		public Evtaria.Common.Definitions.MediaType.MediaTypes RelatedMediaType
		{
			get
			{
				return this._RelatedMediaType;
			}
			set
			{
				if ((this._RelatedMediaType != value))
				{
					this.SendPropertyChanging();
					this._RelatedMediaType = value;
					this.SendPropertyChanged("RelatedMediaType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ImageUrl", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=15)]
		public string ImageUrl
		{
			get
			{
				return this._ImageUrl;
			}
			set
			{
				if ((this._ImageUrl != value))
				{
					this.SendPropertyChanging();
					this._ImageUrl = value;
					this.SendPropertyChanged("ImageUrl");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientAddress", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=16)]
		public string ClientAddress
		{
			get
			{
				return this._ClientAddress;
			}
			set
			{
				if ((this._ClientAddress != value))
				{
					this.SendPropertyChanging();
					this._ClientAddress = value;
					this.SendPropertyChanged("ClientAddress");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=17)]
		public System.Nullable<int> UserID
		{
			get
			{
				return this._UserID;
			}
			set
			{
				if ((this._UserID != value))
				{
					this.SendPropertyChanging();
					this._UserID = value;
					this.SendPropertyChanged("UserID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_EventProvider", Storage="_MMPROFILE", ThisKey="UserID", OtherKey="ID", IsForeignKey=true)]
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
						this._UserID = value.ID;
					}
					else
					{
						this._UserID = null;
					}
					this.SendPropertyChanged("MMPROFILE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventProvider_EventParameter", Storage="_EventParameters", ThisKey="ID", OtherKey="ProviderID")]
		public EntitySet<EventParameter> EventParameters
		{
			get
			{
				return this._EventParameters;
			}
			set
			{
				this._EventParameters.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventProvider_Policy", Storage="_Policies", ThisKey="ID", OtherKey="EventProviderID")]
		public EntitySet<Policy> Policies
		{
			get
			{
				return this._Policies;
			}
			set
			{
				this._Policies.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventProvider_EventType", Storage="_EventTypes", ThisKey="ID", OtherKey="ProviderID")]
		public EntitySet<EventType> EventTypes
		{
			get
			{
				return this._EventTypes;
			}
			set
			{
				this._EventTypes.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventProvider_EmergencyCallout", Storage="_EmergencyCallouts", ThisKey="ID", OtherKey="EventProviderID")]
		public EntitySet<EmergencyCallout> EmergencyCallouts
		{
			get
			{
				return this._EmergencyCallouts;
			}
			set
			{
				this._EmergencyCallouts.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventProvider_EAEvent", Storage="_EAEvents", ThisKey="ID", OtherKey="EventProviderID")]
		public EntitySet<EAEvent> EAEvents
		{
			get
			{
				return this._EAEvents;
			}
			set
			{
				this._EAEvents.Assign(value);
			}
		}
		
		/// <summary>
		/// True once SetParameters has run on a provider whose parameters were loaded with it.
		/// </summary>
		public bool IsLoaded { get; private set; }
		
		/// <summary>
		/// Called only after the parameters were eager-loaded with the provider; marks them as
		/// present, so they can be read after the context is gone.
		/// </summary>
		internal void SetParameters()
		{
			this.EventParameters.Load();
			IsLoaded = true;
		}
		
		/// <summary>
		/// A provider can stand for several media types; any one of them matches.
		/// </summary>
		public bool MatchesMediaType(Evtaria.Common.Definitions.MediaType.MediaTypes mediaType)
		{
			return (this.RelatedMediaType & mediaType) != 0;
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
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
			this._EventParameters = new EntitySet<EventParameter>();
			this._Policies = new EntitySet<Policy>();
			this._EventTypes = new EntitySet<EventType>();
			this._EmergencyCallouts = new EntitySet<EmergencyCallout>();
			this._EAEvents = new EntitySet<EAEvent>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
