/*
 * Maps one row of dbo.MMESCSCHEDULES as a LINQ to SQL entity and WCF data contract with six scalar
 * columns and one parent reference. ESCGROUPID is the foreign key behind the MMESCGROUP reference.
 * The reference setter moves this schedule between the old and new group's MMESCSCHEDULEs
 * collections and writes the key field, while the key setter throws once the reference has been
 * loaded or assigned. Scalar setters follow one order: Changing hook, PropertyChanging, store,
 * PropertyChanged, Changed hook. Initialize clears the reference and runs from both the
 * constructor and OnDeserializing.
 */
#pragma warning disable 1591

namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using System.Runtime.Serialization;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MMESCSCHEDULES")]
	[DataContract]
	public partial class MMESCSCHEDULE : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared argument object with an empty property name, reused for every
		/// PropertyChanging raise.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _ESCGROUPID;
		
		private int _ESCSGROUPID;
		
		private int _ACTIVE;
		
		private System.DateTime _RELATIONBEGIN;
		
		private System.DateTime _RELATIONEND;
		
		/// <summary>
		/// Holds the parent group. Its HasLoadedOrAssignedValue decides whether ESCGROUPID may
		/// still be set directly.
		/// </summary>
		private EntityRef<MMESCGROUP> _MMESCGROUP;
		
    #region Extensibility Method Definitions
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnIDChanging(int value);
    partial void OnIDChanged();
    partial void OnESCGROUPIDChanging(int value);
    partial void OnESCGROUPIDChanged();
    partial void OnESCSGROUPIDChanging(int value);
    partial void OnESCSGROUPIDChanged();
    partial void OnACTIVEChanging(int value);
    partial void OnACTIVEChanged();
    partial void OnRELATIONBEGINChanging(System.DateTime value);
    partial void OnRELATIONBEGINChanged();
    partial void OnRELATIONENDChanging(System.DateTime value);
    partial void OnRELATIONENDChanged();
    #endregion
		
		public MMESCSCHEDULE()
		{
			this.Initialize();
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
			this._MMESCGROUP = default(EntityRef<MMESCGROUP>);
			OnCreated();
		}
		
		/// <summary>
		/// The database generates this value and it is copied back on insert, so a new schedule
		/// reads 0 until SubmitChanges.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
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
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ESCGROUPID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
		public int ESCGROUPID
		{
			get
			{
				return this._ESCGROUPID;
			}
			set
			{
				if ((this._ESCGROUPID != value))
				{
					// After the group has been loaded or assigned, change it through MMESCGROUP;
					// setting the number alone would leave the key and the reference out of step.
					if (this._MMESCGROUP.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnESCGROUPIDChanging(value);
					this.SendPropertyChanging();
					this._ESCGROUPID = value;
					this.SendPropertyChanged("ESCGROUPID");
					this.OnESCGROUPIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Unlike ESCGROUPID, this column has no association mapped in this class, so its setter
		/// has no guard and accepts any value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ESCSGROUPID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
		public int ESCSGROUPID
		{
			get
			{
				return this._ESCSGROUPID;
			}
			set
			{
				if ((this._ESCSGROUPID != value))
				{
					this.OnESCSGROUPIDChanging(value);
					this.SendPropertyChanging();
					this._ESCSGROUPID = value;
					this.SendPropertyChanged("ESCSGROUPID");
					this.OnESCSGROUPIDChanged();
				}
			}
		}
		
		/// <summary>
		/// An int column stored exactly as given; the setter does no range check.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ACTIVE", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
		public int ACTIVE
		{
			get
			{
				return this._ACTIVE;
			}
			set
			{
				if ((this._ACTIVE != value))
				{
					this.OnACTIVEChanging(value);
					this.SendPropertyChanging();
					this._ACTIVE = value;
					this.SendPropertyChanged("ACTIVE");
					this.OnACTIVEChanged();
				}
			}
		}
		
		/// <summary>
		/// RELATIONBEGIN and RELATIONEND are set independently, and nothing in this class compares
		/// them.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RELATIONBEGIN", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
		public System.DateTime RELATIONBEGIN
		{
			get
			{
				return this._RELATIONBEGIN;
			}
			set
			{
				// DateTime equality compares ticks only, so a value that differs only in Kind
				// counts as unchanged and raises no events.
				if ((this._RELATIONBEGIN != value))
				{
					this.OnRELATIONBEGINChanging(value);
					this.SendPropertyChanging();
					this._RELATIONBEGIN = value;
					this.SendPropertyChanged("RELATIONBEGIN");
					this.OnRELATIONBEGINChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RELATIONEND", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
		public System.DateTime RELATIONEND
		{
			get
			{
				return this._RELATIONEND;
			}
			set
			{
				if ((this._RELATIONEND != value))
				{
					this.OnRELATIONENDChanging(value);
					this.SendPropertyChanging();
					this._RELATIONEND = value;
					this.SendPropertyChanged("RELATIONEND");
					this.OnRELATIONENDChanged();
				}
			}
		}
		
		/// <summary>
		/// There is no DeleteOnNull here, so clearing the group leaves the schedule row in place
		/// with ESCGROUPID set to 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCGROUP_MMESCSCHEDULE", Storage="_MMESCGROUP", ThisKey="ESCGROUPID", OtherKey="ID", IsForeignKey=true)]
		public MMESCGROUP MMESCGROUP
		{
			get
			{
				return this._MMESCGROUP.Entity;
			}
			set
			{
				MMESCGROUP previousValue = this._MMESCGROUP.Entity;
				// Runs on a real change, or on the first assignment even when it repeats the
				// current value, so assigning null to a new schedule still marks the reference as
				// assigned.
				if (((previousValue != value) 
							|| (this._MMESCGROUP.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared before removal, so a callback from the old group's collection
						// that sets this reference to null sees no change and returns.
						this._MMESCGROUP.Entity = null;
						previousValue.MMESCSCHEDULEs.Remove(this);
					}
					this._MMESCGROUP.Entity = value;
					if ((value != null))
					{
						value.MMESCSCHEDULEs.Add(this);
						// Copies the group's key into the field directly, skipping the guard in
						// the ESCGROUPID setter. A group whose ID is 7 sets ESCGROUPID to 7.
						this._ESCGROUPID = value.ID;
					}
					else
					{
						this._ESCGROUPID = default(int);
					}
					this.SendPropertyChanged("MMESCGROUP");
				}
			}
		}
		
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			// Needed because deserialization bypasses the constructor, which would otherwise reset
			// the reference and run OnCreated.
			this.Initialize();
		}
	}
}
#pragma warning restore 1591
