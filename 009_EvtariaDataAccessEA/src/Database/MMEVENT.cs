namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MMEVENTS")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class MMEVENT : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _SERVICEFROM;
		
		private string _ALERTTYPE;
		
		private System.Nullable<int> _ERRORCODE;
		
		private string _MSGTEXT;
		
		private string _SERVERID;
		
		private string _MSGDATA;
		
		private System.Nullable<System.DateTime> _MSGTIMESTAMP;
		
		private string _SERVICETO;
		
		private System.Nullable<int> _MSGINDEX;
		
		public MMEVENT()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SERVICEFROM", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public string SERVICEFROM
		{
			get
			{
				return this._SERVICEFROM;
			}
			set
			{
				if ((this._SERVICEFROM != value))
				{
					this.SendPropertyChanging();
					this._SERVICEFROM = value;
					this.SendPropertyChanged("SERVICEFROM");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ALERTTYPE", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string ALERTTYPE
		{
			get
			{
				return this._ALERTTYPE;
			}
			set
			{
				if ((this._ALERTTYPE != value))
				{
					this.SendPropertyChanging();
					this._ALERTTYPE = value;
					this.SendPropertyChanged("ALERTTYPE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ERRORCODE", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public System.Nullable<int> ERRORCODE
		{
			get
			{
				return this._ERRORCODE;
			}
			set
			{
				if ((this._ERRORCODE != value))
				{
					this.SendPropertyChanging();
					this._ERRORCODE = value;
					this.SendPropertyChanged("ERRORCODE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGTEXT", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public string MSGTEXT
		{
			get
			{
				return this._MSGTEXT;
			}
			set
			{
				if ((this._MSGTEXT != value))
				{
					this.SendPropertyChanging();
					this._MSGTEXT = value;
					this.SendPropertyChanged("MSGTEXT");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SERVERID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public string SERVERID
		{
			get
			{
				return this._SERVERID;
			}
			set
			{
				if ((this._SERVERID != value))
				{
					this.SendPropertyChanging();
					this._SERVERID = value;
					this.SendPropertyChanged("SERVERID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGDATA", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public string MSGDATA
		{
			get
			{
				return this._MSGDATA;
			}
			set
			{
				if ((this._MSGDATA != value))
				{
					this.SendPropertyChanging();
					this._MSGDATA = value;
					this.SendPropertyChanged("MSGDATA");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGTIMESTAMP", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public System.Nullable<System.DateTime> MSGTIMESTAMP
		{
			get
			{
				return this._MSGTIMESTAMP;
			}
			set
			{
				if ((this._MSGTIMESTAMP != value))
				{
					this.SendPropertyChanging();
					this._MSGTIMESTAMP = value;
					this.SendPropertyChanged("MSGTIMESTAMP");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SERVICETO", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public string SERVICETO
		{
			get
			{
				return this._SERVICETO;
			}
			set
			{
				if ((this._SERVICETO != value))
				{
					this.SendPropertyChanging();
					this._SERVICETO = value;
					this.SendPropertyChanged("SERVICETO");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGINDEX", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public System.Nullable<int> MSGINDEX
		{
			get
			{
				return this._MSGINDEX;
			}
			set
			{
				if ((this._MSGINDEX != value))
				{
					this.SendPropertyChanging();
					this._MSGINDEX = value;
					this.SendPropertyChanged("MSGINDEX");
				}
			}
		}
		
		public System.Collections.Generic.List<Evtaria.DataAccess.EA.Policies.PolicyTriggerInfo> TriggeredPolicies { get; set; }
		
		/// <summary>
		/// The list is kept by reference, as EAEvent.LoadDetails does.
		/// </summary>
		internal void LoadDetails(MMEADataContext dataContext, System.Collections.Generic.List<Evtaria.DataAccess.EA.Policies.PolicyTriggerInfo> policies)
		{
			TriggeredPolicies = policies;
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
