namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MMINBOUND")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class MMINBOUND : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private System.Nullable<int> _MODULESERVICEID;
		
		private System.Nullable<int> _MSGINDEX;
		
		private System.Nullable<System.DateTime> _MSGTIMESTAMP;
		
		private string _MEDIATYPE;
		
		private string _MSGSUBJECT;
		
		private string _MSGTEXT;
		
		private string _ATTACHMENTS;
		
		private string _MSGDATA;
		
		private string _ORIGINATOR;
		
		private string _DESTINATION;
		
		private string _SERVICEFROM;
		
		private string _SERVICETO;
		
		private System.Nullable<int> _USERTYPE;
		
		private string _USERNAME;
		
		private System.Nullable<int> _MSGOPTIONS;
		
		private string _SERVERID;
		
		private System.Nullable<int> _USERID;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		public MMINBOUND()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MODULESERVICEID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public System.Nullable<int> MODULESERVICEID
		{
			get
			{
				return this._MODULESERVICEID;
			}
			set
			{
				if ((this._MODULESERVICEID != value))
				{
					this.SendPropertyChanging();
					this._MODULESERVICEID = value;
					this.SendPropertyChanged("MODULESERVICEID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGINDEX", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGTIMESTAMP", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGSUBJECT", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ATTACHMENTS", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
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
		[global::System.Runtime.Serialization.DataMember(Order=9)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ORIGINATOR", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DESTINATION", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SERVICEFROM", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SERVICETO", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_USERTYPE", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=14)]
		public System.Nullable<int> USERTYPE
		{
			get
			{
				return this._USERTYPE;
			}
			set
			{
				if ((this._USERTYPE != value))
				{
					this.SendPropertyChanging();
					this._USERTYPE = value;
					this.SendPropertyChanged("USERTYPE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_USERNAME", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=15)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGOPTIONS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=16)]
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
		[global::System.Runtime.Serialization.DataMember(Order=17)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_USERID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=18)]
		public System.Nullable<int> USERID
		{
			get
			{
				return this._USERID;
			}
			set
			{
				if ((this._USERID != value))
				{
					this.SendPropertyChanging();
					this._USERID = value;
					this.SendPropertyChanged("USERID");
				}
			}
		}
		
		public System.Collections.Generic.List<Evtaria.DataAccess.EA.Policies.PolicyTriggerInfo> TriggeredPolicies { get; set; }
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_MMINBOUND", Storage="_MMPROFILE", ThisKey="USERID", OtherKey="ID", IsForeignKey=true)]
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
						this._USERID = value.ID;
					}
					else
					{
						this._USERID = null;
					}
					this.SendPropertyChanged("MMPROFILE");
				}
			}
		}
		
		/// <summary>
		/// Runs while the context is still open: the sending profile is loaded through it, and the
		/// triggered policies are kept by reference.
		/// </summary>
		internal void LoadDetails(MMEADataContext dataContext, System.Collections.Generic.List<Evtaria.DataAccess.EA.Policies.PolicyTriggerInfo> policies)
		{
			var profile = this.MMPROFILE;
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
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
