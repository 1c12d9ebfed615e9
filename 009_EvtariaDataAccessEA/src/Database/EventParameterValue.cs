/*
 * Maps one row of dbo.EventParameterValues to an object that LINQ to SQL can track and
 * DataContractSerializer can transfer. Each column setter returns at once on an unchanged value.
 * Otherwise it runs its partial Changing hook, raises PropertyChanging, stores the field, raises
 * PropertyChanged with the property name and runs the Changed hook, in that order. The
 * EventParameter reference and the ParameterID key share state: once the reference has been loaded
 * or assigned, the key can change only through the reference. The reference setter also keeps the
 * parent's EventParameterValues collection in step. Initialize runs on construction and again
 * before deserialization, so the reference starts empty either way.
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
    
    
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.EventParameterValues")]
    [DataContract]
    public partial class EventParameterValue : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// Shared by every instance and reused for each PropertyChanging raise, so no argument
        /// object is allocated per change. It carries String.Empty rather than the name of the
        /// property about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _ID;
        
        private int _ParameterID;
        
        private string _Value;
        
        private int _Options;
        
        /// <summary>
        /// Holds the parent EventParameter, which may stay deferred until first read when the
        /// object came from a DataContext. ParameterID is the column that stores its key.
        /// </summary>
        private EntityRef<EventParameter> _EventParameter;
        
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnIDChanging(int value);
    partial void OnIDChanged();
    partial void OnParameterIDChanging(int value);
    partial void OnParameterIDChanged();
    partial void OnValueChanging(string value);
    partial void OnValueChanged();
    partial void OnOptionsChanging(int value);
    partial void OnOptionsChanged();
    #endregion

        public EventParameterValue()
        {
            // Both construction paths go through Initialize, so any setup added there also applies
            // to deserialized objects.
            this.Initialize();
        }

        /// <summary>
        /// The database assigns this identity value on insert, and AutoSync.OnInsert copies it back
        /// after SubmitChanges, so a new object reads 0 until then.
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
                // Assigning the current value returns without raising either event, so the change
                // tracker does not see the object as modified.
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParameterID", DbType="Int NOT NULL")]
        [DataMember(Order=2)]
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
                    // Once the EventParameter reference has been read or assigned, a direct key
                    // change throws, so the key and the reference can't disagree; set
                    // EventParameter instead, which writes the key itself. Assigning the key it
                    // already holds still passes, because the equality check comes first.
                    if (this._EventParameter.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.OnParameterIDChanging(value);
                    this.SendPropertyChanging();
                    this._ParameterID = value;
                    this.SendPropertyChanged("ParameterID");
                    this.OnParameterIDChanged();
                }
            }
        }
        
        /// <summary>
        /// The 255-character and NOT NULL limits come from the mapping; this setter stores whatever
        /// string it is given.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Value", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [DataMember(Order=3)]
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
                    this.OnValueChanging(value);
                    this.SendPropertyChanging();
                    this._Value = value;
                    this.SendPropertyChanged("Value");
                    this.OnValueChanged();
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
                    this.OnOptionsChanging(value);
                    this.SendPropertyChanging();
                    this._Options = value;
                    this.SendPropertyChanged("Options");
                    this.OnOptionsChanged();
                }
            }
        }

        /// <summary>
        /// Not a DataMember, so the parent object is not serialized with this one; only ParameterID
        /// travels. DeleteOnNull makes LINQ to SQL delete this row at SubmitChanges when the
        /// reference is set to null.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventParameter_EventParameterValue", Storage="_EventParameter", ThisKey="ParameterID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
        public EventParameter EventParameter
        {
            get
            {
                return this._EventParameter.Entity;
            }
            set
            {
                EventParameter previousValue = this._EventParameter.Entity;
                // Re-assigning the same parent is a no-op, except when the reference has never
                // been loaded or assigned. In that case even assigning null goes through and marks
                // the reference as assigned, and from then on ParameterID can change only through
                // this property.
                if (((previousValue != value) 
                            || (this._EventParameter.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The reference is cleared before the old parent's collection drops this
                        // object. Any callback from that collection that sets this property to
                        // null then finds the reference already null and assigned, and returns at
                        // once.
                        this._EventParameter.Entity = null;
                        previousValue.EventParameterValues.Remove(this);
                    }
                    // The new parent is stored before it is asked to add this object, so a
                    // callback that assigns this property back with the same parent sees no change
                    // and does not recurse.
                    this._EventParameter.Entity = value;
                    if ((value != null))
                    {
                        value.EventParameterValues.Add(this);
                        // Writes the field, not the ParameterID property, so the foreign-key guard
                        // does not throw and no separate ParameterID event is raised. For example,
                        // a parent with ID 12 leaves ParameterID at 12.
                        this._ParameterID = value.ID;
                    }
                    else
                    {
                        // Clearing the parent leaves ParameterID at 0, the int default, until a
                        // new parent is assigned.
                        this._ParameterID = default(int);
                    }
                    this.SendPropertyChanged("EventParameter");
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
            // Resets the reference to an empty, unloaded EntityRef, then runs the partial
            // OnCreated hook if one is implemented.
            this._EventParameter = default(EntityRef<EventParameter>);
            OnCreated();
        }
        
        /// <summary>
        /// DataContractSerializer does not run the constructor, so this callback does the same
        /// setup. The serializer invokes it before filling the data members.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
#pragma warning restore 1591
