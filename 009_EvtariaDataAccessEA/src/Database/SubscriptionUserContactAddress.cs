namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.SubscriptionUserContactAddresses")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class SubscriptionUserContactAddress : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _MediaType;
		
		private string _Site;
		
		private string _Address;
		
		private string _Device;
		
		private int _SubscriptionUserID;
		
		private EntityRef<SubscriptionUser> _SubscriptionUser;
		
		public SubscriptionUserContactAddress()
		{
			this.Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MediaType", DbType="NVarChar(255) NOT NULL", IsPrimaryKey=true, CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMember(Order=1)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Site", DbType="NVarChar(255) NOT NULL", IsPrimaryKey=true, CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Address", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string Address
		{
			get
			{
				return this._Address;
			}
			set
			{
				if ((this._Address != value))
				{
					this.SendPropertyChanging();
					this._Address = value;
					this.SendPropertyChanged("Address");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Device", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubscriptionUserID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public int SubscriptionUserID
		{
			get
			{
				return this._SubscriptionUserID;
			}
			set
			{
				if ((this._SubscriptionUserID != value))
				{
					this.SendPropertyChanging();
					this._SubscriptionUserID = value;
					this.SendPropertyChanged("SubscriptionUserID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="SubscriptionUser_SubscriptionUserContactAddress", Storage="_SubscriptionUser", ThisKey="SubscriptionUserID", OtherKey="ID", IsForeignKey=true)]
		public SubscriptionUser SubscriptionUser
		{
			get
			{
				return this._SubscriptionUser.Entity;
			}
			set
			{
				if (((this._SubscriptionUser.Entity != value) || (this._SubscriptionUser.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._SubscriptionUser.Entity = value;
					if ((value != null))
					{
						this._SubscriptionUserID = value.ID;
					}
					this.SendPropertyChanged("SubscriptionUser");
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
			this._SubscriptionUser = default(EntityRef<SubscriptionUser>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
