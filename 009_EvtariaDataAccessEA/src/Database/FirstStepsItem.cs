/*
 * Maps one row of dbo.FirstStepsItems to a LINQ to SQL entity that is also a WCF data contract.
 * Every scalar setter follows the same order: return early if the value is unchanged, call the
 * partial Changing hook, raise PropertyChanging, store the field, raise PropertyChanged, then call
 * the Changed hook. Two child collections, user reads and permissions, are EntitySets whose attach
 * and detach callbacks keep each child's back-reference pointing at this item. Initialize builds
 * those sets and runs from both the constructor and OnDeserializing. The serializing flag, raised
 * and lowered by the serialization callbacks, makes the collection getters hide sets that were
 * never loaded.
 */
#pragma warning disable 1591

namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using System.Runtime.Serialization;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.FirstStepsItems")]
	[DataContract]
	public partial class FirstStepsItem : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared by every PropertyChanging raise. The empty name tells listeners that some
		/// property is changing, and reusing one instance avoids a new allocation on each set.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _Title;
		
		private string _Description;
		
		private string _Text;
		
		private string _VideoTag;
		
		private int _Order;
		
		private int _Options;
		
		private EntitySet<FirstStepsUserRead> _FirstStepsUserReads;
		
		private EntitySet<FirstStepsPermission> _FirstStepsPermissions;

        /// <summary>
        /// True only between OnSerializing and OnSerialized. The two collection getters read it so
        /// they can return null for sets that were never loaded or assigned.
        /// </summary>
        private bool serializing;
		
    #region Extensibility Method Definitions
    /// <summary>
    /// These partial methods have no body here. If no other part of the class implements one, the
    /// compiler removes its calls, so a hook costs nothing unless it is supplied.
    /// </summary>
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnIDChanging(int value);
    partial void OnIDChanged();
    partial void OnTitleChanging(string value);
    partial void OnTitleChanged();
    partial void OnDescriptionChanging(string value);
    partial void OnDescriptionChanged();
    partial void OnTextChanging(string value);
    partial void OnTextChanged();
    partial void OnVideoTagChanging(string value);
    partial void OnVideoTagChanged();
    partial void OnOrderChanging(int value);
    partial void OnOrderChanged();
    partial void OnOptionsChanging(int value);
    partial void OnOptionsChanged();
    #endregion
		
		public FirstStepsItem()
		{
			this.Initialize();
		}

        public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// LINQ to SQL's change tracker listens for this event to record the entity's original
		/// values before the first edit, so each setter raises it before writing the field.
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
		/// The EntitySet calls this when a read is added. Pointing the child at this item keeps
		/// both sides of the link in step, and the child's own setter also copies this item's ID
		/// into its FirstStepItemID.
		/// </summary>
		private void attach_FirstStepsUserReads(FirstStepsUserRead entity)
		{
			this.SendPropertyChanging();
			entity.FirstStepsItem = this;
		}
		
		/// <summary>
		/// Called when a read is removed. Setting the child's reference to null also sets its
		/// FirstStepItemID to 0 through that setter.
		/// </summary>
		private void detach_FirstStepsUserReads(FirstStepsUserRead entity)
		{
			this.SendPropertyChanging();
			entity.FirstStepsItem = null;
		}
		
		private void attach_FirstStepsPermissions(FirstStepsPermission entity)
		{
			this.SendPropertyChanging();
			entity.FirstStepsItem = this;
		}
		
		private void detach_FirstStepsPermissions(FirstStepsPermission entity)
		{
			this.SendPropertyChanging();
			entity.FirstStepsItem = null;
		}
		
		/// <summary>
		/// Must run before any collection is used. DataContract deserialization does not call the
		/// constructor, so OnDeserializing calls this too; otherwise both EntitySets would be null.
		/// </summary>
		private void Initialize()
		{
			this._FirstStepsUserReads = new EntitySet<FirstStepsUserRead>(new Action<FirstStepsUserRead>(this.attach_FirstStepsUserReads), new Action<FirstStepsUserRead>(this.detach_FirstStepsUserReads));
			this._FirstStepsPermissions = new EntitySet<FirstStepsPermission>(new Action<FirstStepsPermission>(this.attach_FirstStepsPermissions), new Action<FirstStepsPermission>(this.detach_FirstStepsPermissions));
			OnCreated();
		}
		
		/// <summary>
		/// The database assigns the identity value, and AutoSync.OnInsert copies it back into ID
		/// after the insert is submitted, so a new item reads 0 until then.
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
				// Equal values return early, so setting the same number raises no events and does
				// not mark the entity as changed.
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
		
		/// <summary>
		/// The setter does not reject null; the NOT NULL rule is held only by the mapping and the
		/// database column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Title", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
		public string Title
		{
			get
			{
				return this._Title;
			}
			set
			{
				if ((this._Title != value))
				{
					this.OnTitleChanging(value);
					this.SendPropertyChanging();
					this._Title = value;
					this.SendPropertyChanged("Title");
					this.OnTitleChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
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
					this.OnDescriptionChanging(value);
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
					this.OnDescriptionChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Text", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
		public string Text
		{
			get
			{
				return this._Text;
			}
			set
			{
				if ((this._Text != value))
				{
					this.OnTextChanging(value);
					this.SendPropertyChanging();
					this._Text = value;
					this.SendPropertyChanged("Text");
					this.OnTextChanged();
				}
			}
		}
		
		/// <summary>
		/// Unlike the three text columns above, this column allows null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_VideoTag", DbType="NVarChar(MAX)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
		public string VideoTag
		{
			get
			{
				return this._VideoTag;
			}
			set
			{
				if ((this._VideoTag != value))
				{
					this.OnVideoTagChanging(value);
					this.SendPropertyChanging();
					this._VideoTag = value;
					this.SendPropertyChanged("VideoTag");
					this.OnVideoTagChanged();
				}
			}
		}
		
		/// <summary>
		/// The name is bracketed because ORDER is an SQL keyword; without the brackets the
		/// generated SQL would not parse.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="[Order]", Storage="_Order", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
		public int Order
		{
			get
			{
				return this._Order;
			}
			set
			{
				if ((this._Order != value))
				{
					this.OnOrderChanging(value);
					this.SendPropertyChanging();
					this._Order = value;
					this.SendPropertyChanged("Order");
					this.OnOrderChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 7)]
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
					this.OnOptionsChanging(value);
					this.SendPropertyChanging();
					this._Options = value;
					this.SendPropertyChanged("Options");
					this.OnOptionsChanged();
				}
			}
		}
		
		/// <summary>
		/// Joins this item's ID to FirstStepItemID in dbo.FirstStepsUserReads.
		/// EmitDefaultValue=false lets the serializer drop the member whenever the getter returns
		/// null.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FirstStepsItem_FirstStepsUserRead", Storage="_FirstStepsUserReads", ThisKey="ID", OtherKey="FirstStepItemID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 8, EmitDefaultValue=false)]
		public EntitySet<FirstStepsUserRead> FirstStepsUserReads
		{
			get
			{
			    // During serialization an unloaded set is reported as null, so the serializer
			    // neither enumerates it nor triggers a deferred load from the database. Outside
			    // serialization the set is returned and loads on first use.
			    if (serializing && !_FirstStepsUserReads.HasLoadedOrAssignedValues)
                {
                    return null;
                }
				return this._FirstStepsUserReads;
			}
			set
			{
				// Assign replaces the contents of the existing set rather than swapping the
				// EntitySet instance, so the attach and detach callbacks stay wired.
				this._FirstStepsUserReads.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FirstStepsItem_FirstStepsPermission", Storage="_FirstStepsPermissions", ThisKey="ID", OtherKey="FirstStepItemID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 9, EmitDefaultValue=false)]
		public EntitySet<FirstStepsPermission> FirstStepsPermissions
		{
			get
			{
                // The same guard as for user reads, applied to the permissions set.
                if (serializing && !_FirstStepsPermissions.HasLoadedOrAssignedValues)
                {
                    return null;
                }
                return this._FirstStepsPermissions;
			}
			set
			{
				this._FirstStepsPermissions.Assign(value);
			}
		}
		
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			// Rebuilds the EntitySets and runs OnCreated before any members are filled in, because
			// the constructor is skipped.
			this.Initialize();
		}
		
		[global::System.Runtime.Serialization.OnSerializing()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            // Set before the first member is written. The flag stays up until OnSerialized clears
            // it.
            serializing = true;
        }

        /// <summary>
        /// for internal use only
        /// </summary>
        [global::System.Runtime.Serialization.OnSerialized()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            serializing = false;
        }
    }
}
#pragma warning restore 1591
