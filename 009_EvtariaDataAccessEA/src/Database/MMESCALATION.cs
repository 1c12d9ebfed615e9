/*
 * Maps rows of the dbo.MMESCALATIONS table to objects for LINQ to SQL and lets them be serialized
 * as data contracts; warning 1591 (missing XML comments) is off for the whole file. Each column
 * setter ignores an unchanged value, raises PropertyChanging, stores the field, then raises
 * PropertyChanged with the property name, so a DataContext can track edits. The three association
 * properties keep the parent's MMESCALATIONs collection in step with this object and copy the
 * parent's ID into the foreign key field. Initialize resets the EntityRef fields and runs from
 * both the constructor and the deserialization callback.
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

	/// <summary>
	/// Binds the class to dbo.MMESCALATIONS; the Column and Association attributes below describe
	/// how each member maps to that table.
	/// </summary>
	[Table(Name="dbo.MMESCALATIONS")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public class MMESCALATION : INotifyPropertyChanging, INotifyPropertyChanged
	{

		/// <summary>
		/// One shared instance with an empty property name, passed on every PropertyChanging event,
		/// so listeners learn that the object is changing but not which property.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _ESCGROUP;
		
		private string _RECIPIENT;
		
		private System.Nullable<int> _ADMINLEVEL;
		
		private string _SERVICETO;
		
		private string _DESCRIPTION;
		
		private System.Nullable<int> _HIERARCHY;
		
		private System.Nullable<int> _RESPONSETYPE;
		
		private string _RESPONSETEXT;
		
		private System.Nullable<int> _RESPONSEDELAY;
		
		private System.Nullable<int> _OPTIONS;
		
		private int _TeamID;
		
		private int _ProfileID;
		
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;

        private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntityRef<MMESCGROUP> _MMESCGROUP;
		
		public MMESCALATION()
		{
			this.Initialize();
		}
		
		/// <summary>
		/// Identity primary key. The database generates it, and AutoSync.OnInsert copies the new
		/// value back into _ID after the row is inserted.
		/// </summary>
		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// Equal values return without raising events, so assigning the current value is
				// not recorded as an edit.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}

        /// <summary>
        /// CanBeNull=false matches the NOT NULL column, so LINQ to SQL treats a null string here as
        /// invalid rather than as a database null.
        /// </summary>
        [Column(Storage = "_ESCGROUP", DbType = "NVarChar(255) NOT NULL", CanBeNull = false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		public string ESCGROUP
		{
			get
			{
				return this._ESCGROUP;
			}
			set
			{
				if ((this._ESCGROUP != value))
				{
					this.SendPropertyChanging();
					this._ESCGROUP = value;
					this.SendPropertyChanged("ESCGROUP");
				}
			}
		}
		
		[Column(Storage="_RECIPIENT", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
		public string RECIPIENT
		{
			get
			{
				return this._RECIPIENT;
			}
			set
			{
				if ((this._RECIPIENT != value))
				{
					this.SendPropertyChanging();
					this._RECIPIENT = value;
					this.SendPropertyChanged("RECIPIENT");
				}
			}
		}
		
		[Column(Storage="_ADMINLEVEL", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
		public System.Nullable<int> ADMINLEVEL
		{
			get
			{
				return this._ADMINLEVEL;
			}
			set
			{
				// Nullable comparison lifts !=, so null to 5 counts as a change, while null to
				// null and 5 to 5 do not.
				if ((this._ADMINLEVEL != value))
				{
					this.SendPropertyChanging();
					this._ADMINLEVEL = value;
					this.SendPropertyChanged("ADMINLEVEL");
				}
			}
		}
		
		[Column(Storage="_SERVICETO", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
		public string SERVICETO
		{
			get
			{
				return this._SERVICETO;
			}
			set
			{
				if ((this._SERVICETO != value))
				{
					this.SendPropertyChanging();
					this._SERVICETO = value;
					this.SendPropertyChanged("SERVICETO");
				}
			}
		}
		
		[Column(Storage="_DESCRIPTION", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
		public string DESCRIPTION
		{
			get
			{
				return this._DESCRIPTION;
			}
			set
			{
				if ((this._DESCRIPTION != value))
				{
					this.SendPropertyChanging();
					this._DESCRIPTION = value;
					this.SendPropertyChanged("DESCRIPTION");
				}
			}
		}
		
		[Column(Storage="_HIERARCHY", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
		public System.Nullable<int> HIERARCHY
		{
			get
			{
				return this._HIERARCHY;
			}
			set
			{
				if ((this._HIERARCHY != value))
				{
					this.SendPropertyChanging();
					this._HIERARCHY = value;
					this.SendPropertyChanged("HIERARCHY");
				}
			}
		}
		
		[Column(Storage="_RESPONSETYPE", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=8)]
		public System.Nullable<int> RESPONSETYPE
		{
			get
			{
				return this._RESPONSETYPE;
			}
			set
			{
				if ((this._RESPONSETYPE != value))
				{
					this.SendPropertyChanging();
					this._RESPONSETYPE = value;
					this.SendPropertyChanged("RESPONSETYPE");
				}
			}
		}
		
		[Column(Storage="_RESPONSETEXT", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=9)]
		public string RESPONSETEXT
		{
			get
			{
				return this._RESPONSETEXT;
			}
			set
			{
				if ((this._RESPONSETEXT != value))
				{
					this.SendPropertyChanging();
					this._RESPONSETEXT = value;
					this.SendPropertyChanged("RESPONSETEXT");
				}
			}
		}
		
		[Column(Storage="_RESPONSEDELAY", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=10)]
		public System.Nullable<int> RESPONSEDELAY
		{
			get
			{
				return this._RESPONSEDELAY;
			}
			set
			{
				if ((this._RESPONSEDELAY != value))
				{
					this.SendPropertyChanging();
					this._RESPONSEDELAY = value;
					this.SendPropertyChanged("RESPONSEDELAY");
				}
			}
		}
		
		[Column(Storage="_OPTIONS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=11)]
		public System.Nullable<int> OPTIONS
		{
			get
			{
				return this._OPTIONS;
			}
			set
			{
				if ((this._OPTIONS != value))
				{
					this.SendPropertyChanging();
					this._OPTIONS = value;
					this.SendPropertyChanged("OPTIONS");
				}
			}
		}
		
		/// <summary>
		/// Foreign key to MMESCGROUP.ID. It can also be written indirectly by the MMESCGROUP
		/// setter, which stores _TeamID without passing through this property.
		/// </summary>
		[Column(Storage="_TeamID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=12)]
		public int TeamID
		{
			get
			{
				return this._TeamID;
			}
			set
			{
				if ((this._TeamID != value))
				{
					// Once the group reference is loaded or assigned, the raw key is frozen: the
					// throw stops the key and the object reference from disagreeing. Change the
					// group through the MMESCGROUP property instead.
					if (this._MMESCGROUP.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._TeamID = value;
					this.SendPropertyChanged("TeamID");
				}
			}
		}

        [Column(Storage = "_ProfileID", DbType = "Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 13)]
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
					// ProfileID is the key for two associations, so a raw change is refused if
					// either profile reference has been loaded or assigned.
					if (this._MMPROFILE_Min.HasLoadedOrAssignedValue || _MMPROFILE.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ProfileID = value;
					this.SendPropertyChanged("ProfileID");
				}
			}
		}

        /// <summary>
        /// Shares ProfileID with the MMPROFILE association. Setting this property rewrites
        /// _ProfileID but leaves the _MMPROFILE reference as it is.
        /// </summary>
        [Association(Name = "MMPROFILE_Min_MMESCALATION", Storage = "_MMPROFILE_Min", ThisKey = "ProfileID", OtherKey = "ID", IsForeignKey = true, DeleteOnNull = true, DeleteRule = "CASCADE")]
        public MMPROFILE_Min MMPROFILE_Min
        {
            get
            {
                return this._MMPROFILE_Min.Entity;
            }
            set
            {
                MMPROFILE_Min previousValue = this._MMPROFILE_Min.Entity;
                // The second test also admits an unchanged value when the reference was never
                // loaded or assigned. For example, assigning null on a fresh object still marks
                // the reference as assigned and sets _ProfileID to 0.
                if (((previousValue != value)
                            || (this._MMPROFILE_Min.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The reference is cleared before the object is removed from the old
                        // parent's list. If that removal calls back into this setter, it then sees
                        // a null previous value and returns instead of looping.
                        this._MMPROFILE_Min.Entity = null;
                        previousValue.MMESCALATIONs.Remove(this);
                    }
                    this._MMPROFILE_Min.Entity = value;
                    if ((value != null))
                    {
                        value.MMESCALATIONs.Add(this);
                        // The parent's ID is copied at the moment of assignment, so the key
                        // follows the reference without a separate ProfileID write.
                        this._ProfileID = value.ID;
                    }
                    else
                    {
                        // With DeleteOnNull=true, clearing the reference sets the key to 0, and
                        // LINQ to SQL deletes this row on the next submit instead of saving it
                        // without a parent.
                        this._ProfileID = default(int);
                    }
                    this.SendPropertyChanged("MMPROFILE_Min");
                }
            }
        }

        /// <summary>
        /// Same pattern as MMPROFILE_Min, reaching the full MMPROFILE through the same ProfileID
        /// key. The two references are tracked separately.
        /// </summary>
        [Association(Name = "MMPROFILE_MMESCALATION", Storage = "_MMPROFILE", ThisKey = "ProfileID", OtherKey = "ID", IsForeignKey = true, DeleteOnNull = true, DeleteRule = "CASCADE")]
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
                        previousValue.MMESCALATIONs.Remove(this);
					}
                    this._MMPROFILE.Entity = value;
					if ((value != null))
					{
                        value.MMESCALATIONs.Add(this);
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
		
		/// <summary>
		/// Links TeamID to MMESCGROUP.ID. Assigning the group adds this object to the group's
		/// MMESCALATIONs and sets _TeamID; assigning null sets _TeamID to 0.
		/// </summary>
		[Association(Name="MMESCGROUP_MMESCALATION", Storage="_MMESCGROUP", ThisKey="TeamID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MMESCGROUP MMESCGROUP
		{
			get
			{
				return this._MMESCGROUP.Entity;
			}
			set
			{
				MMESCGROUP previousValue = this._MMESCGROUP.Entity;
				if (((previousValue != value) 
							|| (this._MMESCGROUP.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MMESCGROUP.Entity = null;
						previousValue.MMESCALATIONs.Remove(this);
					}
					this._MMESCGROUP.Entity = value;
					if ((value != null))
					{
						value.MMESCALATIONs.Add(this);
						this._TeamID = value.ID;
					}
					else
					{
						this._TeamID = default(int);
					}
					this.SendPropertyChanged("MMESCGROUP");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before any field changes so a change tracker can record the old values. The event
		/// is skipped when nobody has subscribed.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Builds a new argument object on each call so that listeners receive the exact property
		/// name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Sets each EntityRef to its default, empty state so that no association counts as loaded
		/// or assigned until the owner or the DataContext sets it.
		/// </summary>
		private void Initialize()
		{
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
			this._MMESCGROUP = default(EntityRef<MMESCGROUP>);
		}
		
		/// <summary>
		/// Data contract deserialization does not run the constructor, so this callback calls
		/// Initialize before any members are filled in.
		/// </summary>
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
		{
			this.Initialize();
		}
	}
}
#pragma warning restore 1591
