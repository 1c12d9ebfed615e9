/*
 * Maps one row of dbo.TenantEntitiesPublic, which records an entity type, an entity ID and
 * options, optionally tied to a Tenant. Scalar setters raise PropertyChanging and PropertyChanged
 * only on a real change. TenantID is nullable and shares its value with the Tenant EntityRef.
 * Assigning Tenant rewrites TenantID and moves this row between the tenants' TenantEntitiesPublics
 * collections. A direct TenantID change throws once the reference is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Database
{
	[Table(Name="dbo.TenantEntitiesPublic")]
	[DataContract]
	public class TenantEntitiesPublic : INotifyPropertyChanging, INotifyPropertyChanged
	{

		private int _ID;

		/// <summary>
		/// Nullable to match the Int NULL column; null means the row has no tenant.
		/// </summary>
		private int? _TenantID;

		private int _EntityType;

		private int _EntityID;

		private int _Options;

		private EntityRef<Tenant> _Tenant;

		public TenantEntitiesPublic()
		{
			this.Initialize();
		}

		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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

		[Column(Storage="_TenantID", DbType="Int")]
		[DataMember(Order=2)]
		public int? TenantID
		{
			get
			{
				return this._TenantID;
			}
			set
			{
				// Lifted comparison on int?: null versus 3 counts as a change, while null versus
				// null does not.
				if ((this._TenantID != value))
				{
					// While Tenant is loaded or assigned, TenantID can change only through the
					// Tenant property; a direct change throws
					// ForeignKeyReferenceAlreadyHasValueException.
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

		[Column(Storage="_EntityType", DbType="Int NOT NULL")]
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

		[Column(Storage="_EntityID", DbType="Int NOT NULL")]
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

		[Column(Storage="_Options", DbType="Int NOT NULL")]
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
		/// Unlike the other references here, it has no DeleteOnNull. Clearing Tenant therefore
		/// keeps the row and stores a NULL TenantID.
		/// </summary>
		[Association(Name="Tenant_TenantEntitiesPublic", Storage="_Tenant", ThisKey="TenantID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE")]
		public Tenant Tenant
		{
			get
			{
				return this._Tenant.Entity;
			}
			set
			{
				Tenant previousValue = this._Tenant.Entity;
				// Also proceeds on the first assignment to an unloaded reference, so assigning
				// null to a fresh object still marks it as assigned.
				if (((previousValue != value) 
							|| (this._Tenant.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing before Remove means that a callback with null from the old
						// tenant's collection stops at the equality check.
						this._Tenant.Entity = null;
						previousValue.TenantEntitiesPublics.Remove(this);
					}
					this._Tenant.Entity = value;
					if ((value != null))
					{
						value.TenantEntitiesPublics.Add(this);
						// The tenant's ID is written straight into the nullable field, for example
						// 7 becomes TenantID 7, bypassing the TenantID guard.
						this._TenantID = value.ID;
					}
					else
					{
						// A null Tenant gives a null TenantID rather than 0.
						this._TenantID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Tenant");
				}
			}
		}

		/// <summary>
		/// Deserialization skips the constructor, so the Tenant EntityRef is reset here first.
		/// </summary>
		[OnDeserializing()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}

		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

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
			this._Tenant = default(EntityRef<Tenant>);
		}
	}

}
