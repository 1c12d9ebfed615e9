namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ModuleServiceEvents")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class ModuleServiceEvent : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _ModuleServiceID;
		
		private string _ObjectID;
		
		private byte _State;
		
		private System.DateTime _ExternalTimestamp;
		
		private System.DateTime _ServiceTimestamp;
		
		private System.Nullable<int> _Options;
		
		public ModuleServiceEvent()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleServiceID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public int ModuleServiceID
		{
			get
			{
				return this._ModuleServiceID;
			}
			set
			{
				if ((this._ModuleServiceID != value))
				{
					this.SendPropertyChanging();
					this._ModuleServiceID = value;
					this.SendPropertyChanged("ModuleServiceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string ObjectID
		{
			get
			{
				return this._ObjectID;
			}
			set
			{
				if ((this._ObjectID != value))
				{
					this.SendPropertyChanging();
					this._ObjectID = value;
					this.SendPropertyChanged("ObjectID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_State", DbType="TinyInt NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public byte State
		{
			get
			{
				return this._State;
			}
			set
			{
				if ((this._State != value))
				{
					this.SendPropertyChanging();
					this._State = value;
					this.SendPropertyChanged("State");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExternalTimestamp", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public System.DateTime ExternalTimestamp
		{
			get
			{
				return this._ExternalTimestamp;
			}
			set
			{
				if ((this._ExternalTimestamp != value))
				{
					this.SendPropertyChanging();
					this._ExternalTimestamp = value;
					this.SendPropertyChanged("ExternalTimestamp");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceTimestamp", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public System.DateTime ServiceTimestamp
		{
			get
			{
				return this._ServiceTimestamp;
			}
			set
			{
				if ((this._ServiceTimestamp != value))
				{
					this.SendPropertyChanging();
					this._ServiceTimestamp = value;
					this.SendPropertyChanged("ServiceTimestamp");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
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
