namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ServiceActionSynches")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class ServiceActionSynch : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _Action;
		
		private System.Nullable<int> _ModuleID;
		
		private System.Nullable<int> _ServiceID;
		
		private System.Nullable<System.DateTime> _ReservedFrom;
		
		private System.DateTime _ReservedUntil;
		
		private System.DateTime _ServerTimestamp;
		
		private int _ServerInstanceID;
		
		private System.Nullable<int> _Options;
		
		public ServiceActionSynch()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Action", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public string Action
		{
			get
			{
				return this._Action;
			}
			set
			{
				if ((this._Action != value))
				{
					this.SendPropertyChanging();
					this._Action = value;
					this.SendPropertyChanged("Action");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public System.Nullable<int> ModuleID
		{
			get
			{
				return this._ModuleID;
			}
			set
			{
				if ((this._ModuleID != value))
				{
					this.SendPropertyChanging();
					this._ModuleID = value;
					this.SendPropertyChanged("ModuleID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public System.Nullable<int> ServiceID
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReservedFrom", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public System.Nullable<System.DateTime> ReservedFrom
		{
			get
			{
				return this._ReservedFrom;
			}
			set
			{
				if ((this._ReservedFrom != value))
				{
					this.SendPropertyChanging();
					this._ReservedFrom = value;
					this.SendPropertyChanged("ReservedFrom");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReservedUntil", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public System.DateTime ReservedUntil
		{
			get
			{
				return this._ReservedUntil;
			}
			set
			{
				if ((this._ReservedUntil != value))
				{
					this.SendPropertyChanging();
					this._ReservedUntil = value;
					this.SendPropertyChanged("ReservedUntil");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerTimestamp", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public System.DateTime ServerTimestamp
		{
			get
			{
				return this._ServerTimestamp;
			}
			set
			{
				if ((this._ServerTimestamp != value))
				{
					this.SendPropertyChanging();
					this._ServerTimestamp = value;
					this.SendPropertyChanged("ServerTimestamp");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerInstanceID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public int ServerInstanceID
		{
			get
			{
				return this._ServerInstanceID;
			}
			set
			{
				if ((this._ServerInstanceID != value))
				{
					this.SendPropertyChanging();
					this._ServerInstanceID = value;
					this.SendPropertyChanged("ServerInstanceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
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
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
