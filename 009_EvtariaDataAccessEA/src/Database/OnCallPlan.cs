/*
 * Maps two database tables, dbo.OnCallPlanUsers and dbo.TeamOnCallPlans, to LINQ to SQL entity
 * classes that can also be serialized as data contracts. Every scalar setter raises
 * PropertyChanging before it writes and PropertyChanged after, and only when the value really
 * changes, so an attached DataContext can track edits. Each foreign-key column has a matching
 * EntityRef association. Once that reference is loaded or assigned, writing the raw ID throws;
 * assigning the reference rewrites the ID and moves this row between the old and new parent's
 * collections. OnDeserializing re-runs Initialize because data-contract deserialization does not
 * call constructors, and OnCallPlanUser's serializing flag hides child sets that were never
 * loaded.
 */
namespace Evtaria.DataAccess.EA.Database
{
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using System;

    /// <summary>
    /// Entity for one row of dbo.OnCallPlanUsers. It ties a plan to an optional profile and two
    /// optional colors, and it owns two child collections: shifts and rotation users.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.OnCallPlanUsers")]
    [global::System.Runtime.Serialization.DataContractAttribute()]
    public class OnCallPlanUser : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// One shared, empty-named instance passed by SendPropertyChanging for every property.
        /// Listeners learn only that this entity is about to change, not which member.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        /// <summary>
        /// Identity key assigned by the database. It stays at its default until the row is inserted
        /// and synced back.
        /// </summary>
        private int _ID;
        
        private int _OnCallPlanID;
        
        /// <summary>
        /// Nullable key written by both the MMPROFILE_Min and MMPROFILE associations, since both
        /// map ThisKey to ProfileID.
        /// </summary>
        private System.Nullable<int> _ProfileID;
        
        private string _ProfileDisplayName;
        
        private string _ProfileGuid;
        
        /// <summary>
        /// Key behind the Color association; UserPlanColorID below is the key behind Color1.
        /// </summary>
        private System.Nullable<int> _UserColorID;

        private System.Nullable<int> _UserPlanColorID;
        
        private int _Options;
        
        /// <summary>
        /// Null until Initialize runs. The constructor and OnDeserializing both call it before the
        /// setters can use these sets.
        /// </summary>
        private EntitySet<OnCallPlanShift> _OnCallPlanShifts;
        
        private EntitySet<OnCallRotationUser> _OnCallRotationUsers;
        
        /// <summary>
        /// Two references to the same Color type through different columns: _Color follows
        /// UserColorID and _Color1 follows UserPlanColorID.
        /// </summary>
        private EntityRef<Color> _Color;
        
        private EntityRef<Color> _Color1;
        
        /// <summary>
        /// Both this reference and _MMPROFILE resolve through the single ProfileID column.
        /// </summary>
        private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
        
        private EntityRef<OnCallPlan> _OnCallPlan;
        
        private EntityRef<MMPROFILE> _MMPROFILE;

        /// <summary>
        /// Initialize must run here, because the EntitySet setters call Assign on the backing
        /// fields, which would be null otherwise.
        /// </summary>
        public OnCallPlanUser()
        {
            this.Initialize();
        }
        
        /// <summary>
        /// AutoSync.OnInsert makes LINQ to SQL read the generated identity back into this property
        /// after an insert.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                // The inequality check suppresses notifications, and so change tracking, when the
                // same value is written again.
                if ((this._ID != value))
                {
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                }
            }
        }
        
        /// <summary>
        /// Raw key of the owning plan. It can be set directly only while the OnCallPlan reference
        /// has never been loaded or assigned.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OnCallPlanID", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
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
                    // Once the association holds a value, the key must change through the
                    // OnCallPlan property instead, so that the reference and the ID cannot
                    // disagree.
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileID", DbType="Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.Nullable<int> ProfileID
        {
            get
            {
                return this._ProfileID;
            }
            set
            {
                if ((this._ProfileID != value))
                {
                    // Either profile association being loaded or assigned blocks a direct write,
                    // because both hold their key in this one column.
                    if ((this._MMPROFILE_Min.HasLoadedOrAssignedValue || this._MMPROFILE.HasLoadedOrAssignedValue))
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
        /// The mapping marks the column NOT NULL, but the setter itself accepts null and does no
        /// check of its own.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileDisplayName", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string ProfileDisplayName
        {
            get
            {
                return this._ProfileDisplayName;
            }
            set
            {
                if ((this._ProfileDisplayName != value))
                {
                    this.SendPropertyChanging();
                    this._ProfileDisplayName = value;
                    this.SendPropertyChanged("ProfileDisplayName");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileGuid", DbType="NVarChar(50)")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string ProfileGuid
        {
            get
            {
                return this._ProfileGuid;
            }
            set
            {
                if ((this._ProfileGuid != value))
                {
                    this.SendPropertyChanging();
                    this._ProfileGuid = value;
                    this.SendPropertyChanged("ProfileGuid");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserColorID", DbType="Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public System.Nullable<int> UserColorID
        {
            get
            {
                return this._UserColorID;
            }
            set
            {
                if ((this._UserColorID != value))
                {
                    // Same rule as the other keys: once Color is loaded or assigned, change the
                    // color through Color, not through this ID.
                    if (this._Color.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._UserColorID = value;
                    this.SendPropertyChanged("UserColorID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserPlanColorID", DbType="Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public System.Nullable<int> UserPlanColorID
        {
            get
            {
                return this._UserPlanColorID;
            }
            set
            {
                if ((this._UserPlanColorID != value))
                {
                    // Guarded by _Color1, the reference that maps ThisKey to UserPlanColorID.
                    if (this._Color1.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._UserPlanColorID = value;
                    this.SendPropertyChanged("UserPlanColorID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=8)]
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
        /// Shifts whose OnCallPlanUserID equals this ID. EmitDefaultValue=false together with the
        /// null returned while serializing leaves an unloaded set out of the output.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="OnCallPlanUser_OnCallPlanShift", Storage="_OnCallPlanShifts", ThisKey="ID", OtherKey="OnCallPlanUserID")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=9, EmitDefaultValue=false)]
        public EntitySet<OnCallPlanShift> OnCallPlanShifts
        {
            get
            {
                // Example: while serializing a user whose shifts were never fetched, the getter
                // returns null. The set is not enumerated, so no deferred load starts
                // mid-serialization. Outside serialization the live set is always returned.
                if ((this.serializing 
                            && (this._OnCallPlanShifts.HasLoadedOrAssignedValues == false)))
                {
                    return null;
                }
                return this._OnCallPlanShifts;
            }
            set
            {
                // Assign replaces the contents of the existing set rather than the set instance,
                // so the attach and detach callbacks wired in Initialize stay in place.
                this._OnCallPlanShifts.Assign(value);
            }
        }
        
        /// <summary>
        /// Rotation-user children matched on OnCallPlanUserID. They follow the same serialization
        /// rule as OnCallPlanShifts.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="OnCallPlanUser_OnCallRotationUser", Storage="_OnCallRotationUsers", ThisKey="ID", OtherKey="OnCallPlanUserID")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=10, EmitDefaultValue=false)]
        public EntitySet<OnCallRotationUser> OnCallRotationUsers
        {
            get
            {
                if ((this.serializing 
                            && (this._OnCallRotationUsers.HasLoadedOrAssignedValues == false)))
                {
                    return null;
                }
                return this._OnCallRotationUsers;
            }
            set
            {
                this._OnCallRotationUsers.Assign(value);
            }
        }

        /// <summary>
        /// Foreign-key reference to a Color row through UserColorID. Assigning it keeps UserColorID
        /// and the color's OnCallPlanUsers collection in step.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Color_OnCallPlanUser", Storage="_Color", ThisKey="UserColorID", OtherKey="ID", IsForeignKey=true)]
        public Color Color
        {
            get
            {
                return this._Color.Entity;
            }
            set
            {
                Color previousValue = this._Color.Entity;
                // The body runs when the value differs, or when the reference was never loaded or
                // assigned. Assigning null to an untouched reference therefore still marks it
                // assigned and clears the key.
                if (((previousValue != value) 
                            || (this._Color.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    // The reference is cleared before removal from the old color's collection. If
                    // that removal calls back into this setter with null, the guard sees a
                    // matching, assigned reference and does nothing.
                    if ((previousValue != null))
                    {
                        this._Color.Entity = null;
                        previousValue.OnCallPlanUsers.Remove(this);
                    }
                    this._Color.Entity = value;
                    if ((value != null))
                    {
                        // The new parent gets this row in its collection, then its ID is copied
                        // into the key as it stands at this moment.
                        value.OnCallPlanUsers.Add(this);
                        this._UserColorID = value.ID;
                    }
                    else
                    {
                        // Clearing the association also clears the nullable key, so UserColorID
                        // becomes null.
                        this._UserColorID = default(Nullable<int>);
                    }
                    this.SendPropertyChanged("Color");
                }
            }
        }

        /// <summary>
        /// Second Color reference, through UserPlanColorID. It maintains the color's
        /// OnCallPlanUsers1 collection, not OnCallPlanUsers.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Color_OnCallPlanUser1", Storage="_Color1", ThisKey="UserPlanColorID", OtherKey="ID", IsForeignKey=true)]
        public Color Color1
        {
            get
            {
                return this._Color1.Entity;
            }
            set
            {
                Color previousValue = this._Color1.Entity;
                if (((previousValue != value) 
                            || (this._Color1.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Color1.Entity = null;
                        previousValue.OnCallPlanUsers1.Remove(this);
                    }
                    this._Color1.Entity = value;
                    if ((value != null))
                    {
                        value.OnCallPlanUsers1.Add(this);
                        this._UserPlanColorID = value.ID;
                    }
                    else
                    {
                        this._UserPlanColorID = default(Nullable<int>);
                    }
                    this.SendPropertyChanged("Color1");
                }
            }
        }
        
        /// <summary>
        /// Reference through ProfileID. Setting it rewrites _ProfileID while leaving the MMPROFILE
        /// reference as it is. SET NULL is the database delete rule recorded in the mapping.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_OnCallPlanUser", Storage="_MMPROFILE_Min", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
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
                        previousValue.OnCallPlanUsers.Remove(this);
                    }
                    this._MMPROFILE_Min.Entity = value;
                    if ((value != null))
                    {
                        value.OnCallPlanUsers.Add(this);
                        // Copies the profile's ID into the ProfileID column that is shared with
                        // the MMPROFILE association.
                        this._ProfileID = value.ID;
                    }
                    else
                    {
                        this._ProfileID = default(Nullable<int>);
                    }
                    this.SendPropertyChanged("MMPROFILE_Min");
                }
            }
        }
        
        /// <summary>
        /// Owning plan. DeleteOnNull=true means that setting this reference to null makes LINQ to
        /// SQL schedule this row for deletion on SubmitChanges, rather than saving an orphan.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="OnCallPlan_OnCallPlanUser", Storage="_OnCallPlan", ThisKey="OnCallPlanID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
        public OnCallPlan OnCallPlan
        {
            get
            {
                return this._OnCallPlan.Entity;
            }
            set
            {
                OnCallPlan previousValue = this._OnCallPlan.Entity;
                // Same guard as the other references: act on a real change, or on the first
                // assignment of a reference that was never loaded.
                if (((previousValue != value) 
                            || (this._OnCallPlan.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._OnCallPlan.Entity = null;
                        previousValue.OnCallPlanUsers.Remove(this);
                    }
                    this._OnCallPlan.Entity = value;
                    if ((value != null))
                    {
                        value.OnCallPlanUsers.Add(this);
                        this._OnCallPlanID = value.ID;
                    }
                    else
                    {
                        // OnCallPlanID is a non-nullable int, so detaching from the plan writes 0
                        // rather than null.
                        this._OnCallPlanID = default(int);
                    }
                    this.SendPropertyChanged("OnCallPlan");
                }
            }
        }
        
        /// <summary>
        /// Second reference through ProfileID. It writes the same column as MMPROFILE_Min and
        /// updates MMPROFILE's own OnCallPlanUsers collection.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_OnCallPlanUser", Storage="_MMPROFILE", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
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
                        previousValue.OnCallPlanUsers.Remove(this);
                    }
                    this._MMPROFILE.Entity = value;
                    if ((value != null))
                    {
                        value.OnCallPlanUsers.Add(this);
                        this._ProfileID = value.ID;
                    }
                    else
                    {
                        this._ProfileID = default(Nullable<int>);
                    }
                    this.SendPropertyChanged("MMPROFILE");
                }
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raised before each field write, so the change tracker is told before the value changes.
        /// The handler is null when nothing is subscribed, and then nothing is raised.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Unlike the changing event, this one carries the property's name and allocates new args
        /// on each call.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Called by _OnCallPlanShifts when a shift is added. It points the shift's OnCallPlanUser
        /// back at this user, and that setter updates the shift's own key.
        /// </summary>
        private void attach_OnCallPlanShifts(OnCallPlanShift entity)
        {
            this.SendPropertyChanging();
            entity.OnCallPlanUser = this;
        }
        
        /// <summary>
        /// Called by the set when a shift is removed. It nulls the shift's back-reference; the
        /// effect of that null depends on the shift's own setter.
        /// </summary>
        private void detach_OnCallPlanShifts(OnCallPlanShift entity)
        {
            this.SendPropertyChanging();
            entity.OnCallPlanUser = null;
        }
        
        /// <summary>
        /// Same pairing as the shift callbacks, for the rotation-user set.
        /// </summary>
        private void attach_OnCallRotationUsers(OnCallRotationUser entity)
        {
            this.SendPropertyChanging();
            entity.OnCallPlanUser = this;
        }
        
        private void detach_OnCallRotationUsers(OnCallRotationUser entity)
        {
            this.SendPropertyChanging();
            entity.OnCallPlanUser = null;
        }

        /// <summary>
        /// Builds both child sets with their attach and detach callbacks, and resets every
        /// reference to an unloaded default. The constructor and OnDeserializing both depend on it
        /// before any setter is used.
        /// </summary>
        private void Initialize()
        {
            this._OnCallPlanShifts = new EntitySet<OnCallPlanShift>(new Action<OnCallPlanShift>(this.attach_OnCallPlanShifts), new Action<OnCallPlanShift>(this.detach_OnCallPlanShifts));
            this._OnCallRotationUsers = new EntitySet<OnCallRotationUser>(new Action<OnCallRotationUser>(this.attach_OnCallRotationUsers), new Action<OnCallRotationUser>(this.detach_OnCallRotationUsers));
            this._Color = default(EntityRef<Color>);
            this._Color1 = default(EntityRef<Color>);
            this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
            this._OnCallPlan = default(EntityRef<OnCallPlan>);
            this._MMPROFILE = default(EntityRef<MMPROFILE>);
        }

        /// <summary>
        /// DataContractSerializer creates the object without running the constructor. Calling
        /// Initialize here ensures the EntitySet fields exist before deserialized members are
        /// assigned through Assign.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
        {
            Initialize();
        }
        
        /// <summary>
        /// True only between OnSerializing and OnSerialized. The two collection getters read it to
        /// decide whether to return null.
        /// </summary>
        private bool serializing = false;
        
        [global::System.Runtime.Serialization.OnSerializingAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnSerializing(global::System.Runtime.Serialization.StreamingContext context)
        {
            // Set before the serializer reads members, so the collection getters can skip sets
            // that were never loaded.
            this.serializing = true;
        }
        
        [global::System.Runtime.Serialization.OnSerializedAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnSerialized(global::System.Runtime.Serialization.StreamingContext context)
        {
            // Reset after serialization so that ordinary access returns the live sets again.
            this.serializing = false;
        }
    }

    /// <summary>
    /// Entity for dbo.TeamOnCallPlans, linking a plan to an optional team row. It follows the same
    /// change-notification and key-guard rules as OnCallPlanUser, but has no child collections and
    /// no serializing flag.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TeamOnCallPlans")]
    [global::System.Runtime.Serialization.DataContractAttribute()]
    public class TeamOnCallPlan : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// Shared empty-named args, as in OnCallPlanUser: the changing event does not name the
        /// property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _ID;
        
        /// <summary>
        /// Nullable key behind the MMESCGROUP reference.
        /// </summary>
        private System.Nullable<int> _TeamID;
        
        private string _TeamDisplayName;
        
        private string _TeamGuid;
        
        /// <summary>
        /// Non-nullable key of the owning plan, guarded by the OnCallPlan reference.
        /// </summary>
        private int _OnCallPlanID;
        
        private int _Options;

        private EntityRef<OnCallPlan> _OnCallPlan;
        
        private EntityRef<MMESCGROUP> _MMESCGROUP;

        public TeamOnCallPlan()
        {
            this.Initialize();
        }

        /// <summary>
        /// Database-generated identity, synced back into this property after an insert.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TeamID", DbType="Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.Nullable<int> TeamID
        {
            get
            {
                return this._TeamID;
            }
            set
            {
                if ((this._TeamID != value))
                {
                    // Once MMESCGROUP is loaded or assigned, change the team through that
                    // property, so the key and the reference cannot diverge.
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

        /// <summary>
        /// NOT NULL in the mapping; the setter does no null check of its own.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TeamDisplayName", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string TeamDisplayName
        {
            get
            {
                return this._TeamDisplayName;
            }
            set
            {
                if ((this._TeamDisplayName != value))
                {
                    this.SendPropertyChanging();
                    this._TeamDisplayName = value;
                    this.SendPropertyChanged("TeamDisplayName");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TeamGuid", DbType="NVarChar(50)")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string TeamGuid
        {
            get
            {
                return this._TeamGuid;
            }
            set
            {
                if ((this._TeamGuid != value))
                {
                    this.SendPropertyChanging();
                    this._TeamGuid = value;
                    this.SendPropertyChanged("TeamGuid");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OnCallPlanID", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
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
                    // Direct writes are refused once the OnCallPlan reference holds a value.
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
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
        /// Owning plan. As with OnCallPlanUser, DeleteOnNull=true means that setting this to null
        /// schedules the row for deletion.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="OnCallPlan_TeamOnCallPlan", Storage="_OnCallPlan", ThisKey="OnCallPlanID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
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
                        previousValue.TeamOnCallPlans.Remove(this);
                    }
                    this._OnCallPlan.Entity = value;
                    if ((value != null))
                    {
                        value.TeamOnCallPlans.Add(this);
                        this._OnCallPlanID = value.ID;
                    }
                    else
                    {
                        // The int key cannot be null, so detaching writes 0.
                        this._OnCallPlanID = default(int);
                    }
                    this.SendPropertyChanged("OnCallPlan");
                }
            }
        }
        
        /// <summary>
        /// Optional team reference through TeamID. Assigning it updates that row's TeamOnCallPlans
        /// collection, and the key with it.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCGROUP_TeamOnCallPlan", Storage="_MMESCGROUP", ThisKey="TeamID", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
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
                        previousValue.TeamOnCallPlans.Remove(this);
                    }
                    this._MMESCGROUP.Entity = value;
                    if ((value != null))
                    {
                        value.TeamOnCallPlans.Add(this);
                        this._TeamID = value.ID;
                    }
                    else
                    {
                        // Clearing the team makes TeamID null, which the nullable column allows.
                        this._TeamID = default(Nullable<int>);
                    }
                    this.SendPropertyChanged("MMESCGROUP");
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
        /// Only resets the two references to unloaded defaults, since this entity holds no
        /// EntitySet fields.
        /// </summary>
        private void Initialize()
        {
            this._OnCallPlan = default(EntityRef<OnCallPlan>);
            this._MMESCGROUP = default(EntityRef<MMESCGROUP>);
        }

        /// <summary>
        /// Restores the unloaded reference state on a deserialized instance, because the
        /// constructor is not run.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
        {
            Initialize();
        }
    }
}
