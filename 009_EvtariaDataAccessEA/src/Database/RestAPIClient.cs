namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.RestAPIClients")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class RestAPIClient : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private System.DateTime _LastModified;
		
		private string _APIKey;
		
		private System.Nullable<int> _Options;
		
		private int _EventProviderID;
		
		private System.Nullable<int> _ModuleConfigurationItemID;
		
		private EntityRef<ModuleConfigurationItem> _ModuleConfigurationItem;
		
		private EntityRef<EventProvider> _EventProvider;
		
		private EntitySet<RestAPIEventParameter> _RestAPIEventParameters;
		
		public RestAPIClient()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastModified", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public System.DateTime LastModified
		{
			get
			{
				return this._LastModified;
			}
			set
			{
				if ((this._LastModified != value))
				{
					this.SendPropertyChanging();
					this._LastModified = value;
					this.SendPropertyChanged("LastModified");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_APIKey", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string APIKey
		{
			get
			{
				return this._APIKey;
			}
			set
			{
				if ((this._APIKey != value))
				{
					this.SendPropertyChanging();
					this._APIKey = value;
					this.SendPropertyChanged("APIKey");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventProviderID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public int EventProviderID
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleConfigurationItemID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public System.Nullable<int> ModuleConfigurationItemID
		{
			get
			{
				return this._ModuleConfigurationItemID;
			}
			set
			{
				if ((this._ModuleConfigurationItemID != value))
				{
					this.SendPropertyChanging();
					this._ModuleConfigurationItemID = value;
					this.SendPropertyChanged("ModuleConfigurationItemID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ModuleConfigurationItem_RestAPIClient", Storage="_ModuleConfigurationItem", ThisKey="ModuleConfigurationItemID", OtherKey="ID", IsForeignKey=true)]
		public ModuleConfigurationItem ModuleConfigurationItem
		{
			get
			{
				return this._ModuleConfigurationItem.Entity;
			}
			set
			{
				if (((this._ModuleConfigurationItem.Entity != value) || (this._ModuleConfigurationItem.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._ModuleConfigurationItem.Entity = value;
					if ((value != null))
					{
						this._ModuleConfigurationItemID = value.ID;
					}
					else
					{
						this._ModuleConfigurationItemID = null;
					}
					this.SendPropertyChanged("ModuleConfigurationItem");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventProvider_RestAPIClient", Storage="_EventProvider", ThisKey="EventProviderID", OtherKey="ID", IsForeignKey=true)]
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
					this.SendPropertyChanged("EventProvider");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="RestAPIClient_RestAPIEventParameter", Storage="_RestAPIEventParameters", ThisKey="ID", OtherKey="RestAPIClientID")]
		public EntitySet<RestAPIEventParameter> RestAPIEventParameters
		{
			get
			{
				return this._RestAPIEventParameters;
			}
			set
			{
				this._RestAPIEventParameters.Assign(value);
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
			this._ModuleConfigurationItem = default(EntityRef<ModuleConfigurationItem>);
			this._EventProvider = default(EntityRef<EventProvider>);
			this._RestAPIEventParameters = new EntitySet<RestAPIEventParameter>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
