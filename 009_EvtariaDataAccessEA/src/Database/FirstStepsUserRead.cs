/*
 * Maps one row of dbo.FirstStepsUserReads, linking a profile to a first-steps item, as a LINQ to
 * SQL entity with three parent references. ProfileID is the key for two associations at once,
 * MMPROFILE_Min and MMPROFILE, while FirstStepItemID is the key behind the FirstStepsItem
 * reference. Each reference setter updates the old and new parent's collection and writes the
 * foreign key field directly. Each foreign key setter refuses a change once its reference has been
 * loaded or assigned. Initialize resets the references and runs from both the constructor and
 * OnDeserializing.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.FirstStepsUserReads")]
	[DataContract]
	public partial class FirstStepsUserRead : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _ProfileID;
		
		private int _FirstStepItemID;
		
		/// <summary>
		/// Both this reference and the next one use ProfileID as their key, so assigning either one
		/// rewrites the same field.
		/// </summary>
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntityRef<FirstStepsItem> _FirstStepsItem;
		
    #region Extensibility Method Definitions
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnIDChanging(int value);
    partial void OnIDChanged();
    partial void OnProfileIDChanging(int value);
    partial void OnProfileIDChanged();
    partial void OnFirstStepItemIDChanging(int value);
    partial void OnFirstStepItemIDChanged();
    #endregion
		
		public FirstStepsUserRead()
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
			// A default EntityRef holds no entity and reports HasLoadedOrAssignedValue as false,
			// which is the state the foreign key setters test.
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
			this._FirstStepsItem = default(EntityRef<FirstStepsItem>);
			OnCreated();
		}
		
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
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
					// Once either profile reference has been loaded or assigned, the key must
					// change through that reference instead. Changing the number alone would leave
					// the loaded parent disagreeing with it.
					if ((this._MMPROFILE_Min.HasLoadedOrAssignedValue || this._MMPROFILE.HasLoadedOrAssignedValue))
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnProfileIDChanging(value);
					this.SendPropertyChanging();
					this._ProfileID = value;
					this.SendPropertyChanged("ProfileID");
					this.OnProfileIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FirstStepItemID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
		public int FirstStepItemID
		{
			get
			{
				return this._FirstStepItemID;
			}
			set
			{
				if ((this._FirstStepItemID != value))
				{
					// Applies the same rule to the item key: once FirstStepsItem is loaded or
					// assigned, change the item through that reference.
					if (this._FirstStepsItem.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnFirstStepItemIDChanging(value);
					this.SendPropertyChanging();
					this._FirstStepItemID = value;
					this.SendPropertyChanged("FirstStepItemID");
					this.OnFirstStepItemIDChanged();
				}
			}
		}
		
		/// <summary>
		/// DeleteOnNull means that setting this reference to null marks the read row for deletion
		/// when changes are submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_FirstStepsUserRead", Storage="_MMPROFILE_Min", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MMPROFILE_Min MMPROFILE_Min
		{
			get
			{
				return this._MMPROFILE_Min.Entity;
			}
			set
			{
				MMPROFILE_Min previousValue = this._MMPROFILE_Min.Entity;
				// The second test lets an assignment go ahead when nothing has been loaded or
				// assigned yet, even if the value equals the current one. For example, assigning
				// null to a new read still runs and sets ProfileID to 0.
				if (((previousValue != value) 
							|| (this._MMPROFILE_Min.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove, so any callback from the old
						// parent's collection that sets this reference to null finds it already
						// null.
						this._MMPROFILE_Min.Entity = null;
						previousValue.FirstStepsUserReads.Remove(this);
					}
					this._MMPROFILE_Min.Entity = value;
					if ((value != null))
					{
						value.FirstStepsUserReads.Add(this);
						// Writes the field rather than the property, so the foreign key guard is
						// skipped. Assigning a profile whose ID is 42 sets ProfileID to 42 without
						// raising a ProfileID change event.
						this._ProfileID = value.ID;
					}
					else
					{
						this._ProfileID = default(int);
					}
					this.SendPropertyChanged("MMPROFILE_Min");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_FirstStepsUserRead", Storage="_MMPROFILE", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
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
						previousValue.FirstStepsUserReads.Remove(this);
					}
					this._MMPROFILE.Entity = value;
					if ((value != null))
					{
						value.FirstStepsUserReads.Add(this);
						// This writes the same field as MMPROFILE_Min, so whichever profile
						// reference is set last decides ProfileID.
						this._ProfileID = value.ID;
					}
					else
					{
						this._ProfileID = default(int);
					}
					this.SendPropertyChanged("MMPROFILE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FirstStepsItem_FirstStepsUserRead", Storage="_FirstStepsItem", ThisKey="FirstStepItemID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public FirstStepsItem FirstStepsItem
		{
			get
			{
				return this._FirstStepsItem.Entity;
			}
			set
			{
				FirstStepsItem previousValue = this._FirstStepsItem.Entity;
				if (((previousValue != value) 
							|| (this._FirstStepsItem.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing first matters here: the item's detach callback sets
						// FirstStepsItem back to null, and that call then sees no change and
						// returns.
						this._FirstStepsItem.Entity = null;
						previousValue.FirstStepsUserReads.Remove(this);
					}
					this._FirstStepsItem.Entity = value;
					if ((value != null))
					{
						// Adding to the item's set fires its attach callback, which assigns this
						// same item back to this property. That inner call finds the reference
						// already set and does nothing.
						value.FirstStepsUserReads.Add(this);
						this._FirstStepItemID = value.ID;
					}
					else
					{
						this._FirstStepItemID = default(int);
					}
					this.SendPropertyChanged("FirstStepsItem");
				}
			}
		}
		
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			// Deserialization skips the constructor, so this returns the references to their empty
			// state before members are read.
			this.Initialize();
		}
	}
}
#pragma warning restore 1591
