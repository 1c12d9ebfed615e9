/*
 * Maps the dbo.ITMEvents table for LINQ to SQL: ITMDataContext wraps a database connection and
 * exposes the table, and the ITMEvent entity holds one row with a column attribute on each
 * property. When rows are read, values go straight into the private fields named by each column's
 * Storage setting. Changes made through the property setters raise PropertyChanging and
 * PropertyChanged, which lets the context record which rows to update on SubmitChanges.
 */
namespace Evtaria.Modules.ITMConnector.Data
{
    using System.ComponentModel;
    using System.Data;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    using Evtaria.DataAccess.EA;
    using SqlServerStandIn;

    [Database(Name="MMEA_Dev")]
    public class ITMDataContext : DataContext
    {
        /// <summary>
        /// Shared by the first three constructors, so attribute mapping metadata is built once for
        /// all of them; the last two constructors take their own mapping source, whose parameter
        /// hides this field.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();

        /// <summary>
        /// Reads the connection string from the module's settings each time a context is built.
        /// </summary>
        public ITMDataContext()
            : base(new SqlServerConnection(Evtaria.Modules.ITMConnector.Properties.Settings.Default.MMEAConnectionString), mappingSource)
        {
        }

        public ITMDataContext(string connection)
            : base(new SqlServerConnection(connection), mappingSource)
        {
        }

        /// <summary>
        /// Takes an existing connection object instead of a connection string.
        /// </summary>
        public ITMDataContext(IDbConnection connection)
            : base(connection, mappingSource)
        {
        }

        public ITMDataContext(string connection, MappingSource mappingSource)
            : base(new SqlServerConnection(connection), mappingSource)
        {
        }

        public ITMDataContext(IDbConnection connection, MappingSource mappingSource)
            : base(connection, mappingSource)
        {
        }

        /// <summary>
        /// GetTable returns the context's table for ITMEvent; queries on it are translated to SQL
        /// against dbo.ITMEvents, and entities added through it are written on SubmitChanges.
        /// </summary>
        public Table<ITMEvent> ITMEvents
        {
            get
            {
                return this.GetTable<ITMEvent>();
            }
        }
    }

    [Table(Name = "dbo.ITMEvents")]
    public class ITMEvent : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared args object with an empty property name is passed for every PropertyChanging
        /// event, so the event says only that some property of this row is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        private string _ID;

        private string _ServiceName;

        private string _SituationName;

        private string _SituationOriginnode;

        private string _SituationNode;

        private string _SituationDisplayItem;

        private long _SituationTimestamp;

        private System.DateTime _InsertTimestamp;

        private byte _EventType;

        private byte _LifeCycleState;

        public ITMEvent()
        {
        }

        /// <summary>
        /// The primary key, which LINQ to SQL uses to identify rows for updates and deletes. At 36
        /// characters it holds a GUID string such as the one InsertDummyRow creates.
        /// </summary>
        [Column(Storage="_ID", DbType="NVarChar(36) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
        public string ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                // This pattern repeats on every property: an equal value raises nothing, so no
                // update is queued. Otherwise PropertyChanging fires before the field changes,
                // letting the context keep the original values, and PropertyChanged reports the
                // new one.
                if ((this._ID != value))
                {
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                }
            }
        }

        [Column(Storage="_ServiceName", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
        public string ServiceName
        {
            get
            {
                return this._ServiceName;
            }
            set
            {
                if ((this._ServiceName != value))
                {
                    this.SendPropertyChanging();
                    this._ServiceName = value;
                    this.SendPropertyChanged("ServiceName");
                }
            }
        }

        /// <summary>
        /// Nullable, unlike ServiceName; a null here together with a null origin node marks a
        /// service's dummy row.
        /// </summary>
        [Column(Storage="_SituationName", DbType="NVarChar(MAX)")]
        public string SituationName
        {
            get
            {
                return this._SituationName;
            }
            set
            {
                if ((this._SituationName != value))
                {
                    this.SendPropertyChanging();
                    this._SituationName = value;
                    this.SendPropertyChanged("SituationName");
                }
            }
        }

        [Column(Storage="_SituationOriginnode", DbType="NVarChar(MAX)")]
        public string SituationOriginnode
        {
            get
            {
                return this._SituationOriginnode;
            }
            set
            {
                if ((this._SituationOriginnode != value))
                {
                    this.SendPropertyChanging();
                    this._SituationOriginnode = value;
                    this.SendPropertyChanged("SituationOriginnode");
                }
            }
        }

        [Column(Storage="_SituationNode", DbType="NVarChar(MAX)")]
        public string SituationNode
        {
            get
            {
                return this._SituationNode;
            }
            set
            {
                if ((this._SituationNode != value))
                {
                    this.SendPropertyChanging();
                    this._SituationNode = value;
                    this.SendPropertyChanged("SituationNode");
                }
            }
        }

        [Column(Storage="_SituationDisplayItem", DbType="NVarChar(MAX)")]
        public string SituationDisplayItem
        {
            get
            {
                return this._SituationDisplayItem;
            }
            set
            {
                if ((this._SituationDisplayItem != value))
                {
                    this.SendPropertyChanging();
                    this._SituationDisplayItem = value;
                    this.SendPropertyChanged("SituationDisplayItem");
                }
            }
        }

        /// <summary>
        /// Stored as BigInt; InsertDummyRow starts it at 0 and the update methods overwrite it.
        /// </summary>
        [Column(Storage="_SituationTimestamp", DbType="BigInt NOT NULL")]
        public long SituationTimestamp
        {
            get
            {
                return this._SituationTimestamp;
            }
            set
            {
                if ((this._SituationTimestamp != value))
                {
                    this.SendPropertyChanging();
                    this._SituationTimestamp = value;
                    this.SendPropertyChanged("SituationTimestamp");
                }
            }
        }

        /// <summary>
        /// A SQL DateTime keeps no time zone; the data manager writes UtcNow-based values and
        /// compares them against DateTime.UtcNow.
        /// </summary>
        [Column(Storage="_InsertTimestamp", DbType="DateTime NOT NULL")]
        public System.DateTime InsertTimestamp
        {
            get
            {
                return this._InsertTimestamp;
            }
            set
            {
                if ((this._InsertTimestamp != value))
                {
                    this.SendPropertyChanging();
                    this._InsertTimestamp = value;
                    this.SendPropertyChanged("InsertTimestamp");
                }
            }
        }

        /// <summary>
        /// TinyInt maps to byte, so values range from 0 to 255; the Core model exposes them as int.
        /// </summary>
        [Column(Storage="_EventType", DbType="TinyInt NOT NULL")]
        public byte EventType
        {
            get
            {
                return this._EventType;
            }
            set
            {
                if ((this._EventType != value))
                {
                    this.SendPropertyChanging();
                    this._EventType = value;
                    this.SendPropertyChanged("EventType");
                }
            }
        }

        [Column(Storage="_LifeCycleState", DbType="TinyInt NOT NULL")]
        public byte LifeCycleState
        {
            get
            {
                return this._LifeCycleState;
            }
            set
            {
                if ((this._LifeCycleState != value))
                {
                    this.SendPropertyChanging();
                    this._LifeCycleState = value;
                    this.SendPropertyChanged("LifeCycleState");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called before each field assignment; with no subscriber nothing is raised.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Builds a new args object on each call, carrying the changed property's name.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
