/*
 * Maps a row of dbo.EventTypeParameters, tying a parameter ID and options to the EventType named
 * by TypeID. Setters raise PropertyChanging and PropertyChanged around each real change, and
 * TypeID is kept in step with the EventType reference. The reference setter and EventType's attach
 * and detach handlers call each other, so assigning either side updates both the reference and the
 * parent's EventTypeParameters collection.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Database
{
    [Table(Name="dbo.EventTypeParameters")]
    [DataContractAttribute]
    public class EventTypeParameter : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _ID;
        
        private int _TypeID;
        
        private int _ParameterID;
        
        private int _Options;
        
        /// <summary>
        /// Not a DataMember, so only TypeID is serialized; after deserialization it starts empty.
        /// </summary>
        private EntityRef<EventType> _EventType;
        public EventTypeParameter()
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TypeID", DbType="Int NOT NULL")]
        [DataMember(Order=2)]
        public int TypeID
        {
            get
            {
                return this._TypeID;
            }
            set
            {
                if ((this._TypeID != value))
                {
                    // Direct edits to TypeID are allowed only while the EventType reference is
                    // untouched; afterwards the key moves only through the EventType property.
                    if (this._EventType.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._TypeID = value;
                    this.SendPropertyChanged("TypeID");
                }
            }
        }
        
        /// <summary>
        /// Plain integer column with no association in this class, so nothing guards or derives it.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParameterID", DbType="Int NOT NULL")]
        [DataMember(Order=3)]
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
                    this.SendPropertyChanging();
                    this._ParameterID = value;
                    this.SendPropertyChanged("ParameterID");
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
        /// Joined on TypeID = EventType.ID; DeleteOnNull marks this row for deletion when the
        /// reference is set to null and changes are submitted.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventType_EventTypeParameter", Storage="_EventType", ThisKey="TypeID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
        public EventType EventType
        {
            get
            {
                return this._EventType.Entity;
            }
            set
            {
                EventType previousValue = this._EventType.Entity;
                if (((previousValue != value) 
                            || (this._EventType.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // Moving from type A to B: the reference is cleared, then removal from A's
                        // collection runs detach, which sets EventType to null; that nested call
                        // sees null equal to null on an assigned reference and returns.
                        this._EventType.Entity = null;
                        previousValue.EventTypeParameters.Remove(this);
                    }
                    this._EventType.Entity = value;
                    if ((value != null))
                    {
                        // Adding to B's collection runs attach, which sets EventType to B; the
                        // nested call sees B equal to B and returns, ending the chain. TypeID then
                        // takes B's ID, or 0 if no type.
                        value.EventTypeParameters.Add(this);
                        this._TypeID = value.ID;
                    }
                    else
                    {
                        this._TypeID = default(int);
                    }
                    this.SendPropertyChanged("EventType");
                }
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Fires before each write with the shared empty-name argument.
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
            this._EventType = default(EntityRef<EventType>);
        }

        /// <summary>
        /// The constructor is not run on deserialization, so the reference is reset here first.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
