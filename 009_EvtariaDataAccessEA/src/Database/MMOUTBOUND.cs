namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MMOUTBOUND")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class MMOUTBOUND : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _LASTSTATUS;
		
		private System.Nullable<System.DateTime> _MSGTIMESTAMP;
		
		private string _SERVICETO;
		
		private string _MEDIATYPE;
		
		private System.Nullable<int> _MSGSTATUS;
		
		private string _MSGTEXT;
		
		private string _ORIGINATOR;
		
		private string _USERNAME;
		
		private string _DESTINATION;
		
		private string _USERNAMETO;
		
		private System.Nullable<int> _USERIDTO;
		
		private System.Nullable<int> _USERTYPETO;
		
		private System.Nullable<int> _MSGINDEX;
		
		private System.DateTime _LASTTIMESTAMP;
		
		private string _MSGSUBJECT;
		
		private string _ATTACHMENTS;
		
		private string _MSGDATA;
		
		private string _SERVICEFROM;
		
		private System.Nullable<int> _MSGOPTIONS;
		
		private string _SERVERID;
		
		private System.Nullable<int> _ERRORCODE;
		
		private string _ERRORTEXT;
		
		public MMOUTBOUND()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LASTSTATUS", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public string LASTSTATUS
		{
			get
			{
				return this._LASTSTATUS;
			}
			set
			{
				if ((this._LASTSTATUS != value))
				{
					this.SendPropertyChanging();
					this._LASTSTATUS = value;
					this.SendPropertyChanged("LASTSTATUS");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGTIMESTAMP", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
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
		[global::System.Runtime.Serialization.DataMember(Order=4)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MEDIATYPE", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public string MEDIATYPE
		{
			get
			{
				return this._MEDIATYPE;
			}
			set
			{
				if ((this._MEDIATYPE != value))
				{
					this.SendPropertyChanging();
					this._MEDIATYPE = value;
					this.SendPropertyChanged("MEDIATYPE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGSTATUS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public System.Nullable<int> MSGSTATUS
		{
			get
			{
				return this._MSGSTATUS;
			}
			set
			{
				if ((this._MSGSTATUS != value))
				{
					this.SendPropertyChanging();
					this._MSGSTATUS = value;
					this.SendPropertyChanged("MSGSTATUS");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGTEXT", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ORIGINATOR", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public string ORIGINATOR
		{
			get
			{
				return this._ORIGINATOR;
			}
			set
			{
				if ((this._ORIGINATOR != value))
				{
					this.SendPropertyChanging();
					this._ORIGINATOR = value;
					this.SendPropertyChanged("ORIGINATOR");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_USERNAME", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public string USERNAME
		{
			get
			{
				return this._USERNAME;
			}
			set
			{
				if ((this._USERNAME != value))
				{
					this.SendPropertyChanging();
					this._USERNAME = value;
					this.SendPropertyChanged("USERNAME");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DESTINATION", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public string DESTINATION
		{
			get
			{
				return this._DESTINATION;
			}
			set
			{
				if ((this._DESTINATION != value))
				{
					this.SendPropertyChanging();
					this._DESTINATION = value;
					this.SendPropertyChanged("DESTINATION");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_USERNAMETO", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
		public string USERNAMETO
		{
			get
			{
				return this._USERNAMETO;
			}
			set
			{
				if ((this._USERNAMETO != value))
				{
					this.SendPropertyChanging();
					this._USERNAMETO = value;
					this.SendPropertyChanged("USERNAMETO");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_USERIDTO", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
		public System.Nullable<int> USERIDTO
		{
			get
			{
				return this._USERIDTO;
			}
			set
			{
				if ((this._USERIDTO != value))
				{
					this.SendPropertyChanging();
					this._USERIDTO = value;
					this.SendPropertyChanged("USERIDTO");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_USERTYPETO", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
		public System.Nullable<int> USERTYPETO
		{
			get
			{
				return this._USERTYPETO;
			}
			set
			{
				if ((this._USERTYPETO != value))
				{
					this.SendPropertyChanging();
					this._USERTYPETO = value;
					this.SendPropertyChanged("USERTYPETO");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGINDEX", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=14)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LASTTIMESTAMP", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=15)]
		public System.DateTime LASTTIMESTAMP
		{
			get
			{
				return this._LASTTIMESTAMP;
			}
			set
			{
				if ((this._LASTTIMESTAMP != value))
				{
					this.SendPropertyChanging();
					this._LASTTIMESTAMP = value;
					this.SendPropertyChanged("LASTTIMESTAMP");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGSUBJECT", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=16)]
		public string MSGSUBJECT
		{
			get
			{
				return this._MSGSUBJECT;
			}
			set
			{
				if ((this._MSGSUBJECT != value))
				{
					this.SendPropertyChanging();
					this._MSGSUBJECT = value;
					this.SendPropertyChanged("MSGSUBJECT");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ATTACHMENTS", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=17)]
		public string ATTACHMENTS
		{
			get
			{
				return this._ATTACHMENTS;
			}
			set
			{
				if ((this._ATTACHMENTS != value))
				{
					this.SendPropertyChanging();
					this._ATTACHMENTS = value;
					this.SendPropertyChanged("ATTACHMENTS");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGDATA", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=18)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SERVICEFROM", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=19)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGOPTIONS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=20)]
		public System.Nullable<int> MSGOPTIONS
		{
			get
			{
				return this._MSGOPTIONS;
			}
			set
			{
				if ((this._MSGOPTIONS != value))
				{
					this.SendPropertyChanging();
					this._MSGOPTIONS = value;
					this.SendPropertyChanged("MSGOPTIONS");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SERVERID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=21)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ERRORCODE", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=22)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ERRORTEXT", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=23)]
		public string ERRORTEXT
		{
			get
			{
				return this._ERRORTEXT;
			}
			set
			{
				if ((this._ERRORTEXT != value))
				{
					this.SendPropertyChanging();
					this._ERRORTEXT = value;
					this.SendPropertyChanged("ERRORTEXT");
				}
			}
		}
		
		/// <summary>
		/// An outbound record has no association and no triggered policies: all its details are
		/// its columns, which are loaded with the row.
		/// </summary>
		internal void LoadDetails(MMEADataContext dataContext)
		{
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
