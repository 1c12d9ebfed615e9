/*
 * Maps a row of dbo.MMESCSGROUPUSERS, which links one MMESCSGROUP to one MMPROFILE and stores an
 * ADMINLEVEL for that pairing. Each link is held twice: as the integer keys IDESCSGROUP and
 * IDPROFILE, which are serialized, and as the MMESCSGROUP and MMPROFILE references, which are not.
 * Once a reference has been loaded or assigned, its key setter throws. The reference setters write
 * the key and move this object between the parents' MMESCSGROUPUSERs collections, so key,
 * reference and collection agree. Setting either reference to null clears its key to 0 and,
 * through DeleteOnNull, marks the row for deletion.
 */
namespace Evtaria.DataAccess.EA.Database
{
    using System.Data.Linq.Mapping;
    using System.Data.Linq;
    using System.Linq.Expressions;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    
    
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MMESCSGROUPUSERS")]
    [DataContract]
    public partial class MMESCSGROUPUSER : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _ID;
        
        private int _IDESCSGROUP;
        
        private int _IDPROFILE;
        
        private int _ADMINLEVEL;
        
        /// <summary>
        /// Parent group, either deferred from a DataContext or set through MMESCSGROUP; Initialize
        /// resets it to empty.
        /// </summary>
        private EntityRef<MMESCSGROUP> _MMESCSGROUP;
        
        private EntityRef<MMPROFILE> _MMPROFILE;
        
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnIDChanging(int value);
    partial void OnIDChanged();
    partial void OnIDESCSGROUPChanging(int value);
    partial void OnIDESCSGROUPChanged();
    partial void OnIDPROFILEChanging(int value);
    partial void OnIDPROFILEChanged();
    partial void OnADMINLEVELChanging(int value);
    partial void OnADMINLEVELChanged();
    #endregion
        
        public MMESCSGROUPUSER()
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IDESCSGROUP", DbType="Int NOT NULL")]
        [DataMember(Order=2)]
        public int IDESCSGROUP
        {
            get
            {
                return this._IDESCSGROUP;
            }
            set
            {
                if ((this._IDESCSGROUP != value))
                {
                    // With the group reference loaded or assigned, a direct key change throws
                    // ForeignKeyReferenceAlreadyHasValueException; change MMESCSGROUP instead.
                    // Setting the key directly works only while the reference is untouched, as on
                    // a new object.
                    if (this._MMESCSGROUP.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.OnIDESCSGROUPChanging(value);
                    this.SendPropertyChanging();
                    this._IDESCSGROUP = value;
                    this.SendPropertyChanged("IDESCSGROUP");
                    this.OnIDESCSGROUPChanged();
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IDPROFILE", DbType="Int NOT NULL")]
        [DataMember(Order=3)]
        public int IDPROFILE
        {
            get
            {
                return this._IDPROFILE;
            }
            set
            {
                if ((this._IDPROFILE != value))
                {
                    // Same rule for the profile key: after MMPROFILE has been loaded or assigned,
                    // only that property may change IDPROFILE.
                    if (this._MMPROFILE.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.OnIDPROFILEChanging(value);
                    this.SendPropertyChanging();
                    this._IDPROFILE = value;
                    this.SendPropertyChanged("IDPROFILE");
                    this.OnIDPROFILEChanged();
                }
            }
        }
        
        /// <summary>
        /// A plain int with no range check; nothing in this class gives its values meaning.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADMINLEVEL", DbType="Int NOT NULL")]
        [DataMember(Order=4)]
        public int ADMINLEVEL
        {
            get
            {
                return this._ADMINLEVEL;
            }
            set
            {
                if ((this._ADMINLEVEL != value))
                {
                    this.OnADMINLEVELChanging(value);
                    this.SendPropertyChanging();
                    this._ADMINLEVEL = value;
                    this.SendPropertyChanged("ADMINLEVEL");
                    this.OnADMINLEVELChanged();
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMESCSGROUP_MMESCSGROUPUSER", Storage="_MMESCSGROUP", ThisKey="IDESCSGROUP", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
        public MMESCSGROUP MMESCSGROUP
        {
            get
            {
                return this._MMESCSGROUP.Entity;
            }
            set
            {
                MMESCSGROUP previousValue = this._MMESCSGROUP.Entity;
                // Reassigning the same group does nothing, unless the reference was never loaded
                // or assigned. In that case the call, even with null, marks it assigned and locks
                // IDESCSGROUP against direct changes.
                if (((previousValue != value) 
                            || (this._MMESCSGROUP.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // Clearing first matters: Remove runs the group's detach callback, which
                        // sets this property to null. That nested call finds the reference null
                        // and already assigned and returns, so it neither repeats the removal nor
                        // raises events twice.
                        this._MMESCSGROUP.Entity = null;
                        previousValue.MMESCSGROUPUSERs.Remove(this);
                    }
                    this._MMESCSGROUP.Entity = value;
                    if ((value != null))
                    {
                        // The new group is stored before Add, so the group's attach callback,
                        // which assigns this property back, sees the same group and returns.
                        // Example: assigning a group with ID 7 sets IDESCSGROUP to 7 and puts this
                        // row in that group's MMESCSGROUPUSERs.
                        value.MMESCSGROUPUSERs.Add(this);
                        this._IDESCSGROUP = value.ID;
                    }
                    else
                    {
                        // With no group, the key drops to 0, and DeleteOnNull on the association
                        // makes SubmitChanges delete this row.
                        this._IDESCSGROUP = default(int);
                    }
                    this.SendPropertyChanged("MMESCSGROUP");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_MMESCSGROUPUSER", Storage="_MMPROFILE", ThisKey="IDPROFILE", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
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
                    // Same sequence for the profile: remove this row from the old profile's
                    // MMESCSGROUPUSERs, store the new profile and add the row to its collection.
                    // Its ID is then copied into _IDPROFILE without going through the guarded
                    // IDPROFILE setter.
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._MMPROFILE.Entity = null;
                        previousValue.MMESCSGROUPUSERs.Remove(this);
                    }
                    this._MMPROFILE.Entity = value;
                    if ((value != null))
                    {
                        value.MMESCSGROUPUSERs.Add(this);
                        this._IDPROFILE = value.ID;
                    }
                    else
                    {
                        // Nulling the profile sets IDPROFILE to 0, and DeleteOnNull applies here
                        // too.
                        this._IDPROFILE = default(int);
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

        private void Initialize()
        {
            // Both references start empty and unloaded, so on a new or deserialized object the key
            // setters stay free until a reference is assigned.
            this._MMESCSGROUP = default(EntityRef<MMESCSGROUP>);
            this._MMPROFILE = default(EntityRef<MMPROFILE>);
            OnCreated();
        }
        
        /// <summary>
        /// Runs Initialize before the deserializer fills the keys, since constructors don't run on
        /// that path. The references are not DataMembers and stay empty afterwards.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
