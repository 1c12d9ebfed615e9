namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Roles")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class Role : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _Name;
		
		private bool _Enabled;
		
		private int _Type;
		
		private System.Nullable<int> _Options;
		
		private string _Description;
		
		private System.Nullable<int> _CreatedBy;
		
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntitySet<ProfileRole> _ProfileRoles;
		
		private EntitySet<RolePermission> _RolePermissions;
		
		private EntitySet<TeamRole> _TeamRoles;
		
		public Role()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Enabled", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public int Type
		{
			get
			{
				return this._Type;
			}
			set
			{
				if ((this._Type != value))
				{
					this.SendPropertyChanging();
					this._Type = value;
					this.SendPropertyChanged("Type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedBy", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public System.Nullable<int> CreatedBy
		{
			get
			{
				return this._CreatedBy;
			}
			set
			{
				if ((this._CreatedBy != value))
				{
					this.SendPropertyChanging();
					this._CreatedBy = value;
					this.SendPropertyChanged("CreatedBy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_Role", Storage="_MMPROFILE_Min", ThisKey="CreatedBy", OtherKey="ID", IsForeignKey=true)]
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
						this._CreatedBy = value.ID;
					}
					else
					{
						this._CreatedBy = null;
					}
					this.SendPropertyChanged("MMPROFILE_Min");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Role", Storage="_MMPROFILE", ThisKey="CreatedBy", OtherKey="ID", IsForeignKey=true)]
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
						this._CreatedBy = value.ID;
					}
					else
					{
						this._CreatedBy = null;
					}
					this.SendPropertyChanged("MMPROFILE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Role_ProfileRole", Storage="_ProfileRoles", ThisKey="ID", OtherKey="RoleID")]
		public EntitySet<ProfileRole> ProfileRoles
		{
			get
			{
				return this._ProfileRoles;
			}
			set
			{
				this._ProfileRoles.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Role_RolePermission", Storage="_RolePermissions", ThisKey="ID", OtherKey="RoleID")]
		public EntitySet<RolePermission> RolePermissions
		{
			get
			{
				return this._RolePermissions;
			}
			set
			{
				this._RolePermissions.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Role_TeamRole", Storage="_TeamRoles", ThisKey="ID", OtherKey="RoleID")]
		public EntitySet<TeamRole> TeamRoles
		{
			get
			{
				return this._TeamRoles;
			}
			set
			{
				this._TeamRoles.Assign(value);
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
			this._ProfileRoles = new EntitySet<ProfileRole>();
			this._RolePermissions = new EntitySet<RolePermission>();
			this._TeamRoles = new EntitySet<TeamRole>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
