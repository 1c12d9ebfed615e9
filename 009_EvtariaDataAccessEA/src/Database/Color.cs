/*
 * Maps rows of the Colors, OnCallPlanTimes, OnCallPlaner and OnCallPlanShifts tables to LINQ to
 * SQL entity classes that can also be serialized with DataContractSerializer. Each scalar property
 * setter raises PropertyChanging before it writes a field and PropertyChanged after it, so LINQ to
 * SQL can track changes. Foreign-key references (EntityRef) and child collections (EntitySet) keep
 * both ends of a relation in step: assigning a reference also adds or removes this entity in the
 * other side's collection and copies the key. Serialization callbacks rebuild the relation holders
 * after deserialization, and for Color they leave unloaded collections out of the output.
 */
namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Represents a color that can be used for coloring on-call plan users and schedule teams. These colors are used to visualize who is responsible for a shift.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Colors")]
	[DataContractAttribute]
	public class Color : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name is passed on every changing
		/// notification, whichever property is about to change, so no event-args object is
		/// allocated per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _Name;
		
		private string _ColorCode;
		
		private int _Options;
		
		/// <summary>
		/// Two sets of the same child type are told apart only by the key column each one joins on
		/// (UserColorID for this one, UserPlanColorID for the next).
		/// </summary>
		private EntitySet<OnCallPlanUser> _OnCallPlanUsers;
		
		private EntitySet<OnCallPlanUser> _OnCallPlanUsers1;
		
		private EntitySet<ScheduleTeam> _ScheduleTeams;

		/// <summary>
		/// Set only between OnSerializing and OnSerialized; while it is true, the collection
		/// getters hide sets that were never loaded or assigned.
		/// </summary>
		private bool serializing;

		public Color()
		{
			// The EntitySets must exist before any collection property is used, because those
			// getters and setters dereference them without a null check.
			this.Initialize();
		}
		
		/// <summary>
		/// An identity column: the database generates the value, and AutoSync.OnInsert reads it
		/// back into _ID after insert, so it stays 0 on a new, unsaved entity.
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
				// Events fire only on a real change; assigning the same value again raises neither
				// notification.
				if ((this._ID != value))
				{
					// The changing notification has to come before the field is written, while the
					// old value is still in place for change tracking.
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		/// <summary>
		/// The column is NOT NULL with CanBeNull=false, so Name must hold a value before the row is
		/// submitted; string != compares contents, so an equal string causes no event.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		[DataMember(Order=2)]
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
		
		/// <summary>
		/// Unlike Name, this column allows NULL, so a null ColorCode is stored as NULL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ColorCode", DbType="NVarChar(30)")]
		[DataMember(Order=3)]
		public string ColorCode
		{
			get
			{
				return this._ColorCode;
			}
			set
			{
				if ((this._ColorCode != value))
				{
					this.SendPropertyChanging();
					this._ColorCode = value;
					this.SendPropertyChanged("ColorCode");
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
		/// Joins this Color's ID to the children's UserColorID; on the child side the attach and
		/// detach callbacks use the Color property.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Color_OnCallPlanUser", Storage="_OnCallPlanUsers", ThisKey="ID", OtherKey="UserColorID")]
		[DataMember(Order=5, EmitDefaultValue=false)]
		public EntitySet<OnCallPlanUser> OnCallPlanUsers
		{
			get
			{
				// When serialization is running and the set was never loaded or assigned, null is
				// returned; together with EmitDefaultValue=false the member is then left out of
				// the output, rather than the set being enumerated.
				if ((this.serializing && (this._OnCallPlanUsers.HasLoadedOrAssignedValues == false)))
					return null;
				return this._OnCallPlanUsers;
			}
			set
			{
				// Assign replaces the set's contents with the given entities; each entity added or
				// removed passes through the attach or detach callback given in Initialize.
				this._OnCallPlanUsers.Assign(value);
			}
		}
		
		/// <summary>
		/// A second relation from Color to OnCallPlanUser, joined on UserPlanColorID; its callbacks
		/// set Color1 instead of Color on the child.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Color_OnCallPlanUser1", Storage="_OnCallPlanUsers1", ThisKey="ID", OtherKey="UserPlanColorID")]
		[DataMember(Order=6, EmitDefaultValue=false)]
		public EntitySet<OnCallPlanUser> OnCallPlanUsers1
		{
			get
			{
				if ((this.serializing && (this._OnCallPlanUsers1.HasLoadedOrAssignedValues == false)))
					return null;
				return this._OnCallPlanUsers1;
			}
			set
			{
				this._OnCallPlanUsers1.Assign(value);
			}
		}
		
		/// <summary>
		/// Joins this Color's ID to ScheduleTeam.ColorId.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Color_ScheduleTeam", Storage="_ScheduleTeams", ThisKey="ID", OtherKey="ColorId")]
		[DataMember(Order=7, EmitDefaultValue=false)]
		public EntitySet<ScheduleTeam> ScheduleTeams
		{
			get
			{
				if ((this.serializing && (this._ScheduleTeams.HasLoadedOrAssignedValues == false)))
					return null;
				return this._ScheduleTeams;
			}
			set
			{
				this._ScheduleTeams.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raised by every scalar setter, and by the attach and detach callbacks before they change
		/// a child, always with the shared empty-name args.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, this one carries the name of the changed property in a new
		/// args object on each call.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Called by the EntitySet when a user is added to OnCallPlanUsers; this Color first
		/// reports a change, then the child's Color reference is pointed back at this instance so
		/// both sides agree.
		/// </summary>
		private void attach_OnCallPlanUsers(OnCallPlanUser entity)
		{
			this.SendPropertyChanging();
			entity.Color = this;
		}
		
		/// <summary>
		/// Called when a user is removed from OnCallPlanUsers; clearing the child's Color ends the
		/// link from the child's side as well.
		/// </summary>
		private void detach_OnCallPlanUsers(OnCallPlanUser entity)
		{
			this.SendPropertyChanging();
			entity.Color = null;
		}
		
		/// <summary>
		/// Same as the first attach, but for the UserPlanColorID relation, so the child's Color1 is
		/// set, not Color.
		/// </summary>
		private void attach_OnCallPlanUsers1(OnCallPlanUser entity)
		{
			this.SendPropertyChanging();
			entity.Color1 = this;
		}
		
		private void detach_OnCallPlanUsers1(OnCallPlanUser entity)
		{
			this.SendPropertyChanging();
			entity.Color1 = null;
		}
		
		/// <summary>
		/// Same pattern for teams: adding to ScheduleTeams sets the team's Color to this instance.
		/// </summary>
		private void attach_ScheduleTeams(ScheduleTeam entity)
		{
			this.SendPropertyChanging();
			entity.Color = this;
		}
		
		private void detach_ScheduleTeams(ScheduleTeam entity)
		{
			this.SendPropertyChanging();
			entity.Color = null;
		}

        /// <summary>
        /// Each set is bound to its own attach and detach pair, so a change to any collection also
        /// updates the matching reference on the child.
        /// </summary>
        private void Initialize()
        {
            _OnCallPlanUsers = new EntitySet<OnCallPlanUser>(attach_OnCallPlanUsers, detach_OnCallPlanUsers);
            _OnCallPlanUsers1 = new EntitySet<OnCallPlanUser>(attach_OnCallPlanUsers1, detach_OnCallPlanUsers1);
            _ScheduleTeams = new EntitySet<ScheduleTeam>(attach_ScheduleTeams, detach_ScheduleTeams);
        }

        /// <summary>
        /// DataContractSerializer does not run the constructor, so without this call the EntitySet
        /// fields would be null when the collection members are read back.
        /// </summary>
        [OnDeserializing]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context) {
			this.Initialize();
		}

        /// <summary>
        /// Turns on the hiding of unloaded collections for the rest of this serialization pass.
        /// </summary>
        [OnSerializing]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnSerializing(StreamingContext context) { 
			serializing = true;
		}

        /// <summary>
        /// Turns the flag off again after the pass, so later reads of the collections return the
        /// sets as usual.
        /// </summary>
        [OnSerialized]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnSerialized(StreamingContext context) { 
			serializing = false;
		}
	}

	/// <summary>
	/// Represents a On-Call time plan that is supposed to be visualized in a table. 
	/// A timeplan with start- and endtimes for each day of the week. 
	/// E.g. from friday 1pm to monday 7am. 
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.OnCallPlanTimes")]
	[DataContractAttribute]
	public class OnCallPlanTime : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _OnCallPlanID;
		
		private int _DayStart;
		
		private int _TimeStart;
		
		private int _DayEnd;
		
		private int _TimeEnd;
		
		private int _Options;
		
		/// <summary>
		/// Holds the parent plan; its association has no DataMember, so only OnCallPlanID is
		/// serialized, not the plan object.
		/// </summary>
		private EntityRef<OnCallPlan> _OnCallPlan;

		public OnCallPlanTime()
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
		
		/// <summary>
		/// Both the key and the OnCallPlan reference describe the same parent, so the key can be
		/// changed directly only while that reference has never been loaded or assigned.
		/// </summary>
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
					// Once the reference is set, a changed key would no longer match the
					// reference; the exception blocks that, and the parent must be changed through
					// OnCallPlan instead.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DayStart", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int DayStart
		{
			get
			{
				return this._DayStart;
			}
			set
			{
				if ((this._DayStart != value))
				{
					this.SendPropertyChanging();
					this._DayStart = value;
					this.SendPropertyChanged("DayStart");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeStart", DbType="Int NOT NULL")]
		[DataMember(Order=4)]
		public int TimeStart
		{
			get
			{
				return this._TimeStart;
			}
			set
			{
				if ((this._TimeStart != value))
				{
					this.SendPropertyChanging();
					this._TimeStart = value;
					this.SendPropertyChanged("TimeStart");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DayEnd", DbType="Int NOT NULL")]
		[DataMember(Order=5)]
		public int DayEnd
		{
			get
			{
				return this._DayEnd;
			}
			set
			{
				if ((this._DayEnd != value))
				{
					this.SendPropertyChanging();
					this._DayEnd = value;
					this.SendPropertyChanged("DayEnd");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeEnd", DbType="Int NOT NULL")]
		[DataMember(Order=6)]
		public int TimeEnd
		{
			get
			{
				return this._TimeEnd;
			}
			set
			{
				if ((this._TimeEnd != value))
				{
					this.SendPropertyChanging();
					this._TimeEnd = value;
					this.SendPropertyChanged("TimeEnd");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=7)]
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
		/// DeleteOnNull=true means that setting OnCallPlan to null marks this time row for deletion
		/// at submit, since a row cannot stay without its plan.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="OnCallPlan_OnCallPlanTime", Storage="_OnCallPlan", ThisKey="OnCallPlanID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE", DeleteOnNull=true)]
		public OnCallPlan OnCallPlan
		{
			get
			{
				return this._OnCallPlan.Entity;
			}
			set
			{
				// The previous parent is kept so this row can be removed from that parent's
				// OnCallPlanTimes.
				OnCallPlan previousValue = this._OnCallPlan.Entity;
				// The second condition lets a first assignment run even when it equals the current
				// value, for example null on a new entity, so the reference is recorded as
				// assigned.
				if (((previousValue != value) 
							|| (this._OnCallPlan.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing the reference before Remove means that if the parent's
						// collection sets this property back to null, the setter finds no change
						// and stops instead of looping.
						this._OnCallPlan.Entity = null;
						previousValue.OnCallPlanTimes.Remove(this);
					}
					this._OnCallPlan.Entity = value;
					if ((value != null))
					{
						value.OnCallPlanTimes.Add(this);
						// Writes the field, not the OnCallPlanID property, because the property
						// would throw now that the reference is assigned; for example a plan with
						// ID 7 makes OnCallPlanID 7.
						this._OnCallPlanID = value.ID;
					}
					else
					{
						// With no parent the key becomes 0.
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
            // Resets the reference to an empty holder, so after deserialization the parent counts
            // as neither loaded nor assigned and OnCallPlanID can be set.
            _OnCallPlan = default(EntityRef<OnCallPlan>);
        }

        [OnDeserializing]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context) {
			this.Initialize();
		}
	}

	/// <summary>
	/// Holds references that link to both a MMProfile (on-call user) and an OnCallPlan. 
	/// This table is used to store information about how to handle gaps in the timeplan, 
	/// e.g. the NotifyGapTimeframe and when a gap notification was last sent.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.OnCallPlaner")]
	[DataContractAttribute]
	public class OnCallPlaner : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		/// <summary>
		/// This single key is shared by two associations, MMPROFILE_Min and MMPROFILE, and both
		/// setters write it.
		/// </summary>
		private int _ProfileID;
		
		private int _PlanID;
		
		private System.Nullable<int> _NotifyGapTimeframe;
		
		private System.Nullable<System.DateTime> _NotifyGapLastSent;
		
		private int _Options;
		
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
		
		private EntityRef<OnCallPlan> _OnCallPlan;
		
		private EntityRef<MMPROFILE> _MMPROFILE;

		public OnCallPlaner()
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileID", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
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
					// The key is locked as soon as either of the two profile references has been
					// loaded or assigned.
					if (this._MMPROFILE_Min.HasLoadedOrAssignedValue || this._MMPROFILE.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ProfileID = value;
					this.SendPropertyChanged("ProfileID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PlanID", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int PlanID
		{
			get
			{
				return this._PlanID;
			}
			set
			{
				if ((this._PlanID != value))
				{
					if (this._OnCallPlan.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._PlanID = value;
					this.SendPropertyChanged("PlanID");
				}
			}
		}
		
		/// <summary>
		/// Nullable column: a null value is stored as NULL; comparing two nulls with != gives
		/// false, so assigning null again raises no event.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NotifyGapTimeframe", DbType="Int")]
		[DataMember(Order=4)]
		public System.Nullable<int> NotifyGapTimeframe
		{
			get
			{
				return this._NotifyGapTimeframe;
			}
			set
			{
				if ((this._NotifyGapTimeframe != value))
				{
					this.SendPropertyChanging();
					this._NotifyGapTimeframe = value;
					this.SendPropertyChanged("NotifyGapTimeframe");
				}
			}
		}
		
		/// <summary>
		/// Also nullable; null means no value is stored for the last sent time.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NotifyGapLastSent", DbType="DateTime")]
		[DataMember(Order=5)]
		public System.Nullable<System.DateTime> NotifyGapLastSent
		{
			get
			{
				return this._NotifyGapLastSent;
			}
			set
			{
				if ((this._NotifyGapLastSent != value))
				{
					this.SendPropertyChanging();
					this._NotifyGapLastSent = value;
					this.SendPropertyChanged("NotifyGapLastSent");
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
		
		/// <summary>
		/// Joins ProfileID to MMPROFILE_Min.ID; setting it to null sets ProfileID to 0 and, through
		/// DeleteOnNull, marks this row for deletion.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_OnCallPlaner", Storage="_MMPROFILE_Min", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE", DeleteOnNull=true)]
		public MMPROFILE_Min MMPROFILE_Min
		{
			get
			{
				return this._MMPROFILE_Min.Entity;
			}
			set
			{
				MMPROFILE_Min previousValue = this._MMPROFILE_Min.Entity;
				if (((previousValue != value) 
							|| (this._MMPROFILE_Min.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MMPROFILE_Min.Entity = null;
						previousValue.OnCallPlaners.Remove(this);
					}
					this._MMPROFILE_Min.Entity = value;
					if ((value != null))
					{
						value.OnCallPlaners.Add(this);
						// Copying the profile's ID here also changes the key used by the MMPROFILE
						// association, which reads the same column.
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
		
		/// <summary>
		/// Assigning a plan adds this row to the plan's OnCallPlaners and copies the plan's ID into
		/// PlanID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="OnCallPlan_OnCallPlaner", Storage="_OnCallPlan", ThisKey="PlanID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE", DeleteOnNull=true)]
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
						previousValue.OnCallPlaners.Remove(this);
					}
					this._OnCallPlan.Entity = value;
					if ((value != null))
					{
						value.OnCallPlaners.Add(this);
						this._PlanID = value.ID;
					}
					else
					{
						this._PlanID = default(int);
					}
					this.SendPropertyChanged("OnCallPlan");
				}
			}
		}
		
		/// <summary>
		/// A second reference on the same ProfileID key, kept in step with MMPROFILE.OnCallPlaners
		/// in the same way as MMPROFILE_Min.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_OnCallPlaner", Storage="_MMPROFILE", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE", DeleteOnNull=true)]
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
						previousValue.OnCallPlaners.Remove(this);
					}
					this._MMPROFILE.Entity = value;
					if ((value != null))
					{
						value.OnCallPlaners.Add(this);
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
        /// All three references start empty, so after deserialization both ProfileID and PlanID can
        /// be set directly until a reference is assigned.
        /// </summary>
        private void Initialize()
        {
            _MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
            _OnCallPlan = default(EntityRef<OnCallPlan>);
            _MMPROFILE = default(EntityRef<MMPROFILE>);
        }

        [OnDeserializing]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context) {
			this.Initialize();
		}
	}

	/// <summary>
	/// Represents shifts for on-call plans
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.OnCallPlanShifts")]
	[DataContractAttribute]
	public class OnCallPlanShift : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _OnCallPlanUserID;
		
		/// <summary>
		/// NOT NULL DateTime: a new shift starts at DateTime.MinValue, which the SQL datetime type
		/// cannot store, so both dates must be set before insert.
		/// </summary>
		private System.DateTime _DateStart;
		
		private System.DateTime _DateEnd;
		
		private int _Hierarchy;
		
		private int _Options;
		
		private EntityRef<OnCallPlanUser> _OnCallPlanUser;

		public OnCallPlanShift()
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
		
		/// <summary>
		/// Like the other keys, this one can be changed directly only while OnCallPlanUser has not
		/// been loaded or assigned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OnCallPlanUserID", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
		public int OnCallPlanUserID
		{
			get
			{
				return this._OnCallPlanUserID;
			}
			set
			{
				if ((this._OnCallPlanUserID != value))
				{
					if (this._OnCallPlanUser.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._OnCallPlanUserID = value;
					this.SendPropertyChanged("OnCallPlanUserID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateStart", DbType="DateTime NOT NULL")]
		[DataMember(Order=3)]
		public System.DateTime DateStart
		{
			get
			{
				return this._DateStart;
			}
			set
			{
				if ((this._DateStart != value))
				{
					this.SendPropertyChanging();
					this._DateStart = value;
					this.SendPropertyChanged("DateStart");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateEnd", DbType="DateTime NOT NULL")]
		[DataMember(Order=4)]
		public System.DateTime DateEnd
		{
			get
			{
				return this._DateEnd;
			}
			set
			{
				if ((this._DateEnd != value))
				{
					this.SendPropertyChanging();
					this._DateEnd = value;
					this.SendPropertyChanged("DateEnd");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Hierarchy", DbType="Int NOT NULL")]
		[DataMember(Order=5)]
		public int Hierarchy
		{
			get
			{
				return this._Hierarchy;
			}
			set
			{
				if ((this._Hierarchy != value))
				{
					this.SendPropertyChanging();
					this._Hierarchy = value;
					this.SendPropertyChanged("Hierarchy");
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
		
		/// <summary>
		/// A shift belongs to exactly one plan user; setting this to null sets OnCallPlanUserID to
		/// 0 and marks the shift for deletion at submit.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="OnCallPlanUser_OnCallPlanShift", Storage="_OnCallPlanUser", ThisKey="OnCallPlanUserID", OtherKey="ID", IsForeignKey=true, DeleteRule="CASCADE", DeleteOnNull=true)]
		public OnCallPlanUser OnCallPlanUser
		{
			get
			{
				return this._OnCallPlanUser.Entity;
			}
			set
			{
				OnCallPlanUser previousValue = this._OnCallPlanUser.Entity;
				// If the same user is assigned again after it was loaded, nothing runs and no
				// events are raised.
				if (((previousValue != value) 
							|| (this._OnCallPlanUser.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._OnCallPlanUser.Entity = null;
						previousValue.OnCallPlanShifts.Remove(this);
					}
					this._OnCallPlanUser.Entity = value;
					if ((value != null))
					{
						// Adding to the user's OnCallPlanShifts keeps the user's collection in
						// step with this reference; the ID copy follows it.
						value.OnCallPlanShifts.Add(this);
						this._OnCallPlanUserID = value.ID;
					}
					else
					{
						this._OnCallPlanUserID = default(int);
					}
					this.SendPropertyChanged("OnCallPlanUser");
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
            // Called again on deserialization, so the reference holder starts empty instead of
            // carrying state the serializer did not fill.
            _OnCallPlanUser = default(EntityRef<OnCallPlanUser>);
        }

        [OnDeserializing]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context) {
			this.Initialize();
		}
	}
}
