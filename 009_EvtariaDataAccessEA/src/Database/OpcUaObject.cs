/*
 * Maps one row of dbo.OpcUaObjects to an object that a LINQ to SQL DataContext can load, track and
 * insert, and that DataContractSerializer can serialize. It follows the same pattern as OpcUaNode.
 * Private fields are named as column Storage. Setters raise PropertyChanging, write the field,
 * then raise PropertyChanged, but only on a real change. An Initialize hook with an empty body
 * runs from both the constructor and the OnDeserializing callback. The class declares no
 * association members, so nothing here links an object row to other rows.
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
    /// The Table name ties this type to its table, and DataContract limits serialization to the
    /// properties marked DataMember.
    /// </summary>
    [Table(Name="dbo.OpcUaObjects")]
    [DataContract()]
    public class OpcUaObject : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// A single shared args instance with an empty name serves every PropertyChanging raise, so
        /// handlers learn which property changed only from PropertyChanged.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _ID;

        /// <summary>
        /// ObjectType, ObjectName, Namespace and NodeId all map to NOT NULL columns yet start as
        /// null, so each has to be set before an insert succeeds.
        /// </summary>
        private string _ObjectType;

        private string _ObjectName;

        private string _Namespace;

        private int _NodeIdType;

        private string _NodeId;

        private System.Nullable<System.Guid> _ModuleServiceGuid;

        private int _Options;

        /// <summary>
        /// The only nullable string column in this class, so leaving it null is valid on insert.
        /// </summary>
        private string _ObjectKey;

        /// <summary>
        /// Shares Initialize with deserialization, so both creation paths get the same setup.
        /// </summary>
        public OpcUaObject()
        {
            this.Initialize();
        }

        /// <summary>
        /// Filled by the database on insert and synced back into _ID (AutoSync.OnInsert). Until
        /// then a new object reports 0.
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
                // Equal values skip both events; only a different number notifies listeners.
                if ((this._ID != value))
                {
                    // Raised before the write so that a tracking DataContext can keep the original
                    // value.
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                }
            }
        }

        [Column(Storage="_ObjectType", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [DataMember(Order=2)]
        public string ObjectType
        {
            get
            {
                return this._ObjectType;
            }
            set
            {
                // Ordinal string comparison, so "Pump" to "pump" counts as a change, while
                // reassigning the same text does not.
                if ((this._ObjectType != value))
                {
                    this.SendPropertyChanging();
                    this._ObjectType = value;
                    this.SendPropertyChanged("ObjectType");
                }
            }
        }

        [Column(Storage="_ObjectName", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [DataMember(Order=3)]
        public string ObjectName
        {
            get
            {
                return this._ObjectName;
            }
            set
            {
                if ((this._ObjectName != value))
                {
                    this.SendPropertyChanging();
                    this._ObjectName = value;
                    this.SendPropertyChanged("ObjectName");
                }
            }
        }

        [Column(Storage="_Namespace", DbType="NVarChar(2048) NOT NULL", CanBeNull=false)]
        [DataMember(Order=4)]
        public string Namespace
        {
            get
            {
                return this._Namespace;
            }
            set
            {
                if ((this._Namespace != value))
                {
                    this.SendPropertyChanging();
                    this._Namespace = value;
                    this.SendPropertyChanged("Namespace");
                }
            }
        }

        [Column(Storage="_NodeIdType", DbType="Int NOT NULL")]
        [DataMember(Order=5)]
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
        [DataMember(Order=6)]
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

        [Column(Storage="_ModuleServiceGuid", DbType="UniqueIdentifier")]
        [DataMember(Order=7)]
        public System.Nullable<System.Guid> ModuleServiceGuid
        {
            get
            {
                return this._ModuleServiceGuid;
            }
            set
            {
                // Lifted comparison: null to null is no change, and null to any Guid, Guid.Empty
                // included, is a change.
                if ((this._ModuleServiceGuid != value))
                {
                    this.SendPropertyChanging();
                    this._ModuleServiceGuid = value;
                    this.SendPropertyChanged("ModuleServiceGuid");
                }
            }
        }

        [Column(Storage="_Options", DbType="Int NOT NULL")]
        [DataMember(Order=8)]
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
        /// NVarChar(1024) allows up to 1024 characters. As DataMember 9 this is the last member
        /// serialized.
        /// </summary>
        [Column(Storage="_ObjectKey", DbType="NVarChar(1024)")]
        [DataMember(Order=9)]
        public string ObjectKey
        {
            get
            {
                return this._ObjectKey;
            }
            set
            {
                if ((this._ObjectKey != value))
                {
                    this.SendPropertyChanging();
                    this._ObjectKey = value;
                    this.SendPropertyChanged("ObjectKey");
                }
            }
        }

        /// <summary>
        /// Raised by a setter before it stores a new value, always with an empty property name.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                // Every raise passes the same shared args object; nothing is allocated per change.
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                // Builds fresh args carrying the property name on each change.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Empty body, so fields keep their type defaults after construction or deserialization.
        /// </summary>
        private void Initialize()
        {
        }

        /// <summary>
        /// DataContractSerializer skips constructors, so this callback is what runs Initialize on a
        /// deserialized instance, before its members are read.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializing()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
        {
            this.Initialize();
        }
    }
}
