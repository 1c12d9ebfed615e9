/*
 * Maps one row of dbo.SubscriptionTeamMemberShips for LINQ to SQL and for data-contract
 * serialization, linking one ActiveDirectoryObject to one SubscriptionUser and carrying an Options
 * integer. Each column setter raises PropertyChanging before and PropertyChanged after storing a
 * value that differs, so a DataContext can track edits, and assigning the current value raises
 * nothing. The two association properties keep both sides in step: they move this row between the
 * parents' SubscriptionTeamMemberShips collections and copy the parent's ID into the matching key
 * field. The key setters refuse a new value once the matching reference is loaded or assigned, so
 * key and reference cannot disagree.
 */
namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Runtime.Serialization;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.SubscriptionTeamMemberShips")]
	[DataContract]
	public class SubscriptionTeamMemberShip : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name is passed on every PropertyChanging, so
		/// that event never says which property is about to change, unlike PropertyChanged.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _ID;

		private int _ActiveDirectoryObjectID;

		private int _SubscriptionUserID;

		private int _Options;

		private EntityRef<ActiveDirectoryObject> _ActiveDirectoryObject;

		private EntityRef<SubscriptionUser> _SubscriptionUser;

		public SubscriptionTeamMemberShip()
		{
			this.Initialize();
		}

		/// <summary>
		/// The database assigns this identity value, and AutoSync.OnInsert copies it back into the
		/// object after the insert.
		/// </summary>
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActiveDirectoryObjectID", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
		public int ActiveDirectoryObjectID
		{
			get
			{
				return this._ActiveDirectoryObjectID;
			}
			set
			{
				if ((this._ActiveDirectoryObjectID != value))
				{
					// Once the reference has been read or set, the key may change only through the
					// ActiveDirectoryObject property. For example, with the reference loaded and
					// the key at 5, assigning 5 is a no-op, but assigning 6 throws.
					if (this._ActiveDirectoryObject.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ActiveDirectoryObjectID = value;
					this.SendPropertyChanged("ActiveDirectoryObjectID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubscriptionUserID", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int SubscriptionUserID
		{
			get
			{
				return this._SubscriptionUserID;
			}
			set
			{
				if ((this._SubscriptionUserID != value))
				{
					if (this._SubscriptionUser.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._SubscriptionUserID = value;
					this.SendPropertyChanged("SubscriptionUserID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=4)]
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
		/// With DeleteOnNull, setting this reference to null makes LINQ to SQL delete the row on
		/// submit instead of writing a key of 0. DeleteRule only describes the database constraint.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ActiveDirectoryObject_SubscriptionTeamMemberShip", Storage="_ActiveDirectoryObject", ThisKey="ActiveDirectoryObjectID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public ActiveDirectoryObject ActiveDirectoryObject
		{
			get
			{
				return this._ActiveDirectoryObject.Entity;
			}
			set
			{
				ActiveDirectoryObject previousValue = this._ActiveDirectoryObject.Entity;
				// The second test lets the body run even for an equal value when the reference was
				// never loaded or assigned. So assigning null to an untouched reference still
				// marks it assigned and resets the key.
				if (((previousValue != value) 
							|| (this._ActiveDirectoryObject.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove. If the collection's remove
						// callback assigns this property again, it then sees null and does
						// nothing.
						this._ActiveDirectoryObject.Entity = null;
						previousValue.SubscriptionTeamMemberShips.Remove(this);
					}
					// The new entity is stored before Add, so a callback from Add that sets this
					// property to the same entity finds nothing to change.
					this._ActiveDirectoryObject.Entity = value;
					if ((value != null))
					{
						value.SubscriptionTeamMemberShips.Add(this);
						this._ActiveDirectoryObjectID = value.ID;
					}
					else
					{
						// With no parent, the int key falls back to 0.
						this._ActiveDirectoryObjectID = default(int);
					}
					this.SendPropertyChanged("ActiveDirectoryObject");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="SubscriptionUser_SubscriptionTeamMemberShip", Storage="_SubscriptionUser", ThisKey="SubscriptionUserID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public SubscriptionUser SubscriptionUser
		{
			get
			{
				return this._SubscriptionUser.Entity;
			}
			set
			{
				SubscriptionUser previousValue = this._SubscriptionUser.Entity;
				if (((previousValue != value) 
							|| (this._SubscriptionUser.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._SubscriptionUser.Entity = null;
						previousValue.SubscriptionTeamMemberShips.Remove(this);
					}
					this._SubscriptionUser.Entity = value;
					if ((value != null))
					{
						value.SubscriptionTeamMemberShips.Add(this);
						this._SubscriptionUserID = value.ID;
					}
					else
					{
						this._SubscriptionUserID = default(int);
					}
					this.SendPropertyChanged("SubscriptionUser");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised before the field changes, so a change tracker can capture the original values
		/// first.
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
		/// Runs from the constructor and again before deserialization, because
		/// DataContractSerializer does not call constructors.
		/// </summary>
		private void Initialize()
		{
			this._ActiveDirectoryObject = default(EntityRef<ActiveDirectoryObject>);
			this._SubscriptionUser = default(EntityRef<SubscriptionUser>);
		}

		[global::System.Runtime.Serialization.OnDeserializingAttribute]
		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
	}
}
