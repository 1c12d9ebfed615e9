/*
 * Maps one row of dbo.TenantInconsistencies. Each row records a parent and a child entity (ID and
 * type each), a RelationType, first and last occurrence times, Options, and an optional owning
 * Tenant. Column setters raise PropertyChanging and PropertyChanged only when the value differs.
 * TenantID is the key behind the Tenant reference. The Tenant setter keeps it equal to the
 * tenant's ID and moves this row between tenants' TenantInconsistencies collections. The key
 * setter refuses changes once the reference is loaded or assigned. Tenant's attach and detach
 * callbacks re-enter the Tenant setter, and the order of steps there ends that re-entry after one
 * pass.
 */
namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Runtime.Serialization;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TenantInconsistencies")]
	[DataContract]
	public class TenantInconsistency : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _ID;

		/// <summary>
		/// Nullable to match the nullable "Int" column. Null means the row belongs to no tenant.
		/// </summary>
		private System.Nullable<int> _TenantID;

		private int _ParentEntityID;

		private int _ParentEntityType;

		private int _ChildEntityID;

		private int _ChildEntityType;

		private int _RelationType;

		private System.DateTime _FirstOccurence;

		private System.DateTime _LastOccurence;

		private int _Options;

		private EntityRef<Tenant> _Tenant;

		public TenantInconsistency()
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TenantID", DbType="Int")]
		[DataMember(Order=2)]
		public System.Nullable<int> TenantID
		{
			get
			{
				return this._TenantID;
			}
			set
			{
				if ((this._TenantID != value))
				{
					// Once the reference is read or set, the key may change only through Tenant.
					// Assigning the current key is a no-op and never throws.
					if (this._Tenant.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._TenantID = value;
					this.SendPropertyChanged("TenantID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentEntityID", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int ParentEntityID
		{
			get
			{
				return this._ParentEntityID;
			}
			set
			{
				if ((this._ParentEntityID != value))
				{
					this.SendPropertyChanging();
					this._ParentEntityID = value;
					this.SendPropertyChanged("ParentEntityID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentEntityType", DbType="Int NOT NULL")]
		[DataMember(Order=4)]
		public int ParentEntityType
		{
			get
			{
				return this._ParentEntityType;
			}
			set
			{
				if ((this._ParentEntityType != value))
				{
					this.SendPropertyChanging();
					this._ParentEntityType = value;
					this.SendPropertyChanged("ParentEntityType");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChildEntityID", DbType="Int NOT NULL")]
		[DataMember(Order=5)]
		public int ChildEntityID
		{
			get
			{
				return this._ChildEntityID;
			}
			set
			{
				if ((this._ChildEntityID != value))
				{
					this.SendPropertyChanging();
					this._ChildEntityID = value;
					this.SendPropertyChanged("ChildEntityID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChildEntityType", DbType="Int NOT NULL")]
		[DataMember(Order=6)]
		public int ChildEntityType
		{
			get
			{
				return this._ChildEntityType;
			}
			set
			{
				if ((this._ChildEntityType != value))
				{
					this.SendPropertyChanging();
					this._ChildEntityType = value;
					this.SendPropertyChanged("ChildEntityType");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RelationType", DbType="Int NOT NULL")]
		[DataMember(Order=7)]
		public int RelationType
		{
			get
			{
				return this._RelationType;
			}
			set
			{
				if ((this._RelationType != value))
				{
					this.SendPropertyChanging();
					this._RelationType = value;
					this.SendPropertyChanged("RelationType");
				}
			}
		}

		/// <summary>
		/// SQL datetime cannot store DateTime.MinValue, the default of an unset field. A row whose
		/// time was never set cannot be inserted, and stored times are rounded to the column's
		/// precision.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FirstOccurence", DbType="DateTime NOT NULL")]
		[DataMember(Order=8)]
		public System.DateTime FirstOccurence
		{
			get
			{
				return this._FirstOccurence;
			}
			set
			{
				// DateTime != compares ticks only. A value with the same ticks but a different
				// Kind raises no events, and the old Kind is kept.
				if ((this._FirstOccurence != value))
				{
					this.SendPropertyChanging();
					this._FirstOccurence = value;
					this.SendPropertyChanged("FirstOccurence");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastOccurence", DbType="DateTime NOT NULL")]
		[DataMember(Order=9)]
		public System.DateTime LastOccurence
		{
			get
			{
				return this._LastOccurence;
			}
			set
			{
				// The same ticks-only comparison applies here. The code does not enforce any order
				// between FirstOccurence and LastOccurence.
				if ((this._LastOccurence != value))
				{
					this.SendPropertyChanging();
					this._LastOccurence = value;
					this.SendPropertyChanged("LastOccurence");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=10)]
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

		/// <summary>
		/// There is no DeleteOnNull, so detaching from a tenant leaves the row with a null
		/// TenantID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Tenant_TenantInconsistency", Storage="_Tenant", ThisKey="TenantID", OtherKey="ID", IsForeignKey=true)]
		public Tenant Tenant
		{
			get
			{
				return this._Tenant.Entity;
			}
			set
			{
				Tenant previousValue = this._Tenant.Entity;
				// Runs when the tenant differs, or when the reference was never loaded or
				// assigned, so a first assignment of null still marks it assigned.
				if (((previousValue != value) 
							|| (this._Tenant.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared before Remove. Tenant.detach_TenantInconsistencies sets Tenant
						// to null, and that nested call finds both values null and returns.
						this._Tenant.Entity = null;
						previousValue.TenantInconsistencies.Remove(this);
					}
					// Stored before Add. Tenant.attach_TenantInconsistencies assigns this same
					// tenant, and the nested call sees no change.
					this._Tenant.Entity = value;
					if ((value != null))
					{
						value.TenantInconsistencies.Add(this);
						// For example, a tenant with ID 12 makes TenantID 12 here without going
						// through the TenantID setter, which would throw.
						this._TenantID = value.ID;
					}
					else
					{
						// Clearing the tenant sets the key to null.
						this._TenantID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Tenant");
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

		/// <summary>
		/// Resets the reference. It runs from the constructor and before deserialization, because
		/// DataContractSerializer does not call constructors.
		/// </summary>
		private void Initialize()
		{
			this._Tenant = default(EntityRef<Tenant>);
		}

		[global::System.Runtime.Serialization.OnDeserializingAttribute]
		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
	}
}
