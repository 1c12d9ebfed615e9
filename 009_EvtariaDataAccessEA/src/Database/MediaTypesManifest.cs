namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MediaTypesManifests")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class MediaTypesManifest : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _MediaType;
		
		private string _Site;
		
		private string _SiteDisplay;
		
		private string _AddressDisplayName;
		
		private System.Nullable<int> _DisplayOrder;
		
		private string _Device;
		
		private System.Nullable<int> _Options;
		
		private string _MediaTypeDisplay;
		
		private string _Icon;
		
		private string _MediaTypeTooltipDisplay;
		
		private string _AddressTooltipDisplay;
		
		private string _Meta;
		
		private System.Nullable<int> _ProfileID;
		
		private string _Media;
		
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntitySet<MediaChainItemsBackup> _MediaChainItemsBackups;
		
		private EntitySet<MediaChainItem> _MediaChainItems;
		
		private EntitySet<TeamPublishAddress> _TeamPublishAddresses;
		
		public MediaTypesManifest()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MediaType", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public string MediaType
		{
			get
			{
				return this._MediaType;
			}
			set
			{
				if ((this._MediaType != value))
				{
					this.SendPropertyChanging();
					this._MediaType = value;
					this.SendPropertyChanged("MediaType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Site", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string Site
		{
			get
			{
				return this._Site;
			}
			set
			{
				if ((this._Site != value))
				{
					this.SendPropertyChanging();
					this._Site = value;
					this.SendPropertyChanged("Site");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SiteDisplay", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public string SiteDisplay
		{
			get
			{
				return this._SiteDisplay;
			}
			set
			{
				if ((this._SiteDisplay != value))
				{
					this.SendPropertyChanging();
					this._SiteDisplay = value;
					this.SendPropertyChanged("SiteDisplay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AddressDisplayName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public string AddressDisplayName
		{
			get
			{
				return this._AddressDisplayName;
			}
			set
			{
				if ((this._AddressDisplayName != value))
				{
					this.SendPropertyChanging();
					this._AddressDisplayName = value;
					this.SendPropertyChanged("AddressDisplayName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayOrder", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public System.Nullable<int> DisplayOrder
		{
			get
			{
				return this._DisplayOrder;
			}
			set
			{
				if ((this._DisplayOrder != value))
				{
					this.SendPropertyChanging();
					this._DisplayOrder = value;
					this.SendPropertyChanged("DisplayOrder");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Device", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public string Device
		{
			get
			{
				return this._Device;
			}
			set
			{
				if ((this._Device != value))
				{
					this.SendPropertyChanging();
					this._Device = value;
					this.SendPropertyChanged("Device");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MediaTypeDisplay", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public string MediaTypeDisplay
		{
			get
			{
				return this._MediaTypeDisplay;
			}
			set
			{
				if ((this._MediaTypeDisplay != value))
				{
					this.SendPropertyChanging();
					this._MediaTypeDisplay = value;
					this.SendPropertyChanged("MediaTypeDisplay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Icon", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public string Icon
		{
			get
			{
				return this._Icon;
			}
			set
			{
				if ((this._Icon != value))
				{
					this.SendPropertyChanging();
					this._Icon = value;
					this.SendPropertyChanged("Icon");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MediaTypeTooltipDisplay", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
		public string MediaTypeTooltipDisplay
		{
			get
			{
				return this._MediaTypeTooltipDisplay;
			}
			set
			{
				if ((this._MediaTypeTooltipDisplay != value))
				{
					this.SendPropertyChanging();
					this._MediaTypeTooltipDisplay = value;
					this.SendPropertyChanged("MediaTypeTooltipDisplay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AddressTooltipDisplay", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
		public string AddressTooltipDisplay
		{
			get
			{
				return this._AddressTooltipDisplay;
			}
			set
			{
				if ((this._AddressTooltipDisplay != value))
				{
					this.SendPropertyChanging();
					this._AddressTooltipDisplay = value;
					this.SendPropertyChanged("AddressTooltipDisplay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Meta", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
		public string Meta
		{
			get
			{
				return this._Meta;
			}
			set
			{
				if ((this._Meta != value))
				{
					this.SendPropertyChanging();
					this._Meta = value;
					this.SendPropertyChanged("Meta");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=14)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Media", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=15)]
		public string Media
		{
			get
			{
				return this._Media;
			}
			set
			{
				if ((this._Media != value))
				{
					this.SendPropertyChanging();
					this._Media = value;
					this.SendPropertyChanged("Media");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_MediaTypesManifest", Storage="_MMPROFILE_Min", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_MediaTypesManifest", Storage="_MMPROFILE", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MediaTypesManifest_MediaChainItemsBackup", Storage="_MediaChainItemsBackups", ThisKey="ID", OtherKey="MediaTypeID")]
		public EntitySet<MediaChainItemsBackup> MediaChainItemsBackups
		{
			get
			{
				return this._MediaChainItemsBackups;
			}
			set
			{
				this._MediaChainItemsBackups.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MediaTypesManifest_MediaChainItem", Storage="_MediaChainItems", ThisKey="ID", OtherKey="MediaTypeID")]
		public EntitySet<MediaChainItem> MediaChainItems
		{
			get
			{
				return this._MediaChainItems;
			}
			set
			{
				this._MediaChainItems.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MediaTypesManifest_TeamPublishAddress", Storage="_TeamPublishAddresses", ThisKey="ID", OtherKey="MediaTypeID")]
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
			this._MediaChainItemsBackups = new EntitySet<MediaChainItemsBackup>();
			this._MediaChainItems = new EntitySet<MediaChainItem>();
			this._TeamPublishAddresses = new EntitySet<TeamPublishAddress>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
