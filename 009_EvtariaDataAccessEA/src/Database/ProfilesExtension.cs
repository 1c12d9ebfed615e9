namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ProfilesExtensions")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class ProfilesExtension : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private System.Nullable<int> _ColorTheme;
		
		private string _RemoteActionPIN;
		
		private System.Nullable<System.DateTime> _AlertsOffUntil;
		
		private string _DisplayLanguage;
		
		private System.Nullable<int> _DashboardOptions;
		
		private string _ICalID;
		
		private System.Nullable<int> _MMPROFILE_MinID;
		
		private System.Nullable<int> _FileContentID;
		
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntityRef<FileContent> _FileContent;
		
		public ProfilesExtension()
		{
			this.Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="Int NOT NULL", IsPrimaryKey=true)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ColorTheme", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public System.Nullable<int> ColorTheme
		{
			get
			{
				return this._ColorTheme;
			}
			set
			{
				if ((this._ColorTheme != value))
				{
					this.SendPropertyChanging();
					this._ColorTheme = value;
					this.SendPropertyChanged("ColorTheme");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RemoteActionPIN", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string RemoteActionPIN
		{
			get
			{
				return this._RemoteActionPIN;
			}
			set
			{
				if ((this._RemoteActionPIN != value))
				{
					this.SendPropertyChanging();
					this._RemoteActionPIN = value;
					this.SendPropertyChanged("RemoteActionPIN");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlertsOffUntil", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public System.Nullable<System.DateTime> AlertsOffUntil
		{
			get
			{
				return this._AlertsOffUntil;
			}
			set
			{
				if ((this._AlertsOffUntil != value))
				{
					this.SendPropertyChanging();
					this._AlertsOffUntil = value;
					this.SendPropertyChanged("AlertsOffUntil");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayLanguage", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public string DisplayLanguage
		{
			get
			{
				return this._DisplayLanguage;
			}
			set
			{
				if ((this._DisplayLanguage != value))
				{
					this.SendPropertyChanging();
					this._DisplayLanguage = value;
					this.SendPropertyChanged("DisplayLanguage");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DashboardOptions", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public System.Nullable<int> DashboardOptions
		{
			get
			{
				return this._DashboardOptions;
			}
			set
			{
				if ((this._DashboardOptions != value))
				{
					this.SendPropertyChanging();
					this._DashboardOptions = value;
					this.SendPropertyChanged("DashboardOptions");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ICalID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public string ICalID
		{
			get
			{
				return this._ICalID;
			}
			set
			{
				if ((this._ICalID != value))
				{
					this.SendPropertyChanging();
					this._ICalID = value;
					this.SendPropertyChanged("ICalID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MMPROFILE_MinID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public System.Nullable<int> MMPROFILE_MinID
		{
			get
			{
				return this._MMPROFILE_MinID;
			}
			set
			{
				if ((this._MMPROFILE_MinID != value))
				{
					this.SendPropertyChanging();
					this._MMPROFILE_MinID = value;
					this.SendPropertyChanged("MMPROFILE_MinID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FileContentID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
		public System.Nullable<int> FileContentID
		{
			get
			{
				return this._FileContentID;
			}
			set
			{
				if ((this._FileContentID != value))
				{
					this.SendPropertyChanging();
					this._FileContentID = value;
					this.SendPropertyChanged("FileContentID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_ProfilesExtension", Storage="_MMPROFILE_Min", ThisKey="MMPROFILE_MinID", OtherKey="ID", IsForeignKey=true)]
		public MMPROFILE_Min MMPROFILE_Min
		{
			get
			{
				return this._MMPROFILE_Min.Entity;
			}
			set
			{
				if (((this._MMPROFILE_Min.Entity != value) || (this._MMPROFILE_Min.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._MMPROFILE_Min.Entity = value;
					if ((value != null))
					{
						this._MMPROFILE_MinID = value.ID;
					}
					else
					{
						this._MMPROFILE_MinID = null;
					}
					this.SendPropertyChanged("MMPROFILE_Min");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_ProfilesExtension", Storage="_MMPROFILE", ThisKey="ID", OtherKey="ID", IsForeignKey=true)]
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
						this._ID = value.ID;
					}
					this.SendPropertyChanged("MMPROFILE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FileContent_ProfilesExtension", Storage="_FileContent", ThisKey="FileContentID", OtherKey="ID", IsForeignKey=true)]
		public FileContent FileContent
		{
			get
			{
				return this._FileContent.Entity;
			}
			set
			{
				if (((this._FileContent.Entity != value) || (this._FileContent.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._FileContent.Entity = value;
					if ((value != null))
					{
						this._FileContentID = value.ID;
					}
					else
					{
						this._FileContentID = null;
					}
					this.SendPropertyChanged("FileContent");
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
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
			this._FileContent = default(EntityRef<FileContent>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
