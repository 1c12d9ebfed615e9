/*
 * Maps one row of dbo.Tenants: name, description, type, enabled flag, options and an optional
 * creator key, for LINQ to SQL and data-contract serialization. Column setters raise
 * PropertyChanging and PropertyChanged around each real change. Three EntitySet collections hold
 * child rows whose TenantID equals this ID. Their attach and detach callbacks set each child's
 * Tenant reference, and the children's Tenant setters add or remove themselves here, so both sides
 * stay in step. CreatedBy is one key shared by two references, MMPROFILE_Min and MMPROFILE. A
 * serializing flag, set in OnSerializing and cleared in OnSerialized, makes unloaded collections
 * read as null so they are left out of the output.
 */
namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Runtime.Serialization;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Tenants")]
	[DataContract]
	public class Tenant : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _ID;

		private string _Name;

		private string _Description;

		private int _Type;

		private bool _Enabled;

		private int _Options;

		/// <summary>
		/// Nullable key used as ThisKey by both the MMPROFILE_Min and MMPROFILE associations. Null
		/// means no creator.
		/// </summary>
		private System.Nullable<int> _CreatedBy;

		private EntitySet<TenantEntity> _TenantEntities;

		private EntitySet<TenantInconsistency> _TenantInconsistencies;

		private EntitySet<TenantEntitiesPublic> _TenantEntitiesPublics;

		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;

		private EntityRef<MMPROFILE> _MMPROFILE;

        /// <summary>
        /// True only between OnSerializing and OnSerialized. The three collection getters read it.
        /// </summary>
        private bool serializing;

		public Tenant()
		{
			this.Initialize();
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMember(Order=1)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[DataMember(Order=2)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				// String != compares contents, so assigning an equal string raises no events.
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		[DataMember(Order=3)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="Int NOT NULL")]
		[DataMember(Order=4)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Enabled", DbType="Bit NOT NULL")]
		[DataMember(Order=5)]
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
		[DataMember(Order=6)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedBy", DbType="Int")]
		[DataMember(Order=7)]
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
					// Both references depend on this one key. The setter throws if either has been
					// loaded or assigned, because a raw key change would leave that entity out of
					// step.
					if (this._MMPROFILE_Min.HasLoadedOrAssignedValue || this._MMPROFILE.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CreatedBy = value;
					this.SendPropertyChanged("CreatedBy");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Tenant_TenantEntity", Storage="_TenantEntities", ThisKey="ID", OtherKey="TenantID")]
		[DataMember(Order=8,EmitDefaultValue=false)]
		public EntitySet<TenantEntity> TenantEntities
		{
			// While serializing, a set that was never loaded or assigned returns null.
			// EmitDefaultValue=false then omits it, and the serializer does not enumerate it,
			// which would run a deferred load. At all other times the set itself is returned.
			get { return serializing && !_TenantEntities.HasLoadedOrAssignedValues ? null : this._TenantEntities; }
			// The setter does not replace the EntitySet instance; it copies the given entities
			// into the existing one. The attach and detach handlers wired in Initialize therefore
			// stay attached.
			set { this._TenantEntities.Assign(value); }

		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Tenant_TenantInconsistency", Storage="_TenantInconsistencies", ThisKey="ID", OtherKey="TenantID")]
		[DataMember(Order=9,EmitDefaultValue=false)]
		public EntitySet<TenantInconsistency> TenantInconsistencies
		{
			// Same null-while-serializing rule as TenantEntities, applied to the inconsistency
			// rows.
			get { return serializing && !_TenantInconsistencies.HasLoadedOrAssignedValues ? null : this._TenantInconsistencies; }
			set { this._TenantInconsistencies.Assign(value); }

		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Tenant_TenantEntitiesPublic", Storage="_TenantEntitiesPublics", ThisKey="ID", OtherKey="TenantID")]
		[DataMember(Order=10,EmitDefaultValue=false)]
		public EntitySet<TenantEntitiesPublic> TenantEntitiesPublics
		{
			// Same null-while-serializing rule, applied to the public entity rows.
			get { return serializing && !_TenantEntitiesPublics.HasLoadedOrAssignedValues ? null : this._TenantEntitiesPublics; }
			set { this._TenantEntitiesPublics.Assign(value); }

		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_Tenant", Storage="_MMPROFILE_Min", ThisKey="CreatedBy", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
		public MMPROFILE_Min MMPROFILE_Min
		{
			get
			{
				return this._MMPROFILE_Min.Entity;
			}
			set
			{
				MMPROFILE_Min previousValue = this._MMPROFILE_Min.Entity;
				// Runs when the entity differs, or when the reference was never loaded or
				// assigned, so an equal or null first assignment still marks it assigned.
				if (((previousValue != value) 
							|| (this._MMPROFILE_Min.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MMPROFILE_Min.Entity = null;
						previousValue.Tenants.Remove(this);
					}
					this._MMPROFILE_Min.Entity = value;
					if ((value != null))
					{
						value.Tenants.Add(this);
						// Both references write the same _CreatedBy, and this setter leaves
						// MMPROFILE untouched. Setting a profile with ID 7 here makes CreatedBy 7
						// even if MMPROFILE still holds a different entity.
						this._CreatedBy = value.ID;
					}
					else
					{
						// Clearing the reference sets the nullable key to null.
						this._CreatedBy = default(Nullable<int>);
					}
					this.SendPropertyChanged("MMPROFILE_Min");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Tenant", Storage="_MMPROFILE", ThisKey="CreatedBy", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
		public MMPROFILE MMPROFILE
		{
			get
			{
				return this._MMPROFILE.Entity;
			}
			set
			{
				MMPROFILE previousValue = this._MMPROFILE.Entity;
				if (((previousValue != value) 
							|| (this._MMPROFILE.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MMPROFILE.Entity = null;
						previousValue.Tenants.Remove(this);
					}
					this._MMPROFILE.Entity = value;
					if ((value != null))
					{
						value.Tenants.Add(this);
						// Writes the shared CreatedBy key without changing MMPROFILE_Min.
						this._CreatedBy = value.ID;
					}
					else
					{
						this._CreatedBy = default(Nullable<int>);
					}
					this.SendPropertyChanged("MMPROFILE");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Every column and association setter calls this before changing a field, and every attach
		/// and detach callback calls it before changing a child.
		/// </summary>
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
		
		/// <summary>
		/// The EntitySet calls this when a TenantEntity is added. Setting the child's Tenant also
		/// copies this ID into the child's TenantID. The child's setter then finds itself already
		/// in the set and does not loop.
		/// </summary>
		private void attach_TenantEntities(TenantEntity entity)
		{
			this.SendPropertyChanging();
			entity.Tenant = this;
		}
		
		/// <summary>
		/// The EntitySet calls this on removal. The child's TenantID becomes null. TenantEntity's
		/// association has no DeleteOnNull, so the child row is kept with a null key rather than
		/// deleted.
		/// </summary>
		private void detach_TenantEntities(TenantEntity entity)
		{
			this.SendPropertyChanging();
			entity.Tenant = null;
		}

		/// <summary>
		/// Same pairing for TenantInconsistency. Its Tenant setter updates its TenantID.
		/// </summary>
		private void attach_TenantInconsistencies(TenantInconsistency entity)
		{
			this.SendPropertyChanging();
			entity.Tenant = this;
		}

		/// <summary>
		/// Leaves the removed inconsistency row in place with a null TenantID; its association has
		/// no DeleteOnNull either.
		/// </summary>
		private void detach_TenantInconsistencies(TenantInconsistency entity)
		{
			this.SendPropertyChanging();
			entity.Tenant = null;
		}

		/// <summary>
		/// Same attach pattern for TenantEntitiesPublic, whose Tenant property is assumed to behave
		/// like the others.
		/// </summary>
		private void attach_TenantEntitiesPublics(TenantEntitiesPublic entity)
		{
			this.SendPropertyChanging();
			entity.Tenant = this;
		}

		private void detach_TenantEntitiesPublics(TenantEntitiesPublic entity)
		{
			this.SendPropertyChanging();
			entity.Tenant = null;
		}

		/// <summary>
		/// Creates the three EntitySets with their callbacks and resets both references. Every
		/// collection getter dereferences these fields, so this must run before any access.
		/// </summary>
		private void Initialize()
		{
			this._TenantEntities = new EntitySet<TenantEntity>(new Action<TenantEntity>(this.attach_TenantEntities), new Action<TenantEntity>(this.detach_TenantEntities));
			this._TenantInconsistencies = new EntitySet<TenantInconsistency>(new Action<TenantInconsistency>(this.attach_TenantInconsistencies), new Action<TenantInconsistency>(this.detach_TenantInconsistencies));
			this._TenantEntitiesPublics = new EntitySet<TenantEntitiesPublic>(new Action<TenantEntitiesPublic>(this.attach_TenantEntitiesPublics), new Action<TenantEntitiesPublic>(this.detach_TenantEntitiesPublics));
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
		}

		[global::System.Runtime.Serialization.OnDeserializingAttribute]
		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			// DataContractSerializer skips constructors. Without this call the EntitySet fields
			// would be null, and the collection getters would throw NullReferenceException.
			Initialize();
		}

		[global::System.Runtime.Serialization.OnSerializingAttribute]
		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnSerializing(StreamingContext context)
		{
			// Turns on the null-for-unloaded behaviour of the collection getters for the whole
			// serialization of this object.
			serializing = true;
		}


		[global::System.Runtime.Serialization.OnSerializedAttribute]
		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnSerialized(StreamingContext context)
		{
			// Turns the flag off again, so that later reads return the real EntitySets.
			serializing = false;
		}
	}
}
