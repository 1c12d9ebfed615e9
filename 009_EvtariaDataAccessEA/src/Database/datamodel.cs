/*
 * Maps three SQL Server tables to LINQ to SQL entity classes that can also be sent through WCF
 * data contracts. Every column setter does nothing when the value is unchanged; otherwise it
 * raises PropertyChanging before the write and PropertyChanged after it, and the DataContext
 * change tracker relies on that order. Foreign-key setters refuse direct changes once the related
 * entity reference has been loaded or assigned. Association setters keep both sides linked by
 * removing the row from the old parent's collection, adding it to the new one and copying the
 * parent's ID into the key field. Initialize runs from both the constructor and OnDeserializing,
 * because deserialization does not call the constructor and the EntitySet and EntityRef fields
 * would otherwise be left unset.
 */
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

	/// <summary>
	/// Row of dbo.EmergencyCalloutInstances. It points to one EmergencyCallout, points through
	/// StartedBy to a profile by two separate association types, and owns a set of
	/// EmergencyCalloutAlert rows.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.EmergencyCalloutInstances")]
	[DataContract()]
	public class EmergencyCalloutInstance : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// PropertyChanging is always raised with an empty property name, so one static args
		/// instance is shared by every instance and every property instead of being allocated on
		/// each change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Filled by the database identity; AutoSync.OnInsert writes the generated value back into
		/// this field after the insert is submitted.
		/// </summary>
		private int _ID;
		
		/// <summary>
		/// Nullable key for the EmergencyCallout association; it is normally set through the
		/// EmergencyCallout property, which keeps it equal to the referenced entity's ID.
		/// </summary>
		private System.Nullable<int> _EmergencyCalloutID;
		
		private string _Name;
		
		private string _Code;
		
		private string _MessageText;
		
		private System.DateTime _Started;
		
		/// <summary>
		/// One column backs two associations, MMPROFILE_Min and MMPROFILE, so either of those
		/// setters can overwrite it.
		/// </summary>
		private System.Nullable<int> _StartedBy;
		
		private string _StartedByProfName;
		
		private int _Status;
		
		private int _StatusCode;
		
		private string _StatusDescription;
		
		private System.Nullable<System.DateTime> _Timeout;
		
		private System.DateTime _LastTimestamp;
		
		private int _Options;
		
		/// <summary>
		/// Created in Initialize with attach and detach callbacks; it must not be replaced with a
		/// new set, only changed through Assign, Add or Remove.
		/// </summary>
		private EntitySet<EmergencyCalloutAlert> _EmergencyCalloutAlerts;
		
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
		
		private EntityRef<MMPROFILE> _MMPROFILE;
		
		private EntityRef<EmergencyCallout> _EmergencyCallout;
    
    /// <summary>
    /// True only between OnSerializing and OnSerialized; the EmergencyCalloutAlerts getter reads
    /// it.
    /// </summary>
    private bool serializing;

		public EmergencyCalloutInstance()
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
				// Events fire only for a real change. PropertyChanging comes before the write so a
				// tracker can record the original value; PropertyChanged comes after it.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmergencyCalloutID", DbType="Int")]
		[DataMember(Order=2)]
		public System.Nullable<int> EmergencyCalloutID
		{
			get
			{
				return this._EmergencyCalloutID;
			}
			set
			{
				if ((this._EmergencyCalloutID != value))
				{
					// Once the reference is loaded or assigned, changing the raw key would leave
					// key and reference disagreeing, so this throws; change the link through the
					// EmergencyCallout property instead. Setting the same value does not throw,
					// because the inequality check comes first.
					if (this._EmergencyCallout.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._EmergencyCalloutID = value;
					this.SendPropertyChanged("EmergencyCalloutID");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false matches the NOT NULL column; the setter itself accepts null and does not
		/// check it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[DataMember(Order=3)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Code", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		[DataMember(Order=4)]
		public string Code
		{
			get
			{
				return this._Code;
			}
			set
			{
				if ((this._Code != value))
				{
					this.SendPropertyChanging();
					this._Code = value;
					this.SendPropertyChanged("Code");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageText", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		[DataMember(Order=5)]
		public string MessageText
		{
			get
			{
				return this._MessageText;
			}
			set
			{
				if ((this._MessageText != value))
				{
					this.SendPropertyChanging();
					this._MessageText = value;
					this.SendPropertyChanged("MessageText");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Started", DbType="DateTime NOT NULL")]
		[DataMember(Order=6)]
		public System.DateTime Started
		{
			get
			{
				return this._Started;
			}
			set
			{
				if ((this._Started != value))
				{
					this.SendPropertyChanging();
					this._Started = value;
					this.SendPropertyChanged("Started");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StartedBy", DbType="Int")]
		[DataMember(Order=7)]
		public System.Nullable<int> StartedBy
		{
			get
			{
				return this._StartedBy;
			}
			set
			{
				if ((this._StartedBy != value))
				{
					// Either profile reference being loaded or assigned blocks a direct change,
					// since both associations share this column.
					if (this._MMPROFILE_Min.HasLoadedOrAssignedValue || this._MMPROFILE.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._StartedBy = value;
					this.SendPropertyChanged("StartedBy");
				}
			}
		}
		
		/// <summary>
		/// Plain text column; the profile association setters do not update it, so it can differ
		/// from the linked profile.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StartedByProfName", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		[DataMember(Order=8)]
		public string StartedByProfName
		{
			get
			{
				return this._StartedByProfName;
			}
			set
			{
				if ((this._StartedByProfName != value))
				{
					this.SendPropertyChanging();
					this._StartedByProfName = value;
					this.SendPropertyChanged("StartedByProfName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="Int NOT NULL")]
		[DataMember(Order=9)]
		public int Status
		{
			get
			{
				return this._Status;
			}
			set
			{
				if ((this._Status != value))
				{
					this.SendPropertyChanging();
					this._Status = value;
					this.SendPropertyChanged("Status");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusCode", DbType="Int NOT NULL")]
		[DataMember(Order=10)]
		public int StatusCode
		{
			get
			{
				return this._StatusCode;
			}
			set
			{
				if ((this._StatusCode != value))
				{
					this.SendPropertyChanging();
					this._StatusCode = value;
					this.SendPropertyChanged("StatusCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusDescription", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[DataMember(Order=11)]
		public string StatusDescription
		{
			get
			{
				return this._StatusDescription;
			}
			set
			{
				if ((this._StatusDescription != value))
				{
					this.SendPropertyChanging();
					this._StatusDescription = value;
					this.SendPropertyChanged("StatusDescription");
				}
			}
		}
		
		/// <summary>
		/// Null is a valid stored value here; the comparison with a nullable type treats two nulls
		/// as equal, so setting null again raises no events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Timeout", DbType="DateTime")]
		[DataMember(Order=12)]
		public System.Nullable<System.DateTime> Timeout
		{
			get
			{
				return this._Timeout;
			}
			set
			{
				if ((this._Timeout != value))
				{
					this.SendPropertyChanging();
					this._Timeout = value;
					this.SendPropertyChanged("Timeout");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastTimestamp", DbType="DateTime NOT NULL")]
		[DataMember(Order=13)]
		public System.DateTime LastTimestamp
		{
			get
			{
				return this._LastTimestamp;
			}
			set
			{
				if ((this._LastTimestamp != value))
				{
					this.SendPropertyChanging();
					this._LastTimestamp = value;
					this.SendPropertyChanged("LastTimestamp");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=14)]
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
		/// One-to-many link from this ID to EmergencyCalloutAlert.EmergencyCalloutInstanceID.
		/// EmitDefaultValue=false makes the serializer leave the member out when the getter returns
		/// null.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EmergencyCalloutInstance_EmergencyCalloutAlert", Storage="_EmergencyCalloutAlerts", ThisKey="ID", OtherKey="EmergencyCalloutInstanceID")]
		[DataMember(Order=15, EmitDefaultValue=false)]
		public EntitySet<EmergencyCalloutAlert> EmergencyCalloutAlerts
		{
      get
      {
        // While serializing, a set that was never loaded or assigned is reported as null so it is
        // left out of the output, rather than being enumerated, which on an attached entity would
        // start a deferred load. Outside serialization the set itself is always returned.
        if (serializing && !_EmergencyCalloutAlerts.HasLoadedOrAssignedValues)
          return null;
        return this._EmergencyCalloutAlerts;
      }
			set
			{
				// The existing EntitySet is kept and only its contents are replaced, so the attach
				// and detach callbacks set up in Initialize stay in force.
				this._EmergencyCalloutAlerts.Assign(value);
			}
		}
		
		/// <summary>
		/// Many-to-one link from StartedBy to the profile's ID. DeleteRule SET NULL describes the
		/// database constraint and is not applied by this code.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_EmergencyCalloutInstance", Storage="_MMPROFILE_Min", ThisKey="StartedBy", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
		public MMPROFILE_Min MMPROFILE_Min
		{
			get
			{
				return this._MMPROFILE_Min.Entity;
			}
			set
			{
				MMPROFILE_Min previousValue = this._MMPROFILE_Min.Entity;
				// The body also runs when the reference was never loaded, even if the value
				// matches. For example, assigning null on a fresh instance still marks the
				// reference as assigned and writes the key.
				if (((previousValue != value) 
							|| (this._MMPROFILE_Min.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the old profile's collection is changed,
						// so any code run by that removal already sees this row unlinked.
						this._MMPROFILE_Min.Entity = null;
						previousValue.EmergencyCalloutInstances.Remove(this);
					}
					this._MMPROFILE_Min.Entity = value;
					if ((value != null))
					{
						value.EmergencyCalloutInstances.Add(this);
						// The key field is written directly, not through the StartedBy setter,
						// which would throw now that the reference is assigned. For example,
						// assigning a profile whose ID is 42 sets _StartedBy to 42.
						this._StartedBy = value.ID;
					}
					else
					{
						// Unlinking leaves the key null, which the nullable Int column allows.
						this._StartedBy = default(Nullable<int>);
					}
					this.SendPropertyChanged("MMPROFILE_Min");
				}
			}
		}
		
		/// <summary>
		/// Second association over the same StartedBy column. Assigning it does not change the
		/// MMPROFILE_Min reference, but both setters overwrite _StartedBy, so the last one assigned
		/// decides the stored key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_EmergencyCalloutInstance", Storage="_MMPROFILE", ThisKey="StartedBy", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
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
						previousValue.EmergencyCalloutInstances.Remove(this);
					}
					this._MMPROFILE.Entity = value;
					if ((value != null))
					{
						value.EmergencyCalloutInstances.Add(this);
						this._StartedBy = value.ID;
					}
					else
					{
						this._StartedBy = default(Nullable<int>);
					}
					this.SendPropertyChanged("MMPROFILE");
				}
			}
		}
		
		/// <summary>
		/// Many-to-one link from EmergencyCalloutID to the callout's ID, with the same remove, add
		/// and key-copy order as the profile associations.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EmergencyCallout_EmergencyCalloutInstance", Storage="_EmergencyCallout", ThisKey="EmergencyCalloutID", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
		public EmergencyCallout EmergencyCallout
		{
			get
			{
				return this._EmergencyCallout.Entity;
			}
			set
			{
				EmergencyCallout previousValue = this._EmergencyCallout.Entity;
				if (((previousValue != value) 
							|| (this._EmergencyCallout.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._EmergencyCallout.Entity = null;
						previousValue.EmergencyCalloutInstances.Remove(this);
					}
					this._EmergencyCallout.Entity = value;
					if ((value != null))
					{
						value.EmergencyCalloutInstances.Add(this);
						// Copied straight into the field for the same reason as _StartedBy: the
						// guarded EmergencyCalloutID setter would throw here.
						this._EmergencyCalloutID = value.ID;
					}
					else
					{
						this._EmergencyCalloutID = default(Nullable<int>);
					}
					// Only the association name is announced; listeners on EmergencyCalloutID get
					// no PropertyChanged when the key changes this way.
					this.SendPropertyChanged("EmergencyCallout");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Does nothing without subscribers. Listeners cannot tell which property is about to
		/// change, because the shared args carry an empty name.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Allocates new args each time, because, unlike the changing event, this one carries the
		/// property name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Run by the alerts EntitySet when an alert is added. It raises PropertyChanging on this
		/// instance, then points the alert back at this instance so both sides agree.
		/// </summary>
		private void attach_EmergencyCalloutAlerts(EmergencyCalloutAlert entity)
		{
			this.SendPropertyChanging();
			entity.EmergencyCalloutInstance = this;
		}
		
		/// <summary>
		/// Run by the alerts EntitySet when an alert is removed; it clears the alert's back
		/// reference after raising PropertyChanging here.
		/// </summary>
		private void detach_EmergencyCalloutAlerts(EmergencyCalloutAlert entity)
		{
			this.SendPropertyChanging();
			entity.EmergencyCalloutInstance = null;
		}

		/// <summary>
		/// Shared by the constructor and OnDeserializing. It builds the alert set with its
		/// callbacks and resets each EntityRef to its default, which has no loaded or assigned
		/// value, so the foreign-key setters accept changes until a reference is set.
		/// </summary>
		private void Initialize()
		{
			this._EmergencyCalloutAlerts = new EntitySet<EmergencyCalloutAlert>(new Action<EmergencyCalloutAlert>(this.attach_EmergencyCalloutAlerts), new Action<EmergencyCalloutAlert>(this.detach_EmergencyCalloutAlerts));
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
			this._EmergencyCallout = default(EntityRef<EmergencyCallout>);
		}
		
		/// <summary>
		/// Runs before any data member is filled during deserialization. Without it the EntitySet
		/// field would be unset, and the Assign call in the alerts setter would fail.
		/// </summary>
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
    
    [global::System.Runtime.Serialization.OnSerializing()]
    [global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    public void OnSerializing(StreamingContext context)
    {
      // Turns on the null-for-unloaded behaviour of the EmergencyCalloutAlerts getter for the
      // duration of serialization.
      serializing = true;
    }
    
    [global::System.Runtime.Serialization.OnSerialized()]
    [global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    public void OnSerialized(StreamingContext context)
    {
      // Resets the flag so normal access to EmergencyCalloutAlerts returns the set again, even
      // when it has not been loaded.
      serializing = false;
    }
	}

	/// <summary>
	/// Row of dbo.HPSMObjects. It is a flat record with no associations, so its setters never throw
	/// and its Initialize has nothing to set up.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.HPSMObjects")]
	[DataContract()]
	public class HPSMObject : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		/// <summary>
		/// Mapped to a TinyInt column, so the C# byte range 0 to 255 matches what the column
		/// stores.
		/// </summary>
		private byte _ObjectType;
		
		private string _ObjectID;
		
		private System.DateTime _NewEventTime;
		
		private System.Nullable<System.DateTime> _UpdateTime;
		
		private int _Options;
		
		/// <summary>
		/// Nullable integer with no association in this class, so its setter does no foreign-key
		/// check and only raises the change events.
		/// </summary>
		private System.Nullable<int> _ModuleServiceID;

		public HPSMObject()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectType", DbType="TinyInt NOT NULL")]
		[DataMember(Order=2)]
		public byte ObjectType
		{
			get
			{
				return this._ObjectType;
			}
			set
			{
				if ((this._ObjectType != value))
				{
					this.SendPropertyChanging();
					this._ObjectType = value;
					this.SendPropertyChanged("ObjectType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectID", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		[DataMember(Order=3)]
		public string ObjectID
		{
			get
			{
				return this._ObjectID;
			}
			set
			{
				if ((this._ObjectID != value))
				{
					this.SendPropertyChanging();
					this._ObjectID = value;
					this.SendPropertyChanged("ObjectID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NewEventTime", DbType="DateTime NOT NULL")]
		[DataMember(Order=4)]
		public System.DateTime NewEventTime
		{
			get
			{
				return this._NewEventTime;
			}
			set
			{
				if ((this._NewEventTime != value))
				{
					this.SendPropertyChanging();
					this._NewEventTime = value;
					this.SendPropertyChanged("NewEventTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UpdateTime", DbType="DateTime")]
		[DataMember(Order=5)]
		public System.Nullable<System.DateTime> UpdateTime
		{
			get
			{
				return this._UpdateTime;
			}
			set
			{
				if ((this._UpdateTime != value))
				{
					this.SendPropertyChanging();
					this._UpdateTime = value;
					this.SendPropertyChanged("UpdateTime");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleServiceID", DbType="Int NULL")]
		[DataMember(Order=7)]
		public System.Nullable<int> ModuleServiceID
		{
			get
			{
				return this._ModuleServiceID;
			}
			set
			{
				if ((this._ModuleServiceID != value))
				{
					this.SendPropertyChanging();
					this._ModuleServiceID = value;
					this.SendPropertyChanged("ModuleServiceID");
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
		/// Empty, but kept so the constructor and OnDeserializing follow the same pattern as the
		/// other entities.
		/// </summary>
		private void Initialize()
		{
		}
		
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
	}

	/// <summary>
	/// Row of dbo.OnCallPlanHolidays, each tied to exactly one OnCallPlan through a non-nullable
	/// key.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.OnCallPlanHolidays")]
	[DataContract()]
	public class OnCallPlanHoliday : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		/// <summary>
		/// Non-nullable key, so it cannot record "no plan"; unlinking sets it to 0.
		/// </summary>
		private int _OnCallPlanID;
		
		private System.DateTime _Holiday;
		
		private int _Options;
		
		private EntityRef<OnCallPlan> _OnCallPlan;

		public OnCallPlanHoliday()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OnCallPlanID", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
		public int OnCallPlanID
		{
			get
			{
				return this._OnCallPlanID;
			}
			set
			{
				if ((this._OnCallPlanID != value))
				{
					// As with the other keys, this throws once OnCallPlan has been loaded or
					// assigned; change the plan through the OnCallPlan property.
					if (this._OnCallPlan.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._OnCallPlanID = value;
					this.SendPropertyChanged("OnCallPlanID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Holiday", DbType="DateTime NOT NULL")]
		[DataMember(Order=3)]
		public System.DateTime Holiday
		{
			get
			{
				return this._Holiday;
			}
			set
			{
				if ((this._Holiday != value))
				{
					this.SendPropertyChanging();
					this._Holiday = value;
					this.SendPropertyChanged("Holiday");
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
		/// DeleteOnNull=true makes LINQ to SQL delete this holiday on SubmitChanges when its
		/// OnCallPlan is set to null, instead of saving a row without a plan. DeleteRule CASCADE
		/// describes the database constraint.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="OnCallPlan_OnCallPlanHoliday", Storage="_OnCallPlan", ThisKey="OnCallPlanID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public OnCallPlan OnCallPlan
		{
			get
			{
				return this._OnCallPlan.Entity;
			}
			set
			{
				OnCallPlan previousValue = this._OnCallPlan.Entity;
				if (((previousValue != value) 
							|| (this._OnCallPlan.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._OnCallPlan.Entity = null;
						// The reference is cleared first, then the holiday is taken out of the old
						// plan's OnCallPlanHolidays collection, in the same order as the other
						// association setters.
						previousValue.OnCallPlanHolidays.Remove(this);
					}
					this._OnCallPlan.Entity = value;
					if ((value != null))
					{
						value.OnCallPlanHolidays.Add(this);
						// Written directly to the field so the guarded OnCallPlanID setter does
						// not throw. For example, a plan with ID 7 gives _OnCallPlanID 7.
						this._OnCallPlanID = value.ID;
					}
					else
					{
						// default(int) is 0 because the key cannot be null. Together with
						// DeleteOnNull, the row is meant to be deleted rather than stored with
						// plan 0.
						this._OnCallPlanID = default(int);
					}
					this.SendPropertyChanged("OnCallPlan");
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

		private void Initialize()
		{
			// Resets the reference so it counts as neither loaded nor assigned, which lets
			// OnCallPlanID be set directly until a plan is linked.
			this._OnCallPlan = default(EntityRef<OnCallPlan>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			// Deserialization skips the constructor, so this restores the unset reference state
			// before data members are read.
			Initialize();
		}
	}
}
#pragma warning restore 1591
