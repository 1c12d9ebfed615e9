namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MMROUTINGS")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class MMROUTING : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _NAME;
		
		private string _MSGTYPE;
		
		private string _PREFIX;
		
		private string _SERVICE;
		
		private string _ServiceID;
		
		private System.Nullable<int> _PRIORITY;
		
		private System.Nullable<int> _OPTIONS;
		
		private System.Nullable<int> _ORDER;
		
		private System.Nullable<int> _STATUS;
		
		public MMROUTING()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NAME", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public string NAME
		{
			get
			{
				return this._NAME;
			}
			set
			{
				if ((this._NAME != value))
				{
					this.SendPropertyChanging();
					this._NAME = value;
					this.SendPropertyChanged("NAME");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGTYPE", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string MSGTYPE
		{
			get
			{
				return this._MSGTYPE;
			}
			set
			{
				if ((this._MSGTYPE != value))
				{
					this.SendPropertyChanging();
					this._MSGTYPE = value;
					this.SendPropertyChanged("MSGTYPE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PREFIX", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public string PREFIX
		{
			get
			{
				return this._PREFIX;
			}
			set
			{
				if ((this._PREFIX != value))
				{
					this.SendPropertyChanging();
					this._PREFIX = value;
					this.SendPropertyChanged("PREFIX");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SERVICE", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public string SERVICE
		{
			get
			{
				return this._SERVICE;
			}
			set
			{
				if ((this._SERVICE != value))
				{
					this.SendPropertyChanging();
					this._SERVICE = value;
					this.SendPropertyChanged("SERVICE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public string ServiceID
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PRIORITY", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public System.Nullable<int> PRIORITY
		{
			get
			{
				return this._PRIORITY;
			}
			set
			{
				if ((this._PRIORITY != value))
				{
					this.SendPropertyChanging();
					this._PRIORITY = value;
					this.SendPropertyChanged("PRIORITY");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OPTIONS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public System.Nullable<int> OPTIONS
		{
			get
			{
				return this._OPTIONS;
			}
			set
			{
				if ((this._OPTIONS != value))
				{
					this.SendPropertyChanging();
					this._OPTIONS = value;
					this.SendPropertyChanged("OPTIONS");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ORDER", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public System.Nullable<int> ORDER
		{
			get
			{
				return this._ORDER;
			}
			set
			{
				if ((this._ORDER != value))
				{
					this.SendPropertyChanging();
					this._ORDER = value;
					this.SendPropertyChanged("ORDER");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_STATUS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public System.Nullable<int> STATUS
		{
			get
			{
				return this._STATUS;
			}
			set
			{
				if ((this._STATUS != value))
				{
					this.SendPropertyChanging();
					this._STATUS = value;
					this.SendPropertyChanged("STATUS");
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
