/*
 * Maps a row of dbo.MMESCSGROUPS and exposes its three child collections, MMESCSGROUPUSERs,
 * ScheduleScopes and ScheduleTeams, each joined on this row's ID. Each EntitySet is built in
 * Initialize with an attach and a detach callback. Adding a child points the child's MMESCSGROUP
 * reference at this object and removing it clears that reference; both first raise
 * PropertyChanging here. The serializing flag, set by OnSerializing and cleared by OnSerialized,
 * makes the collection getters return null for sets never loaded. Serialization therefore neither
 * triggers a database load nor writes empty sets. Column setters follow the usual compare, notify,
 * store, notify sequence.
 */
namespace Evtaria.DataAccess.EA.Database
{
    using System.Data.Linq.Mapping;
    using System;
    using System.Data.Linq;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    
    
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MMESCSGROUPS")]
    [DataContract]
    public partial class MMESCSGROUP : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _ID;
        
        private string _ESCSGROUP;
        
        private string _DESCRIPTION;
        
        private System.Nullable<int> _SGROUPACTIVE;
        
        private string _ESCGROUPS;
        
        private System.Nullable<int> _OPTIONS;
        
        private string _META;
        
        /// <summary>
        /// Children whose IDESCSGROUP equals this ID. The set is created with its callbacks in
        /// Initialize, so it must exist before any use, including during deserialization.
        /// </summary>
        private EntitySet<MMESCSGROUPUSER> _MMESCSGROUPUSERs;

        private EntitySet<ScheduleScope> _ScheduleScopes;

        private EntitySet<ScheduleTeam> _ScheduleTeams;

        /// <summary>
        /// True only between the OnSerializing and OnSerialized callbacks; the three collection
        /// getters read it.
        /// </summary>
        private bool serializing;
        
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnIDChanging(int value);
    partial void OnIDChanged();
    partial void OnESCSGROUPChanging(string value);
    partial void OnESCSGROUPChanged();
    partial void OnDESCRIPTIONChanging(string value);
    partial void OnDESCRIPTIONChanged();
    partial void OnSGROUPACTIVEChanging(System.Nullable<int> value);
    partial void OnSGROUPACTIVEChanged();
    partial void OnESCGROUPSChanging(string value);
    partial void OnESCGROUPSChanged();
    partial void OnOPTIONSChanging(System.Nullable<int> value);
    partial void OnOPTIONSChanged();
    partial void OnMETAChanging(string value);
    partial void OnMETAChanged();
    #endregion
        
        public MMESCSGROUP()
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
                    this.OnIDChanging(value);
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                    this.OnIDChanged();
                }
            }
        }
        
        /// <summary>
        /// CanBeNull=false marks the column non-nullable in the mapping; the setter applies no
        /// check of its own.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ESCSGROUP", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [DataMember(Order=2)]
        public string ESCSGROUP
        {
            get
            {
                return this._ESCSGROUP;
            }
            set
            {
                if ((this._ESCSGROUP != value))
                {
                    this.OnESCSGROUPChanging(value);
                    this.SendPropertyChanging();
                    this._ESCSGROUP = value;
                    this.SendPropertyChanged("ESCSGROUP");
                    this.OnESCSGROUPChanged();
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DESCRIPTION", DbType="NVarChar(255)")]
        [DataMember(Order=3)]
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
                    this.OnDESCRIPTIONChanging(value);
                    this.SendPropertyChanging();
                    this._DESCRIPTION = value;
                    this.SendPropertyChanged("DESCRIPTION");
                    this.OnDESCRIPTIONChanged();
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SGROUPACTIVE", DbType="Int")]
        [DataMember(Order=4)]
        public System.Nullable<int> SGROUPACTIVE
        {
            get
            {
                return this._SGROUPACTIVE;
            }
            set
            {
                if ((this._SGROUPACTIVE != value))
                {
                    this.OnSGROUPACTIVEChanging(value);
                    this.SendPropertyChanging();
                    this._SGROUPACTIVE = value;
                    this.SendPropertyChanged("SGROUPACTIVE");
                    this.OnSGROUPACTIVEChanged();
                }
            }
        }
        
        /// <summary>
        /// NText, so it is left out of the update check. A WHERE clause can't compare NText, and a
        /// concurrent change to this column is overwritten rather than reported.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ESCGROUPS", DbType="NText", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=5)]
        public string ESCGROUPS
        {
            get
            {
                return this._ESCGROUPS;
            }
            set
            {
                if ((this._ESCGROUPS != value))
                {
                    this.OnESCGROUPSChanging(value);
                    this.SendPropertyChanging();
                    this._ESCGROUPS = value;
                    this.SendPropertyChanged("ESCGROUPS");
                    this.OnESCGROUPSChanged();
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OPTIONS", DbType="Int")]
        [DataMember(Order=6)]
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
                    this.OnOPTIONSChanging(value);
                    this.SendPropertyChanging();
                    this._OPTIONS = value;
                    this.SendPropertyChanged("OPTIONS");
                    this.OnOPTIONSChanged();
                }
            }
        }
        
        /// <summary>
        /// Excluded from the update check for the same NText reason as ESCGROUPS.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_META", DbType="NText", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=7)]
        public string META
        {
            get
            {
                return this._META;
            }
            set
            {
                if ((this._META != value))
                {
                    this.OnMETAChanging(value);
                    this.SendPropertyChanging();
                    this._META = value;
                    this.SendPropertyChanged("META");
                    this.OnMETAChanged();
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCSGROUP_MMESCSGROUPUSER", Storage="_MMESCSGROUPUSERs", ThisKey="ID", OtherKey="IDESCSGROUP")]
        [DataMember(Order=8, EmitDefaultValue=false)]
        public EntitySet<MMESCSGROUPUSER> MMESCSGROUPUSERs
        {
            get
            {
                // While serializing, a set that was never loaded or assigned is returned as null.
                // With EmitDefaultValue=false the member is then left out, instead of enumeration
                // pulling the children from the database or writing an empty list. Outside
                // serialization the set itself is returned, and enumerating it loads on demand.
                if ((this.serializing 
                            && (this._MMESCSGROUPUSERs.HasLoadedOrAssignedValues == false)))
                {
                    return null;
                }
                return this._MMESCSGROUPUSERs;
            }
            set
            {
                // Assign replaces the set's contents with the given children. The deserializer
                // also sets this property, which is why OnDeserializing must create the set first.
                this._MMESCSGROUPUSERs.Assign(value);
            }
        }

        /// <summary>
        /// Joins this ID to each ScheduleScope's EntityID column.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCSGROUP_ScheduleScope", Storage="_ScheduleScopes", ThisKey="ID", OtherKey="EntityID")]
        [DataMember(Order=9, EmitDefaultValue=false)]
        public EntitySet<ScheduleScope> ScheduleScopes
        {
            get
            {
                // Same guard as MMESCSGROUPUSERs: an unloaded set is written as absent rather than
                // loaded.
                if ((this.serializing 
                            && (this._ScheduleScopes.HasLoadedOrAssignedValues == false)))
                {
                    return null;
                }
                return this._ScheduleScopes;
            }
            set
            {
                this._ScheduleScopes.Assign(value);
            }
        }
        
        /// <summary>
        /// Joins this ID to each ScheduleTeam's ScheduleId column.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCSGROUP_ScheduleTeam", Storage="_ScheduleTeams", ThisKey="ID", OtherKey="ScheduleId")]
        [DataMember(Order=10, EmitDefaultValue=false)]
        public EntitySet<ScheduleTeam> ScheduleTeams
        {
            get
            {
                if ((this.serializing 
                            && (this._ScheduleTeams.HasLoadedOrAssignedValues == false)))
                {
                    return null;
                }
                return this._ScheduleTeams;
            }
            set
            {
                this._ScheduleTeams.Assign(value);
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
        /// Called by the set when a child is added. PropertyChanging first marks this group as
        /// changing for the tracker; then the child's setter points it here and updates its
        /// IDESCSGROUP. When the child's own setter did the Add, its reference already equals this
        /// group, so the assignment returns without recursing.
        /// </summary>
        private void attach_MMESCSGROUPUSERs(MMESCSGROUPUSER entity)
        {
            this.SendPropertyChanging();
            entity.MMESCSGROUP = this;
        }
        
        /// <summary>
        /// Called on removal. Setting the child's reference to null makes its IDESCSGROUP 0 and,
        /// through DeleteOnNull on that association, schedules the child row for deletion at
        /// SubmitChanges.
        /// </summary>
        private void detach_MMESCSGROUPUSERs(MMESCSGROUPUSER entity)
        {
            this.SendPropertyChanging();
            entity.MMESCSGROUP = null;
        }

        /// <summary>
        /// Same pattern for ScheduleScopes: the child's MMESCSGROUP property receives this group on
        /// add and null on remove.
        /// </summary>
        private void attach_ScheduleScopes(ScheduleScope entity)
        {
            this.SendPropertyChanging();
            entity.MMESCSGROUP = this;
        }
        
        private void detach_ScheduleScopes(ScheduleScope entity)
        {
            this.SendPropertyChanging();
            entity.MMESCSGROUP = null;
        }
        
        /// <summary>
        /// And for ScheduleTeams: added children are pointed at this group and removed ones are
        /// cleared.
        /// </summary>
        private void attach_ScheduleTeams(ScheduleTeam entity)
        {
            this.SendPropertyChanging();
            entity.MMESCSGROUP = this;
        }
        
        private void detach_ScheduleTeams(ScheduleTeam entity)
        {
            this.SendPropertyChanging();
            entity.MMESCSGROUP = null;
        }

        private void Initialize()
        {
            // Each set gets its attach and detach callbacks here. The sets start empty and
            // unloaded, so the serializing guard treats them as absent until a DataContext loads
            // them or code assigns them.
            this._MMESCSGROUPUSERs = new EntitySet<MMESCSGROUPUSER>(new Action<MMESCSGROUPUSER>(this.attach_MMESCSGROUPUSERs), new Action<MMESCSGROUPUSER>(this.detach_MMESCSGROUPUSERs));
            this._ScheduleScopes = new EntitySet<ScheduleScope>(new Action<ScheduleScope>(this.attach_ScheduleScopes), new Action<ScheduleScope>(this.detach_ScheduleScopes));
            this._ScheduleTeams = new EntitySet<ScheduleTeam>(new Action<ScheduleTeam>(this.attach_ScheduleTeams), new Action<ScheduleTeam>(this.detach_ScheduleTeams));
            OnCreated();
        }
        
        /// <summary>
        /// Creates the three sets before the deserializer assigns the collection members, which the
        /// setters' Assign calls need.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
        
        [global::System.Runtime.Serialization.OnSerializingAttribute()]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            // From here until OnSerialized, the getters return null for sets not yet loaded.
            this.serializing = true;
        }
        
        [global::System.Runtime.Serialization.OnSerializedAttribute()]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            // Restores the normal getters, so later access can load the children again.
            this.serializing = false;
        }
    }
}
