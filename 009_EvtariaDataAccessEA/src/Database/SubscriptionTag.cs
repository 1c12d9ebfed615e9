namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.SubscriptionTags")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class SubscriptionTag : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _Name;
		
		private string _Description;
		
		private bool _IsADSynchronized;
		
		private string _ADName;
		
		private string _ADDescription;
		
		private bool _IsPublic;
		
		private Evtaria.Models.Feeds.FeedOptions _FeedOptions;
		
		private System.Nullable<int> _SubscriberCount;
		
		private System.DateTime _LastNotified;
		
		private System.Nullable<int> _Options;
		
		private bool _IsEnabled;
		
		private EntitySet<Subscription> _Subscriptions;
		
		private EntitySet<SubscriptionFeedTag> _SubscriptionFeedTags;
		
		public SubscriptionTag()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsADSynchronized", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public bool IsADSynchronized
		{
			get
			{
				return this._IsADSynchronized;
			}
			set
			{
				if ((this._IsADSynchronized != value))
				{
					this.SendPropertyChanging();
					this._IsADSynchronized = value;
					this.SendPropertyChanged("IsADSynchronized");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public string ADName
		{
			get
			{
				return this._ADName;
			}
			set
			{
				if ((this._ADName != value))
				{
					this.SendPropertyChanging();
					this._ADName = value;
					this.SendPropertyChanged("ADName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADDescription", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public string ADDescription
		{
			get
			{
				return this._ADDescription;
			}
			set
			{
				if ((this._ADDescription != value))
				{
					this.SendPropertyChanging();
					this._ADDescription = value;
					this.SendPropertyChanged("ADDescription");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsPublic", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public bool IsPublic
		{
			get
			{
				return this._IsPublic;
			}
			set
			{
				if ((this._IsPublic != value))
				{
					this.SendPropertyChanging();
					this._IsPublic = value;
					this.SendPropertyChanged("IsPublic");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FeedOptions", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public Evtaria.Models.Feeds.FeedOptions FeedOptions
		{
			get
			{
				return this._FeedOptions;
			}
			set
			{
				if ((this._FeedOptions != value))
				{
					this.SendPropertyChanging();
					this._FeedOptions = value;
					this.SendPropertyChanged("FeedOptions");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubscriberCount", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public System.Nullable<int> SubscriberCount
		{
			get
			{
				return this._SubscriberCount;
			}
			set
			{
				if ((this._SubscriberCount != value))
				{
					this.SendPropertyChanging();
					this._SubscriberCount = value;
					this.SendPropertyChanged("SubscriberCount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastNotified", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public System.DateTime LastNotified
		{
			get
			{
				return this._LastNotified;
			}
			set
			{
				if ((this._LastNotified != value))
				{
					this.SendPropertyChanging();
					this._LastNotified = value;
					this.SendPropertyChanged("LastNotified");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsEnabled", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
		public bool IsEnabled
		{
			get
			{
				return this._IsEnabled;
			}
			set
			{
				if ((this._IsEnabled != value))
				{
					this.SendPropertyChanging();
					this._IsEnabled = value;
					this.SendPropertyChanged("IsEnabled");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="SubscriptionTag_Subscription", Storage="_Subscriptions", ThisKey="ID", OtherKey="SubscriptionTagID")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="SubscriptionTag_SubscriptionFeedTag", Storage="_SubscriptionFeedTags", ThisKey="ID", OtherKey="SubscriptionTagID")]
		public EntitySet<SubscriptionFeedTag> SubscriptionFeedTags
		{
			get
			{
				return this._SubscriptionFeedTags;
			}
			set
			{
				this._SubscriptionFeedTags.Assign(value);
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
			this._Subscriptions = new EntitySet<Subscription>();
			this._SubscriptionFeedTags = new EntitySet<SubscriptionFeedTag>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
