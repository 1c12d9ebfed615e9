/*
 * Maps one row of dbo.EntityPreferences to a LINQ to SQL entity that is also a data contract: a
 * preference ID, an optional section and item, a string value and integer options for one owning
 * Entity. Each column setter skips unchanged values, otherwise raises PropertyChanging, stores,
 * then raises PropertyChanged, which is how a tracking DataContext learns what changed. EntityID
 * and the Entity reference share one key field, so the reference setter rewrites the key and the
 * key setter refuses direct edits once the reference is in use. Initialize runs on construction
 * and again before deserialization.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Database
{
    [Table(Name="dbo.EntityPreferences")]
    [DataContractAttribute]
    public class EntityPreference : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// One shared argument with an empty property name, reused for every PropertyChanging event
        /// so nothing is allocated per change; it says the object is changing, not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _ID;
        
        private int _PreferenceID;
        
        private int _EntityID;
        
        private System.Nullable<int> _SectionID;
        
        private System.Nullable<int> _ItemID;
        
        private string _Value;
        
        private int _Options;
        
        /// <summary>
        /// A default EntityRef has neither loaded nor been assigned a value, which is the state the
        /// EntityID setter checks.
        /// </summary>
        private EntityRef<Entity> _Entity;
        public EntityPreference()
        {
            this.Initialize();
        }
        
        /// <summary>
        /// Database identity key; AutoSync.OnInsert copies the generated value back after an
        /// insert, so an unsaved object reads 0.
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
                if ((this._ID != value))
                {
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PreferenceID", DbType="Int NOT NULL")]
        [DataMember(Order=2)]
        public int PreferenceID
        {
            get
            {
                return this._PreferenceID;
            }
            set
            {
                if ((this._PreferenceID != value))
                {
                    this.SendPropertyChanging();
                    this._PreferenceID = value;
                    this.SendPropertyChanged("PreferenceID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntityID", DbType="Int NOT NULL")]
        [DataMember(Order=3)]
        public int EntityID
        {
            get
            {
                return this._EntityID;
            }
            set
            {
                if ((this._EntityID != value))
                {
                    // Once the reference is loaded or assigned, the key may only move through the
                    // Entity property, so a direct change throws rather than letting key and
                    // object disagree.
                    if (this._Entity.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._EntityID = value;
                    this.SendPropertyChanged("EntityID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SectionID", DbType="Int")]
        [DataMember(Order=4)]
        public System.Nullable<int> SectionID
        {
            get
            {
                return this._SectionID;
            }
            set
            {
                // Lifted int? comparison: null against null is no change, while null against 5 is.
                if ((this._SectionID != value))
                {
                    this.SendPropertyChanging();
                    this._SectionID = value;
                    this.SendPropertyChanged("SectionID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ItemID", DbType="Int")]
        [DataMember(Order=5)]
        public System.Nullable<int> ItemID
        {
            get
            {
                return this._ItemID;
            }
            set
            {
                if ((this._ItemID != value))
                {
                    this.SendPropertyChanging();
                    this._ItemID = value;
                    this.SendPropertyChanged("ItemID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Value", DbType="NVarChar(MAX)")]
        [DataMember(Order=6)]
        public string Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                if ((this._Value != value))
                {
                    this.SendPropertyChanging();
                    this._Value = value;
                    this.SendPropertyChanged("Value");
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
        /// Joined on EntityID = Entity.ID; DeleteOnNull marks the row for deletion at submit when
        /// the reference is cleared. It has no DataMember, so only EntityID is serialized.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Entity_EntityPreference", Storage="_Entity", ThisKey="EntityID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
        public Entity Entity
        {
            get
            {
                return this._Entity.Entity;
            }
            set
            {
                Entity previousValue = this._Entity.Entity;
                // The second test lets the first assignment through even if it equals the current
                // value, for example null on a new object, so the reference becomes marked as
                // assigned.
                if (((previousValue != value) 
                            || (this._Entity.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // Cleared before leaving the old owner's collection, so a callback from
                        // that removal into this setter finds nothing to undo.
                        this._Entity.Entity = null;
                        previousValue.EntityPreferences.Remove(this);
                    }
                    this._Entity.Entity = value;
                    if ((value != null))
                    {
                        value.EntityPreferences.Add(this);
                        // Assigning an Entity with ID 42 writes 42 straight into the field,
                        // bypassing the guarded EntityID setter; clearing the owner resets it to
                        // 0.
                        this._EntityID = value.ID;
                    }
                    else
                    {
                        this._EntityID = default(int);
                    }
                    this.SendPropertyChanged("Entity");
                }
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raised before each field write, so a tracker can capture the original values first.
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
        private void Initialize()
        {
            this._Entity = default(EntityRef<Entity>);
        }

        /// <summary>
        /// A DataContract deserializer does not call the constructor, so the starting state is set
        /// up here before fields are filled.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
