namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MaintenanceWindowTags")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class MaintenanceWindowTag : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _MaintenanceWindowID;
		
		private int _TagID;
		
		private int _Options;
		
		private EntityRef<Tag> _Tag;
		
		private EntityRef<MaintenanceWindow> _MaintenanceWindow;
		
		public MaintenanceWindowTag()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MaintenanceWindowID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public int MaintenanceWindowID
		{
			get
			{
				return this._MaintenanceWindowID;
			}
			set
			{
				if ((this._MaintenanceWindowID != value))
				{
					this.SendPropertyChanging();
					this._MaintenanceWindowID = value;
					this.SendPropertyChanged("MaintenanceWindowID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TagID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public int TagID
		{
			get
			{
				return this._TagID;
			}
			set
			{
				if ((this._TagID != value))
				{
					this.SendPropertyChanging();
					this._TagID = value;
					this.SendPropertyChanged("TagID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Tag_MaintenanceWindowTag", Storage="_Tag", ThisKey="TagID", OtherKey="ID", IsForeignKey=true)]
		public Tag Tag
		{
			get
			{
				return this._Tag.Entity;
			}
			set
			{
				if (((this._Tag.Entity != value) || (this._Tag.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._Tag.Entity = value;
					if ((value != null))
					{
						this._TagID = value.ID;
					}
					this.SendPropertyChanged("Tag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MaintenanceWindow_MaintenanceWindowTag", Storage="_MaintenanceWindow", ThisKey="MaintenanceWindowID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MaintenanceWindow MaintenanceWindow
		{
			get
			{
				return this._MaintenanceWindow.Entity;
			}
			set
			{
				MaintenanceWindow previousValue = this._MaintenanceWindow.Entity;
				if (((previousValue != value) 
							|| (this._MaintenanceWindow.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MaintenanceWindow.Entity = null;
						previousValue.MaintenanceWindowTags.Remove(this);
					}
					this._MaintenanceWindow.Entity = value;
					if ((value != null))
					{
						value.MaintenanceWindowTags.Add(this);
						this._MaintenanceWindowID = value.ID;
					}
					else
					{
						this._MaintenanceWindowID = default(int);
					}
					this.SendPropertyChanged("MaintenanceWindow");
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
			this._Tag = default(EntityRef<Tag>);
			this._MaintenanceWindow = default(EntityRef<MaintenanceWindow>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
