namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MaintenanceWindows")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class MaintenanceWindow : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _Name;
		
		private System.DateTime _Start;
		
		private System.DateTime _End;
		
		private int _ProfileID;
		
		private System.Nullable<int> _RecurrenceID;
		
		private string _RecurrenceObject;
		
		private bool _Enabled;
		
		private int _Options;
		
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntitySet<MaintenanceWindowPolicy> _MaintenanceWindowPolicies;
		
		private EntitySet<MaintenanceWindowTag> _MaintenanceWindowTags;
		
		public MaintenanceWindow()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Start", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public System.DateTime Start
		{
			get
			{
				return this._Start;
			}
			set
			{
				if ((this._Start != value))
				{
					this.SendPropertyChanging();
					this._Start = value;
					this.SendPropertyChanged("Start");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_End", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public System.DateTime End
		{
			get
			{
				return this._End;
			}
			set
			{
				if ((this._End != value))
				{
					this.SendPropertyChanging();
					this._End = value;
					this.SendPropertyChanged("End");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public int ProfileID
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecurrenceID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public System.Nullable<int> RecurrenceID
		{
			get
			{
				return this._RecurrenceID;
			}
			set
			{
				if ((this._RecurrenceID != value))
				{
					this.SendPropertyChanging();
					this._RecurrenceID = value;
					this.SendPropertyChanged("RecurrenceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecurrenceObject", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public string RecurrenceObject
		{
			get
			{
				return this._RecurrenceObject;
			}
			set
			{
				if ((this._RecurrenceObject != value))
				{
					this.SendPropertyChanging();
					this._RecurrenceObject = value;
					this.SendPropertyChanged("RecurrenceObject");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Enabled", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public bool Enabled
		{
			get
			{
				return this._Enabled;
			}
			set
			{
				if ((this._Enabled != value))
				{
					this.SendPropertyChanging();
					this._Enabled = value;
					this.SendPropertyChanged("Enabled");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public int Options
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_MaintenanceWindow", Storage="_MMPROFILE_Min", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true)]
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
						this._ProfileID = value.ID;
					}
					this.SendPropertyChanged("MMPROFILE_Min");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_MaintenanceWindow", Storage="_MMPROFILE", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true)]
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
					this.SendPropertyChanged("MMPROFILE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MaintenanceWindow_MaintenanceWindowPolicy", Storage="_MaintenanceWindowPolicies", ThisKey="ID", OtherKey="MaintenanceWindowID")]
		public EntitySet<MaintenanceWindowPolicy> MaintenanceWindowPolicies
		{
			get
			{
				return this._MaintenanceWindowPolicies;
			}
			set
			{
				this._MaintenanceWindowPolicies.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MaintenanceWindow_MaintenanceWindowTag", Storage="_MaintenanceWindowTags", ThisKey="ID", OtherKey="MaintenanceWindowID")]
		public EntitySet<MaintenanceWindowTag> MaintenanceWindowTags
		{
			get
			{
				return this._MaintenanceWindowTags;
			}
			set
			{
				this._MaintenanceWindowTags.Assign(value);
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
			this._MaintenanceWindowPolicies = new EntitySet<MaintenanceWindowPolicy>(new Action<MaintenanceWindowPolicy>(this.attach_MaintenanceWindowPolicies), new Action<MaintenanceWindowPolicy>(this.detach_MaintenanceWindowPolicies));
			this._MaintenanceWindowTags = new EntitySet<MaintenanceWindowTag>(new Action<MaintenanceWindowTag>(this.attach_MaintenanceWindowTags), new Action<MaintenanceWindowTag>(this.detach_MaintenanceWindowTags));
		}
		
		private void attach_MaintenanceWindowPolicies(MaintenanceWindowPolicy entity)
		{
			this.SendPropertyChanging();
			entity.MaintenanceWindow = this;
		}
		
		private void detach_MaintenanceWindowPolicies(MaintenanceWindowPolicy entity)
		{
			this.SendPropertyChanging();
			entity.MaintenanceWindow = null;
		}
		
		private void attach_MaintenanceWindowTags(MaintenanceWindowTag entity)
		{
			this.SendPropertyChanging();
			entity.MaintenanceWindow = this;
		}
		
		private void detach_MaintenanceWindowTags(MaintenanceWindowTag entity)
		{
			this.SendPropertyChanging();
			entity.MaintenanceWindow = null;
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
