/*
 * Maps a row of dbo.EventTypes: a named event type with a display name and options, belonging to
 * one EventProvider and owning a set of EventTypeParameter rows. Column setters raise
 * PropertyChanging, store, then PropertyChanged; the EventProvider reference and ProviderID share
 * one key field. The parameter collection is wired to attach and detach handlers, so adding or
 * removing a parameter also sets or clears that parameter's EventType and both sides stay in step.
 * Serialization callbacks toggle a flag so a never-loaded parameter collection is sent as absent
 * instead of being loaded.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Database
{
    [Table(Name="dbo.EventTypes")]
    [DataContractAttribute]
    public class EventType : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _ID;
        
        private int _ProviderID;
        
        private string _Name;
        
        private string _DisplayName;
        
        private int _Options;
        
        /// <summary>
        /// Built in Initialize with the attach and detach callbacks; it must never be left at its
        /// default.
        /// </summary>
        private EntitySet<EventTypeParameter> _EventTypeParameters;
        
        private EntityRef<EventProvider> _EventProvider;
        
        /// <summary>
        /// True only between OnSerializing and OnSerialized; read by the EventTypeParameters
        /// getter.
        /// </summary>
        private bool serializing;
        public EventType()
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProviderID", DbType="Int NOT NULL")]
        [DataMember(Order=2)]
        public int ProviderID
        {
            get
            {
                return this._ProviderID;
            }
            set
            {
                if ((this._ProviderID != value))
                {
                    // With the provider reference loaded or assigned, the key can only move by
                    // assigning EventProvider, so a direct change throws.
                    if (this._EventProvider.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._ProviderID = value;
                    this.SendPropertyChanged("ProviderID");
                }
            }
        }
        
        /// <summary>
        /// Declared non-null by both the column type and CanBeNull; the setter itself does not
        /// reject null.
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayName", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [DataMember(Order=4)]
        public string DisplayName
        {
            get
            {
                return this._DisplayName;
            }
            set
            {
                if ((this._DisplayName != value))
                {
                    this.SendPropertyChanging();
                    this._DisplayName = value;
                    this.SendPropertyChanged("DisplayName");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
        [DataMember(Order=5)]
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
        /// Joined on ID = EventTypeParameter.TypeID. Unlike the provider reference this is a
        /// DataMember, so loaded parameters travel with the type; EmitDefaultValue=false drops it
        /// when the getter yields null.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventType_EventTypeParameter", Storage="_EventTypeParameters", ThisKey="ID", OtherKey="TypeID")]
        [DataMember(EmitDefaultValue=false, Order=6)]
        public EntitySet<EventTypeParameter> EventTypeParameters
        {
            get
            {
                // During serialization an unloaded set is reported as null, so the serializer
                // writes nothing instead of enumerating it, which would run a deferred load.
                // Outside serialization the live set is returned.
                if ((this.serializing && (this._EventTypeParameters.HasLoadedOrAssignedValues == false)))
                {
                    return null;
                }
                return this._EventTypeParameters;
            }
            set
            {
                // Assign fills the existing set rather than swapping the instance, so the attach
                // and detach callbacks stay attached.
                this._EventTypeParameters.Assign(value);
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventProvider_EventType", Storage="_EventProvider", ThisKey="ProviderID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
        public EventProvider EventProvider
        {
            get
            {
                return this._EventProvider.Entity;
            }
            set
            {
                EventProvider previousValue = this._EventProvider.Entity;
                // Runs when the provider differs, or on the first assignment even of an equal
                // value so the reference gets marked as assigned.
                if (((previousValue != value) 
                            || (this._EventProvider.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // Clearing first means a callback from the old provider's collection that
                        // sets this reference to null finds it already null and returns.
                        this._EventProvider.Entity = null;
                        previousValue.EventTypes.Remove(this);
                    }
                    this._EventProvider.Entity = value;
                    if ((value != null))
                    {
                        value.EventTypes.Add(this);
                        // Provider 7 gives ProviderID 7; clearing the provider resets it to 0.
                        this._ProviderID = value.ID;
                    }
                    else
                    {
                        this._ProviderID = default(int);
                    }
                    this.SendPropertyChanged("EventProvider");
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
        /// Called by the EntitySet when a parameter is added; pointing the parameter back here
        /// makes its TypeID follow this ID.
        /// </summary>
        private void attach_EventTypeParameters(EventTypeParameter entity)
        {
            this.SendPropertyChanging();
            entity.EventType = this;
        }
        
        /// <summary>
        /// Called when a parameter is removed; setting its EventType to null resets its TypeID to
        /// 0, and the DeleteOnNull on that association marks the parameter row for deletion at
        /// submit.
        /// </summary>
        private void detach_EventTypeParameters(EventTypeParameter entity)
        {
            this.SendPropertyChanging();
            entity.EventType = null;
        }
        private void Initialize()
        {
            // The collection must exist with these callbacks before any add, remove or Assign.
            this._EventTypeParameters = new EntitySet<EventTypeParameter>(new Action<EventTypeParameter>(this.attach_EventTypeParameters), new Action<EventTypeParameter>(this.detach_EventTypeParameters));
            this._EventProvider = default(EntityRef<EventProvider>);
        }

        /// <summary>
        /// The deserializer skips the constructor, so without this the collection field would be
        /// null when EventTypeParameters is filled.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing()]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

        [System.Runtime.Serialization.OnSerializing()]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            this.serializing = true;
        }

        /// <summary>
        /// Clears the flag so normal reads return the live collection again.
        /// </summary>
        [System.Runtime.Serialization.OnSerialized()]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            this.serializing = false;
        }
    }
}
