namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MediaChains")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class MediaChain : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private System.Nullable<int> _Options;
		
		private EntitySet<MediaChainItem> _MediaChainItems;
		
		private EntitySet<MediaChainItemsBackup> _MediaChainItemsBackups;
		
		private EntitySet<NotificationProfile> _NotificationProfiles;
		
		public MediaChain()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MediaChain_MediaChainItem", Storage="_MediaChainItems", ThisKey="ID", OtherKey="MediaChainID")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MediaChain_MediaChainItemsBackup", Storage="_MediaChainItemsBackups", ThisKey="ID", OtherKey="MediaChainID")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MediaChain_NotificationProfile", Storage="_NotificationProfiles", ThisKey="ID", OtherKey="MediaChainID")]
		public EntitySet<NotificationProfile> NotificationProfiles
		{
			get
			{
				return this._NotificationProfiles;
			}
			set
			{
				this._NotificationProfiles.Assign(value);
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
		
		private void attach_MediaChainItems(MediaChainItem entity)
		{
			this.SendPropertyChanging();
			entity.MediaChain = this;
		}
		
		private void detach_MediaChainItems(MediaChainItem entity)
		{
			this.SendPropertyChanging();
			entity.MediaChain = null;
		}
		
		private void attach_MediaChainItemsBackups(MediaChainItemsBackup entity)
		{
			this.SendPropertyChanging();
			entity.MediaChain = this;
		}
		
		private void detach_MediaChainItemsBackups(MediaChainItemsBackup entity)
		{
			this.SendPropertyChanging();
			entity.MediaChain = null;
		}
		
		private void Initialize()
		{
			this._MediaChainItems = new EntitySet<MediaChainItem>(new Action<MediaChainItem>(this.attach_MediaChainItems), new Action<MediaChainItem>(this.detach_MediaChainItems));
			this._MediaChainItemsBackups = new EntitySet<MediaChainItemsBackup>(new Action<MediaChainItemsBackup>(this.attach_MediaChainItemsBackups), new Action<MediaChainItemsBackup>(this.detach_MediaChainItemsBackups));
			this._NotificationProfiles = new EntitySet<NotificationProfile>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
