namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.NotificationProfiles")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class NotificationProfile : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private System.Nullable<int> _TimeFrameProfileID;
		
		private int _MediaChainID;
		
		private System.Nullable<int> _Options;
		
		private System.Nullable<int> _ProfileID;
		
		private EntityRef<MediaChain> _MediaChain;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntityRef<TimeFrameProfile> _TimeFrameProfile;
		
		public NotificationProfile()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeFrameProfileID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public System.Nullable<int> TimeFrameProfileID
		{
			get
			{
				return this._TimeFrameProfileID;
			}
			set
			{
				if ((this._TimeFrameProfileID != value))
				{
					this.SendPropertyChanging();
					this._TimeFrameProfileID = value;
					this.SendPropertyChanged("TimeFrameProfileID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MediaChainID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public int MediaChainID
		{
			get
			{
				return this._MediaChainID;
			}
			set
			{
				if ((this._MediaChainID != value))
				{
					this.SendPropertyChanging();
					this._MediaChainID = value;
					this.SendPropertyChanged("MediaChainID");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MediaChain_NotificationProfile", Storage="_MediaChain", ThisKey="MediaChainID", OtherKey="ID", IsForeignKey=true)]
		public MediaChain MediaChain
		{
			get
			{
				return this._MediaChain.Entity;
			}
			set
			{
				if (((this._MediaChain.Entity != value) || (this._MediaChain.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._MediaChain.Entity = value;
					if ((value != null))
					{
						this._MediaChainID = value.ID;
					}
					this.SendPropertyChanged("MediaChain");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_NotificationProfile", Storage="_MMPROFILE", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TimeFrameProfile_NotificationProfile", Storage="_TimeFrameProfile", ThisKey="TimeFrameProfileID", OtherKey="ID", IsForeignKey=true)]
		public TimeFrameProfile TimeFrameProfile
		{
			get
			{
				return this._TimeFrameProfile.Entity;
			}
			set
			{
				if (((this._TimeFrameProfile.Entity != value) || (this._TimeFrameProfile.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._TimeFrameProfile.Entity = value;
					if ((value != null))
					{
						this._TimeFrameProfileID = value.ID;
					}
					else
					{
						this._TimeFrameProfileID = null;
					}
					this.SendPropertyChanged("TimeFrameProfile");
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
			this._MediaChain = default(EntityRef<MediaChain>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
			this._TimeFrameProfile = default(EntityRef<TimeFrameProfile>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
