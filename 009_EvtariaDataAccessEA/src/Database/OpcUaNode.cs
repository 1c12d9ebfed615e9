/*
 * Maps one row of the dbo.OpcUaNodes table to an object that a LINQ to SQL DataContext can load,
 * track and insert, and that DataContractSerializer can serialize. Each public property reads and
 * writes a private backing field. The Column attributes name that field as Storage, so rows loaded
 * by a DataContext fill the fields directly, while code that assigns a property goes through the
 * setter. A setter that sees a different value raises PropertyChanging, stores the value, then
 * raises PropertyChanged with the property's name. The constructor and the OnDeserializing
 * callback both run Initialize, whose body is empty.
 */
namespace Evtaria.DataAccess.EA.Database
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Data;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// The Table name decides which table a DataContext reads and writes for this type.
    /// DataContract together with DataMember on each property means only those properties are
    /// serialized; the private fields carry no DataMember and are not written on their own.
    /// </summary>
    [Table(Name="dbo.OpcUaNodes")]
    [DataContract()]
    public class OpcUaNode : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// A single shared instance with an empty property name goes to every PropertyChanging
        /// handler. No allocation happens per change, but handlers cannot tell from it which
        /// property is about to change; the name arrives only with the later PropertyChanged.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Stays 0 on a new object until the database assigns the identity value on insert.
        /// </summary>
        private int _ID;

        /// <summary>
        /// Null on a new object even though the column is NOT NULL, so a caller has to set this and
        /// NodeId before the row is inserted, or the database rejects the insert.
        /// </summary>
        private string _Namespace;

        private int _NodeIdType;

        private string _NodeId;

        /// <summary>
        /// Nullable because the Float column allows NULL. Null means no stored value, which is
        /// distinct from 0.0.
        /// </summary>
        private System.Nullable<double> _Deadband;

        private System.Nullable<int> _DeadbandType;

        private bool _GenerateEvents;

        private string _AlertCondition;

        private string _ResetCondition;

        private string _EventParameter;

        private string _EventGroup;

        private string _Object;

        private string _ObjectType;

        private string _ObjectProperty;

        /// <summary>
        /// An Int NOT NULL column with no nullable wrapper, so a new object writes 0 here unless
        /// the property is set; the same holds for NodeIdType and Options.
        /// </summary>
        private int _SynchOptions;

        private System.Nullable<System.Guid> _ModuleServiceGuid;

        private int _Options;

        /// <summary>
        /// Runs the same Initialize hook as deserialization, so any default placed there applies to
        /// both ways an instance is created.
        /// </summary>
        public OpcUaNode()
        {
            this.Initialize();
        }

        /// <summary>
        /// IsDbGenerated with AutoSync.OnInsert means the DataContext sends no value for this
        /// column on insert and reads the identity the database created back into _ID. As the
        /// primary key, it is what the DataContext uses to tell tracked rows apart.
        /// </summary>
        [Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        [DataMember(Order=1)]
        public int ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                // The guard skips both events when the value is unchanged. For example, setting ID
                // to 5 while it already holds 5 raises nothing.
                if ((this._ID != value))
                {
                    // PropertyChanging has to fire before the field is written, because a
                    // change-tracking DataContext takes its copy of the original values when this
                    // event arrives. Firing it after the write would hand the tracker the new
                    // value as the original.
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// CanBeNull=false matches the NOT NULL column, and NVarChar(2048) limits the stored text
        /// to 2048 characters.
        /// </summary>
        [Column(Storage="_Namespace", DbType="NVarChar(2048) NOT NULL", CanBeNull=false)]
        [DataMember(Order=2)]
        public string Namespace
        {
            get
            {
                return this._Namespace;
            }
            set
            {
                // String != compares contents ordinally. Assigning an equal string from another
                // source raises no events, while a change only in letter case, such as "ns" to
                // "NS", raises both.
                if ((this._Namespace != value))
                {
                    this.SendPropertyChanging();
                    this._Namespace = value;
                    this.SendPropertyChanged("Namespace");
                }
            }
        }

        [Column(Storage="_NodeIdType", DbType="Int NOT NULL")]
        [DataMember(Order=3)]
        public int NodeIdType
        {
            get
            {
                return this._NodeIdType;
            }
            set
            {
                if ((this._NodeIdType != value))
                {
                    this.SendPropertyChanging();
                    this._NodeIdType = value;
                    this.SendPropertyChanged("NodeIdType");
                }
            }
        }

        [Column(Storage="_NodeId", DbType="NVarChar(1024) NOT NULL", CanBeNull=false)]
        [DataMember(Order=4)]
        public string NodeId
        {
            get
            {
                return this._NodeId;
            }
            set
            {
                if ((this._NodeId != value))
                {
                    this.SendPropertyChanging();
                    this._NodeId = value;
                    this.SendPropertyChanged("NodeId");
                }
            }
        }

        [Column(Storage="_Deadband", DbType="Float")]
        [DataMember(Order=5)]
        public System.Nullable<double> Deadband
        {
            get
            {
                return this._Deadband;
            }
            set
            {
                // The lifted != on Nullable<double> treats two nulls as equal and null versus any
                // number as different, so going from null to 0.5 raises both events. NaN never
                // equals itself, so assigning NaN over NaN raises both events again each time.
                if ((this._Deadband != value))
                {
                    this.SendPropertyChanging();
                    this._Deadband = value;
                    this.SendPropertyChanged("Deadband");
                }
            }
        }

        [Column(Storage="_DeadbandType", DbType="Int")]
        [DataMember(Order=6)]
        public System.Nullable<int> DeadbandType
        {
            get
            {
                return this._DeadbandType;
            }
            set
            {
                if ((this._DeadbandType != value))
                {
                    this.SendPropertyChanging();
                    this._DeadbandType = value;
                    this.SendPropertyChanged("DeadbandType");
                }
            }
        }

        /// <summary>
        /// Bit NOT NULL maps to a plain bool, so a new object stores false here unless the property
        /// is set.
        /// </summary>
        [Column(Storage="_GenerateEvents", DbType="Bit NOT NULL")]
        [DataMember(Order=7)]
        public bool GenerateEvents
        {
            get
            {
                return this._GenerateEvents;
            }
            set
            {
                if ((this._GenerateEvents != value))
                {
                    this.SendPropertyChanging();
                    this._GenerateEvents = value;
                    this.SendPropertyChanged("GenerateEvents");
                }
            }
        }

        /// <summary>
        /// Like the six string columns after it, this is a nullable NVarChar(255), so null is a
        /// valid stored value and the setter accepts it like any other.
        /// </summary>
        [Column(Storage="_AlertCondition", DbType="NVarChar(255)")]
        [DataMember(Order=8)]
        public string AlertCondition
        {
            get
            {
                return this._AlertCondition;
            }
            set
            {
                if ((this._AlertCondition != value))
                {
                    this.SendPropertyChanging();
                    this._AlertCondition = value;
                    this.SendPropertyChanged("AlertCondition");
                }
            }
        }

        [Column(Storage="_ResetCondition", DbType="NVarChar(255)")]
        [DataMember(Order=9)]
        public string ResetCondition
        {
            get
            {
                return this._ResetCondition;
            }
            set
            {
                if ((this._ResetCondition != value))
                {
                    this.SendPropertyChanging();
                    this._ResetCondition = value;
                    this.SendPropertyChanged("ResetCondition");
                }
            }
        }

        [Column(Storage="_EventParameter", DbType="NVarChar(255)")]
        [DataMember(Order=10)]
        public string EventParameter
        {
            get
            {
                return this._EventParameter;
            }
            set
            {
                if ((this._EventParameter != value))
                {
                    this.SendPropertyChanging();
                    this._EventParameter = value;
                    this.SendPropertyChanged("EventParameter");
                }
            }
        }

        [Column(Storage="_EventGroup", DbType="NVarChar(255)")]
        [DataMember(Order=11)]
        public string EventGroup
        {
            get
            {
                return this._EventGroup;
            }
            set
            {
                if ((this._EventGroup != value))
                {
                    this.SendPropertyChanging();
                    this._EventGroup = value;
                    this.SendPropertyChanged("EventGroup");
                }
            }
        }

        [Column(Storage="_Object", DbType="NVarChar(255)")]
        [DataMember(Order=12)]
        public string Object
        {
            get
            {
                return this._Object;
            }
            set
            {
                if ((this._Object != value))
                {
                    this.SendPropertyChanging();
                    this._Object = value;
                    this.SendPropertyChanged("Object");
                }
            }
        }

        [Column(Storage="_ObjectType", DbType="NVarChar(255)")]
        [DataMember(Order=13)]
        public string ObjectType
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

        [Column(Storage="_ObjectProperty", DbType="NVarChar(255)")]
        [DataMember(Order=14)]
        public string ObjectProperty
        {
            get
            {
                return this._ObjectProperty;
            }
            set
            {
                if ((this._ObjectProperty != value))
                {
                    this.SendPropertyChanging();
                    this._ObjectProperty = value;
                    this.SendPropertyChanged("ObjectProperty");
                }
            }
        }

        [Column(Storage="_SynchOptions", DbType="Int NOT NULL")]
        [DataMember(Order=15)]
        public int SynchOptions
        {
            get
            {
                return this._SynchOptions;
            }
            set
            {
                if ((this._SynchOptions != value))
                {
                    this.SendPropertyChanging();
                    this._SynchOptions = value;
                    this.SendPropertyChanged("SynchOptions");
                }
            }
        }

        /// <summary>
        /// Null maps to a NULL UniqueIdentifier. The setter compares with the same lifted rules as
        /// Deadband, so going from null to Guid.Empty counts as a change and raises both events.
        /// </summary>
        [Column(Storage="_ModuleServiceGuid", DbType="UniqueIdentifier")]
        [DataMember(Order=16)]
        public System.Nullable<System.Guid> ModuleServiceGuid
        {
            get
            {
                return this._ModuleServiceGuid;
            }
            set
            {
                if ((this._ModuleServiceGuid != value))
                {
                    this.SendPropertyChanging();
                    this._ModuleServiceGuid = value;
                    this.SendPropertyChanged("ModuleServiceGuid");
                }
            }
        }

        /// <summary>
        /// DataMember orders run from 1 to 17 in property order, and the serializer writes members
        /// in that order, so renumbering them changes the serialized layout that readers of the
        /// data expect.
        /// </summary>
        [Column(Storage="_Options", DbType="Int NOT NULL")]
        [DataMember(Order=17)]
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
        /// Every setter that sees a real change raises this event first and PropertyChanged after
        /// the write, on the thread that assigned the property.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual, so a derived class can extend notification. With no handler attached, the call
        /// does nothing.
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
                // Unlike the changing event, this allocates new args carrying the property name,
                // so handlers can tell which property changed.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Shared setup point for construction and deserialization. Its body is empty, so every
        /// field starts at its type default: 0, false or null.
        /// </summary>
        private void Initialize()
        {
        }

        /// <summary>
        /// DataContractSerializer creates objects without running the constructor. This callback
        /// runs before members are read from the stream, and it is the only path by which
        /// Initialize reaches a deserialized instance. EditorBrowsable Never hides it from code
        /// completion.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializing()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
        {
            this.Initialize();
        }
    }
}
