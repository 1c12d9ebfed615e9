namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TimeFramesPerDays")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class TimeFramesPerDay : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _FirstDayIndex;
		
		private int _LastDayIndex;
		
		private int _TimePerDayBegin;
		
		private int _TimePerDayEnd;
		
		private System.Nullable<int> _DaysInterval;
		
		private System.Nullable<System.DateTime> _DaysIntervalStart;
		
		private System.Nullable<int> _Options;
		
		private int _TimeFrameProfileID;
		
		private EntityRef<TimeFrameProfile> _TimeFrameProfile;
		
		public TimeFramesPerDay()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FirstDayIndex", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public int FirstDayIndex
		{
			get
			{
				return this._FirstDayIndex;
			}
			set
			{
				if ((this._FirstDayIndex != value))
				{
					this.SendPropertyChanging();
					this._FirstDayIndex = value;
					this.SendPropertyChanged("FirstDayIndex");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastDayIndex", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public int LastDayIndex
		{
			get
			{
				return this._LastDayIndex;
			}
			set
			{
				if ((this._LastDayIndex != value))
				{
					this.SendPropertyChanging();
					this._LastDayIndex = value;
					this.SendPropertyChanged("LastDayIndex");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimePerDayBegin", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public int TimePerDayBegin
		{
			get
			{
				return this._TimePerDayBegin;
			}
			set
			{
				if ((this._TimePerDayBegin != value))
				{
					this.SendPropertyChanging();
					this._TimePerDayBegin = value;
					this.SendPropertyChanged("TimePerDayBegin");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimePerDayEnd", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public int TimePerDayEnd
		{
			get
			{
				return this._TimePerDayEnd;
			}
			set
			{
				if ((this._TimePerDayEnd != value))
				{
					this.SendPropertyChanging();
					this._TimePerDayEnd = value;
					this.SendPropertyChanged("TimePerDayEnd");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DaysInterval", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public System.Nullable<int> DaysInterval
		{
			get
			{
				return this._DaysInterval;
			}
			set
			{
				if ((this._DaysInterval != value))
				{
					this.SendPropertyChanging();
					this._DaysInterval = value;
					this.SendPropertyChanged("DaysInterval");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DaysIntervalStart", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public System.Nullable<System.DateTime> DaysIntervalStart
		{
			get
			{
				return this._DaysIntervalStart;
			}
			set
			{
				if ((this._DaysIntervalStart != value))
				{
					this.SendPropertyChanging();
					this._DaysIntervalStart = value;
					this.SendPropertyChanged("DaysIntervalStart");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeFrameProfileID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public int TimeFrameProfileID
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TimeFrameProfile_TimeFramesPerDay", Storage="_TimeFrameProfile", ThisKey="TimeFrameProfileID", OtherKey="ID", IsForeignKey=true)]
		public TimeFrameProfile TimeFrameProfile
		{
			get
			{
				return this._TimeFrameProfile.Entity;
			}
			set
			{
				TimeFrameProfile previousValue = this._TimeFrameProfile.Entity;
				if (((previousValue != value) || (this._TimeFrameProfile.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TimeFrameProfile.Entity = null;
						previousValue.TimeFramesPerDays.Remove(this);
					}
					this._TimeFrameProfile.Entity = value;
					if ((value != null))
					{
						value.TimeFramesPerDays.Add(this);
						this._TimeFrameProfileID = value.ID;
					}
					else
					{
						this._TimeFrameProfileID = default(int);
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
