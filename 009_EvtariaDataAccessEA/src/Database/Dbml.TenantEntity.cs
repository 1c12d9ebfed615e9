/*
 * Maps one row of dbo.TenantEntities, tagging one entity by EntityType and EntityID with Options
 * and an optional owning Tenant. Column setters raise PropertyChanging and PropertyChanged only
 * when a value really changes. TenantID is the key behind the Tenant reference. The Tenant setter
 * moves this row between tenants' TenantEntities collections and copies the tenant's ID. TenantID
 * itself cannot change once the reference is loaded or assigned. Tenant's attach and detach
 * callbacks call back into this Tenant setter, and the order of steps there stops that from
 * looping.
 */
namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Runtime.Serialization;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TenantEntities")]
	[DataContract]
	public class TenantEntity : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _ID;

		/// <summary>
		/// Nullable to match the "Int NULL" column. A row can exist with no tenant.
		/// </summary>
		private System.Nullable<int> _TenantID;

		private int _EntityType;

		private int _EntityID;

		private int _Options;

		private EntityRef<Tenant> _Tenant;


		public TenantEntity()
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TenantID", DbType="Int NULL")]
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
					// After the reference is read or set, the key may change only through the
					// Tenant property, so the two never disagree.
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntityType", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int EntityType
		{
			get
			{
				return this._EntityType;
			}
			set
			{
				if ((this._EntityType != value))
				{
					this.SendPropertyChanging();
					this._EntityType = value;
					this.SendPropertyChanged("EntityType");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntityID", DbType="Int NOT NULL")]
		[DataMember(Order=4)]
		public int EntityID
		{
			get
			{
				return this._EntityID;
			}
			set
			{
				if ((this._EntityID != value))
				{
					this.SendPropertyChanging();
					this._EntityID = value;
					this.SendPropertyChanged("EntityID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=5)]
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
		/// There is no DeleteOnNull, so setting Tenant to null only clears TenantID; the row is not
		/// deleted.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Tenant_TenantEntity", Storage="_Tenant", ThisKey="TenantID", OtherKey="ID", IsForeignKey=true)]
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
				// assigned.
				if (((previousValue != value) 
							|| (this._Tenant.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared before Remove. Tenant.detach_TenantEntities then sets Tenant to
						// null again, and that nested call sees null old and new values with the
						// reference already assigned, so it stops.
						this._Tenant.Entity = null;
						previousValue.TenantEntities.Remove(this);
					}
					// Stored before Add. Tenant.attach_TenantEntities then sets Tenant to this
					// same value, and the nested call sees no change and returns.
					this._Tenant.Entity = value;
					if ((value != null))
					{
						value.TenantEntities.Add(this);
						this._TenantID = value.ID;
					}
					else
					{
						// With no tenant, the key becomes null rather than 0.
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
		/// Also runs before deserialization, because DataContractSerializer does not call
		/// constructors.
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
