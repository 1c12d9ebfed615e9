namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.AlertNotificationDetails")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class AlertNotificationDetail : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private System.Nullable<int> _Status;
		
		private System.Nullable<int> _MessageStatus;
		
		private System.Nullable<int> _MMTICKETMESSAGEID;
		
		private EntityRef<MMTICKETMESSAGE> _MMTICKETMESSAGE;
		
		public AlertNotificationDetail()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public System.Nullable<int> Status
		{
			get
			{
				return this._Status;
			}
			set
			{
				if ((this._Status != value))
				{
					this.SendPropertyChanging();
					this._Status = value;
					this.SendPropertyChanged("Status");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageStatus", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public System.Nullable<int> MessageStatus
		{
			get
			{
				return this._MessageStatus;
			}
			set
			{
				if ((this._MessageStatus != value))
				{
					this.SendPropertyChanging();
					this._MessageStatus = value;
					this.SendPropertyChanged("MessageStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MMTICKETMESSAGEID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public System.Nullable<int> MMTICKETMESSAGEID
		{
			get
			{
				return this._MMTICKETMESSAGEID;
			}
			set
			{
				if ((this._MMTICKETMESSAGEID != value))
				{
					this.SendPropertyChanging();
					this._MMTICKETMESSAGEID = value;
					this.SendPropertyChanged("MMTICKETMESSAGEID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMTICKETMESSAGE_AlertNotificationDetail", Storage="_MMTICKETMESSAGE", ThisKey="MMTICKETMESSAGEID", OtherKey="ID", IsForeignKey=true)]
		public MMTICKETMESSAGE MMTICKETMESSAGE
		{
			get
			{
				return this._MMTICKETMESSAGE.Entity;
			}
			set
			{
				if (((this._MMTICKETMESSAGE.Entity != value) || (this._MMTICKETMESSAGE.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._MMTICKETMESSAGE.Entity = value;
					if ((value != null))
					{
						this._MMTICKETMESSAGEID = value.ID;
					}
					else
					{
						this._MMTICKETMESSAGEID = null;
					}
					this.SendPropertyChanged("MMTICKETMESSAGE");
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
			this._MMTICKETMESSAGE = default(EntityRef<MMTICKETMESSAGE>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
