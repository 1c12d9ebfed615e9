/*
 * Maps four database tables to LINQ to SQL entity classes that can also be serialized as data
 * contracts. Each class keeps one private field per column. Each property setter raises
 * PropertyChanging before it writes and PropertyChanged after, and does so only when the new value
 * differs, so a tracking DataContext can snapshot the entity before the edit. Relations are held
 * in EntitySet for the many side and EntityRef for the single side. Setting a reference also
 * updates the foreign-key field and the other side's collection or back-reference. Initialize
 * creates these holders and is run again from OnDeserializing, because data contract
 * deserialization does not call the constructor.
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
	/// Row of dbo.TimeZones and the parent side of three one-to-many relations, each joining this
	/// ID to a child's TimeZoneID. Its children are reached only through the EntitySet properties
	/// below.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TimeZones")]
	[DataContractAttribute()]
	public class TimeZone : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name, passed on every PropertyChanging event,
		/// so listeners learn that something is about to change but not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _TimeZoneID;
		
		private int _Options;
		
		private string _ShortName;
		
		private string _ShortNameDaylight;
		
		/// <summary>
		/// Built in Initialize with the attach/detach callbacks, so adding a profile to this set
		/// also points that profile back at this time zone.
		/// </summary>
		private EntitySet<MMPROFILE> _MMPROFILEs;
		
		private EntitySet<SubscriptionUser> _SubscriptionUsers;
		
		private EntitySet<MMESCGROUP> _MMESCGROUPs;
		
		/// <summary>
		/// True only between OnSerializing and OnSerialized; while it is set, the collection
		/// getters hide sets that were never loaded.
		/// </summary>
		private bool serializing;

		public TimeZone()
		{
			this.Initialize();
		}

		/// <summary>
		/// Identity column filled in by the database; AutoSync.OnInsert reads the generated value
		/// back into _ID after the row is inserted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMemberAttribute(Order=1)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// Assigning the value the property already holds raises no events and does not
				// mark the entity as changed.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeZoneID", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[DataMemberAttribute(Order=2)]
		public string TimeZoneID
		{
			get
			{
				return this._TimeZoneID;
			}
			set
			{
				// String inequality here is ordinal and case-sensitive, so changing only the
				// letter case still counts as a change and raises both events.
				if ((this._TimeZoneID != value))
				{
					this.SendPropertyChanging();
					this._TimeZoneID = value;
					this.SendPropertyChanged("TimeZoneID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[DataMemberAttribute(Order=3)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShortName", DbType="NVarChar(50)")]
		[DataMemberAttribute(Order=4)]
		public string ShortName
		{
			get
			{
				return this._ShortName;
			}
			set
			{
				if ((this._ShortName != value))
				{
					this.SendPropertyChanging();
					this._ShortName = value;
					this.SendPropertyChanged("ShortName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShortNameDaylight", DbType="NVarChar(50)")]
		[DataMemberAttribute(Order=5)]
		public string ShortNameDaylight
		{
			get
			{
				return this._ShortNameDaylight;
			}
			set
			{
				if ((this._ShortNameDaylight != value))
				{
					this.SendPropertyChanging();
					this._ShortNameDaylight = value;
					this.SendPropertyChanged("ShortNameDaylight");
				}
			}
		}
		
		/// <summary>
		/// The join uses this ID against the child's TimeZoneID. EmitDefaultValue=false drops the
		/// member from serialized output whenever the getter returns null.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TimeZone_MMPROFILE", Storage="_MMPROFILEs", ThisKey="ID", OtherKey="TimeZoneID")]
		[DataMemberAttribute(Order=6, EmitDefaultValue=false)]
		public EntitySet<MMPROFILE> MMPROFILEs
		{
			get
			{
				// During serialization a set that was neither loaded nor assigned is reported as
				// null, so writing the object does not pull every child row from the database.
				// With EmitDefaultValue=false the member is then omitted. Outside serialization
				// the set itself is returned and may load lazily when enumerated.
				if ((serializing && !this._MMPROFILEs.HasLoadedOrAssignedValues))
				{
					return null;
				}
				return this._MMPROFILEs;
			}
			set
			{
				// Assign replaces the contents of the existing set rather than the field, so the
				// attach/detach callbacks wired in Initialize stay in place for the new items.
				this._MMPROFILEs.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TimeZone_SubscriptionUser", Storage="_SubscriptionUsers", ThisKey="ID", OtherKey="TimeZoneID")]
		[DataMemberAttribute(Order=7, EmitDefaultValue=false)]
		public EntitySet<SubscriptionUser> SubscriptionUsers
		{
			get
			{
				if ((serializing && !this._SubscriptionUsers.HasLoadedOrAssignedValues))
				{
					return null;
				}
				return this._SubscriptionUsers;
			}
			set
			{
				this._SubscriptionUsers.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TimeZone_MMESCGROUP", Storage="_MMESCGROUPs", ThisKey="ID", OtherKey="TimeZoneID")]
		[DataMemberAttribute(Order=8, EmitDefaultValue=false)]
		public EntitySet<MMESCGROUP> MMESCGROUPs
		{
			get
			{
				if ((serializing && !this._MMESCGROUPs.HasLoadedOrAssignedValues))
				{
					return null;
				}
				return this._MMESCGROUPs;
			}
			set
			{
				this._MMESCGROUPs.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before a field is overwritten and before a relation is attached or detached, so a
		/// change tracker can record the original values first.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A new args object per call carries the name of the property that just changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Called by _MMPROFILEs when an entity is added; the changing event comes first, then the
		/// child's TimeZone reference is pointed at this object so both sides agree.
		/// </summary>
		private void attach_MMPROFILEs(MMPROFILE entity)
		{
			this.SendPropertyChanging();
			entity.TimeZone = this;
		}
		
		/// <summary>
		/// Called when a profile leaves the set; clearing the child's TimeZone keeps it from still
		/// naming this time zone.
		/// </summary>
		private void detach_MMPROFILEs(MMPROFILE entity)
		{
			this.SendPropertyChanging();
			entity.TimeZone = null;
		}
		private void attach_SubscriptionUsers(SubscriptionUser entity)
		{
			this.SendPropertyChanging();
			entity.TimeZone = this;
		}
		
		private void detach_SubscriptionUsers(SubscriptionUser entity)
		{
			this.SendPropertyChanging();
			entity.TimeZone = null;
		}
		private void attach_MMESCGROUPs(MMESCGROUP entity)
		{
			this.SendPropertyChanging();
			entity.TimeZone = this;
		}
		
		private void detach_MMESCGROUPs(MMESCGROUP entity)
		{
			this.SendPropertyChanging();
			entity.TimeZone = null;
		}

		/// <summary>
		/// Creates the three sets with their callbacks. The constructor calls it and so does
		/// OnDeserializing; without it the collection setters would hit a null set.
		/// </summary>
		private void Initialize()
		{
			this._MMPROFILEs = new EntitySet<MMPROFILE>(new Action<MMPROFILE>(this.attach_MMPROFILEs), new Action<MMPROFILE>(this.detach_MMPROFILEs));
			this._SubscriptionUsers = new EntitySet<SubscriptionUser>(new Action<SubscriptionUser>(this.attach_SubscriptionUsers), new Action<SubscriptionUser>(this.detach_SubscriptionUsers));
			this._MMESCGROUPs = new EntitySet<MMESCGROUP>(new Action<MMESCGROUP>(this.attach_MMESCGROUPs), new Action<MMESCGROUP>(this.detach_MMESCGROUPs));
		}
		/// <summary>
		/// The data contract serializer builds the object without running the constructor, so the
		/// sets are created here before any member is filled in.
		/// </summary>
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
		
		[global::System.Runtime.Serialization.OnSerializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnSerializing(StreamingContext context)
		{
			// Switches the collection getters into the mode that returns null for unloaded sets.
			this.serializing = true;
		}
		
		[global::System.Runtime.Serialization.OnSerializedAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnSerialized(StreamingContext context)
		{
			// Clears the flag once writing ends, so ordinary reads get the live sets again.
			this.serializing = false;
		}
	}

	/// <summary>
	/// Row of dbo.EventParametersDisplayed linking one Policy to one EventParameter. It adds
	/// display options and an order index, and both references use cascade delete.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.EventParametersDisplayed")]
	[DataContractAttribute()]
	public class EventParametersDisplayed : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _PolicyID;

		private int _ParameterID;

		private byte _DisplayOptions;
		
		private int _OrderIndex;
		
		private int _Options;

		/// <summary>
		/// Each EntityRef starts as its default, with nothing loaded or assigned, until a query
		/// fills it or the reference property is set.
		/// </summary>
		private EntityRef<EventParameter> _EventParameter;

		private EntityRef<Policy> _Policy;

		public EventParametersDisplayed()
		{
			this.Initialize();
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMemberAttribute(Order=1)]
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
		
		/// <summary>
		/// Foreign key to the Policy row's ID. It can be set directly only while the Policy
		/// reference has not been loaded or assigned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PolicyID", DbType="Int NOT NULL")]
		[DataMemberAttribute(Order=2)]
		public int PolicyID
		{
			get
			{
				return this._PolicyID;
			}
			set
			{
				if ((this._PolicyID != value))
				{
					// Once the reference is known, changing only the key would leave the two out
					// of step, so the setter throws and the Policy property must be used instead.
					if (this._Policy.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._PolicyID = value;
					this.SendPropertyChanged("PolicyID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParameterID", DbType="Int NOT NULL")]
		[DataMemberAttribute(Order=3)]
		public int ParameterID
		{
			get
			{
				return this._ParameterID;
			}
			set
			{
				if ((this._ParameterID != value))
				{
					// Same rule as PolicyID: after EventParameter is loaded or assigned,
					// ParameterID can be changed only through that reference.
					if (this._EventParameter.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ParameterID = value;
					this.SendPropertyChanged("ParameterID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayOptions", DbType="TinyInt NOT NULL")]
		[DataMemberAttribute(Order=4)]
		public byte DisplayOptions
		{
			get
			{
				return this._DisplayOptions;
			}
			set
			{
				if ((this._DisplayOptions != value))
				{
					this.SendPropertyChanging();
					this._DisplayOptions = value;
					this.SendPropertyChanged("DisplayOptions");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderIndex", DbType="Int NOT NULL")]
		[DataMemberAttribute(Order=5)]
		public int OrderIndex
		{
			get
			{
				return this._OrderIndex;
			}
			set
			{
				if ((this._OrderIndex != value))
				{
					this.SendPropertyChanging();
					this._OrderIndex = value;
					this.SendPropertyChanged("OrderIndex");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[DataMemberAttribute(Order=6)]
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
		/// DeleteOnNull means that setting this reference to null marks this row for deletion on
		/// the next submit instead of leaving an orphan. DeleteRule records the cascade in the
		/// mapping.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventParameter_EventParametersDisplayed", Storage="_EventParameter", ThisKey="ParameterID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public EventParameter EventParameter
		{
			get
			{
				return this._EventParameter.Entity;
			}
			set
			{
				EventParameter previousValue = this._EventParameter.Entity;
				// Runs when the target really changes, or when the reference was never loaded or
				// assigned. That lets a first assignment, even of null, go through and mark the
				// reference as assigned.
				if (((previousValue != value) 
							|| (this._EventParameter.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// The old parent is unlinked by clearing this side first, then removing this
					// row from the parent's collection. If that removal calls back into this
					// setter with null, it finds the state already matching and does nothing.
					if ((previousValue != null))
					{
						this._EventParameter.Entity = null;
						previousValue.EventParametersDisplayeds.Remove(this);
					}
					this._EventParameter.Entity = value;
					if ((value != null))
					{
						value.EventParametersDisplayeds.Add(this);
						// The key is written to the field directly; going through ParameterID
						// would throw now that the reference is assigned. For example, a parameter
						// with ID 7 sets _ParameterID to 7.
						this._ParameterID = value.ID;
					}
					else
					{
						// With no parameter the key falls back to 0, which no identity row
						// normally holds; with DeleteOnNull the row is then due for deletion.
						this._ParameterID = default(int);
					}
					this.SendPropertyChanged("EventParameter");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Policy_EventParametersDisplayed", Storage="_Policy", ThisKey="PolicyID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Policy Policy
		{
			get
			{
				return this._Policy.Entity;
			}
			set
			{
				// Same pattern as EventParameter: unlink from the old policy's collection, link
				// into the new one, then copy its ID into _PolicyID, or 0 when cleared.
				Policy previousValue = this._Policy.Entity;
				if (((previousValue != value) 
							|| (this._Policy.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Policy.Entity = null;
						previousValue.EventParametersDisplayeds.Remove(this);
					}
					this._Policy.Entity = value;
					if ((value != null))
					{
						value.EventParametersDisplayeds.Add(this);
						this._PolicyID = value.ID;
					}
					else
					{
						this._PolicyID = default(int);
					}
					this.SendPropertyChanged("Policy");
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
		/// Resets both references to unloaded. This matters on deserialization, where no
		/// constructor has run.
		/// </summary>
		private void Initialize()
		{
			this._EventParameter = default(EntityRef<EventParameter>);
			this._Policy = default(EntityRef<Policy>);
		}
		/// <summary>
		/// Runs before members are read back, so the EntityRef fields start unloaded.
		/// </summary>
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}

	/// <summary>
	/// Row of dbo.AlertRuntimeDetails in a one-to-one relation with MMTICKET. Its primary key is
	/// not generated; it is the ticket's ID.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.AlertRuntimeDetails")]
	[DataContractAttribute()]
	public class AlertRuntimeDetail : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _ShortID;
		
		private string _ExternalID;
		
		private string _SourceService;
		
		private byte _Status;
		
		private System.DateTime _CreationTime;
		
		/// <summary>
		/// Nullable fields map to columns that allow NULL; CreationTime above is the only date that
		/// must always have a value.
		/// </summary>
		private System.Nullable<System.DateTime> _ClosingTime;
		
		private System.Nullable<System.DateTime> _AlertTimeout;
		
		private byte _Type;

		private System.Nullable<int> _WorkflowType;
		
		private System.Nullable<byte> _EventType;
		
		private System.Nullable<int> _EventID;
		
		private System.Nullable<int> _Options;
		
		private EntityRef<MMTICKET> _MMTICKET;
		
		public AlertRuntimeDetail()
		{
			this.Initialize();
		}
		
		/// <summary>
		/// Primary key that doubles as the foreign key to MMTICKET.ID, so it cannot be changed
		/// directly once the ticket reference is loaded or assigned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		[DataMemberAttribute(Order=1)]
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
					if (this._MMTICKET.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShortID", DbType="Int NOT NULL")]
		[DataMemberAttribute(Order=2)]
		public int ShortID
		{
			get
			{
				return this._ShortID;
			}
			set
			{
				if ((this._ShortID != value))
				{
					this.SendPropertyChanging();
					this._ShortID = value;
					this.SendPropertyChanged("ShortID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExternalID", DbType="NVarChar(50)")]
		[DataMemberAttribute(Order=3)]
		public string ExternalID
		{
			get
			{
				return this._ExternalID;
			}
			set
			{
				if ((this._ExternalID != value))
				{
					this.SendPropertyChanging();
					this._ExternalID = value;
					this.SendPropertyChanged("ExternalID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SourceService", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		[DataMemberAttribute(Order=4)]
		public string SourceService
		{
			get
			{
				return this._SourceService;
			}
			set
			{
				if ((this._SourceService != value))
				{
					this.SendPropertyChanging();
					this._SourceService = value;
					this.SendPropertyChanged("SourceService");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="TinyInt NOT NULL")]
		[DataMemberAttribute(Order=5)]
		public byte Status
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreationTime", DbType="DateTime NOT NULL")]
		[DataMemberAttribute(Order=6)]
		public System.DateTime CreationTime
		{
			get
			{
				return this._CreationTime;
			}
			set
			{
				if ((this._CreationTime != value))
				{
					this.SendPropertyChanging();
					this._CreationTime = value;
					this.SendPropertyChanged("CreationTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ClosingTime", DbType="DateTime")]
		[DataMemberAttribute(Order=7)]
		public System.Nullable<System.DateTime> ClosingTime
		{
			get
			{
				return this._ClosingTime;
			}
			set
			{
				// Lifted comparison on nullable values: null to null counts as equal and raises
				// nothing, while null to a date, or a date to null, counts as a change.
				if ((this._ClosingTime != value))
				{
					this.SendPropertyChanging();
					this._ClosingTime = value;
					this.SendPropertyChanged("ClosingTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlertTimeout", DbType="DateTime")]
		[DataMemberAttribute(Order=8)]
		public System.Nullable<System.DateTime> AlertTimeout
		{
			get
			{
				return this._AlertTimeout;
			}
			set
			{
				if ((this._AlertTimeout != value))
				{
					this.SendPropertyChanging();
					this._AlertTimeout = value;
					this.SendPropertyChanged("AlertTimeout");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="TinyInt NOT NULL")]
		[DataMemberAttribute(Order=9)]
		public byte Type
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_WorkflowType", DbType="Int")]
		[DataMemberAttribute(Order=10)]
		public System.Nullable<int> WorkflowType
		{
			get
			{
				return this._WorkflowType;
			}
			set
			{
				if ((this._WorkflowType != value))
				{
					this.SendPropertyChanging();
					this._WorkflowType = value;
					this.SendPropertyChanged("WorkflowType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventType", DbType="TinyInt")]
		[DataMemberAttribute(Order=11)]
		public System.Nullable<byte> EventType
		{
			get
			{
				return this._EventType;
			}
			set
			{
				if ((this._EventType != value))
				{
					this.SendPropertyChanging();
					this._EventType = value;
					this.SendPropertyChanged("EventType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventID", DbType="Int")]
		[DataMemberAttribute(Order=12)]
		public System.Nullable<int> EventID
		{
			get
			{
				return this._EventID;
			}
			set
			{
				if ((this._EventID != value))
				{
					this.SendPropertyChanging();
					this._EventID = value;
					this.SendPropertyChanged("EventID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[DataMemberAttribute(Order=13)]
		public System.Nullable<int> Options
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
		/// One-to-one link: the join uses this ID against the ticket's ID. The other side is a
		/// single AlertRuntimeDetail reference rather than a collection, so the setter updates that
		/// reference instead of adding to or removing from a set.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMTICKET_AlertRuntimeDetail", Storage="_MMTICKET", ThisKey="ID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MMTICKET MMTICKET
		{
			get
			{
				return this._MMTICKET.Entity;
			}
			set
			{
				MMTICKET previousValue = this._MMTICKET.Entity;
				if (((previousValue != value) 
							|| (this._MMTICKET.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// The old ticket's back-reference is cleared only after this side is emptied,
					// so a call back from that ticket finds no change left to make.
					if ((previousValue != null))
					{
						this._MMTICKET.Entity = null;
						previousValue.AlertRuntimeDetail = null;
					}
					this._MMTICKET.Entity = value;
					if ((value != null))
					{
						// Pointing the new ticket back here, then copying its ID, keeps the shared
						// key equal on both rows. A ticket with ID 42 gives this row ID 42, and
						// clearing the ticket resets the ID to 0.
						value.AlertRuntimeDetail = this;
						this._ID = value.ID;
					}
					else
					{
						this._ID = default(int);
					}
					this.SendPropertyChanged("MMTICKET");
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
		/// Only the ticket reference needs resetting; the column fields need no setup.
		/// </summary>
		private void Initialize()
		{
			this._MMTICKET = default(EntityRef<MMTICKET>);
		}
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}

	/// <summary>
	/// Row of dbo.OMSQueries with no associations, so every property is a plain column with change
	/// notification.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.OMSQueries")]
	[DataContractAttribute()]
	public class OMSQuery : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _ServiceId;
		
		private string _QueryId;
		
		private System.Nullable<System.DateTime> _LastTimestamp;
		
		private int _Options;

		public OMSQuery()
		{
			this.Initialize();
		}
		
		/// <summary>
		/// Identity key generated by the database and read back into _ID after insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMemberAttribute(Order=1)]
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
		
		/// <summary>
		/// Required column of up to 255 characters. The mapping marks it as not nullable, so
		/// inserting with null is expected to fail at the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceId", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[DataMemberAttribute(Order=2)]
		public string ServiceId
		{
			get
			{
				return this._ServiceId;
			}
			set
			{
				if ((this._ServiceId != value))
				{
					this.SendPropertyChanging();
					this._ServiceId = value;
					this.SendPropertyChanged("ServiceId");
				}
			}
		}
		
		/// <summary>
		/// NVarChar(MAX) holds text of any length. Equality is still a full ordinal string
		/// comparison, so a long query text costs a full compare on every assignment.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_QueryId", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		[DataMemberAttribute(Order=3)]
		public string QueryId
		{
			get
			{
				return this._QueryId;
			}
			set
			{
				if ((this._QueryId != value))
				{
					this.SendPropertyChanging();
					this._QueryId = value;
					this.SendPropertyChanged("QueryId");
				}
			}
		}
		
		/// <summary>
		/// Nullable, so it can be left unset until a value is stored; assigning null over null
		/// raises no events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastTimestamp", DbType="DateTime")]
		[DataMemberAttribute(Order=4)]
		public System.Nullable<System.DateTime> LastTimestamp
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
		[DataMemberAttribute(Order=5)]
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
		/// No relation holders exist here, so OnDeserializing has nothing to rebuild and the call
		/// does nothing.
		/// </summary>
		private void Initialize()
		{
		}
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
#pragma warning restore 1591
