/*
 * Maps one row of dbo.OpcUaObjectDefaultProperties to an object that a LINQ to SQL DataContext can
 * load, track and insert, and that DataContractSerializer can serialize. Each row pairs an
 * ObjectType with a Property name and holds the numeric, flag and text settings stored for that
 * pair. It uses the same notification pattern as the other entities here. Setters compare the new
 * value with the field and, only on a difference, raise PropertyChanging, write the field, then
 * raise PropertyChanged with the name. Loading through the Storage fields bypasses the setters.
 * Initialize, with an empty body, runs from both the constructor and the OnDeserializing callback.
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
    /// The Table attribute binds this type to its table; the DataContract attribute restricts
    /// serialization to the twelve DataMember properties.
    /// </summary>
    [Table(Name="dbo.OpcUaObjectDefaultProperties")]
    [DataContract()]
    public class OpcUaObjectDefaultProperty : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared empty-name args for every PropertyChanging raise, created once per type rather
        /// than per change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Zero until the database assigns the identity on insert.
        /// </summary>
        private int _ID;

        /// <summary>
        /// ObjectType and Property are the two NOT NULL strings. A new object holds null in both,
        /// so both have to be set before the row can be inserted.
        /// </summary>
        private string _ObjectType;

        private string _Property;

        /// <summary>
        /// Null stands for a NULL Float column, which is distinct from 0.0.
        /// </summary>
        private System.Nullable<double> _Deadband;

        private System.Nullable<int> _DeadbandType;

        private bool _GenerateEvents;

        private string _AlertCondition;

        private string _ResetCondition;

        private string _EventParameter;

        private string _EventGroup;

        /// <summary>
        /// A plain bool for a Bit NOT NULL column, so a new object stores false unless the property
        /// is set; the same holds for GenerateEvents.
        /// </summary>
        private bool _Ignore;

        private int _Options;

        /// <summary>
        /// Runs the same Initialize as deserialization so both creation paths match.
        /// </summary>
        public OpcUaObjectDefaultProperty()
        {
            this.Initialize();
        }

        /// <summary>
        /// As the primary key and a database-generated identity, the DataContext leaves this column
        /// out of the insert and copies the new value back into _ID afterwards.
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
                // Reassigning the current value raises no events at all.
                if ((this._ID != value))
                {
                    // Comes before the write so that a change-tracking DataContext can capture the
                    // original value.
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
                if ((this._ObjectType != value))
                {
                    this.SendPropertyChanging();
                    this._ObjectType = value;
                    this.SendPropertyChanged("ObjectType");
                }
            }
        }

        [Column(Storage="_Property", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [DataMember(Order=3)]
        public string Property
        {
            get
            {
                return this._Property;
            }
            set
            {
                // Ordinal comparison on strings, so "Value" to "value" raises both events, but
                // reassigning equal text raises none.
                if ((this._Property != value))
                {
                    this.SendPropertyChanging();
                    this._Property = value;
                    this.SendPropertyChanged("Property");
                }
            }
        }

        [Column(Storage="_Deadband", DbType="Float")]
        [DataMember(Order=4)]
        public System.Nullable<double> Deadband
        {
            get
            {
                return this._Deadband;
            }
            set
            {
                // Lifted != on Nullable<double>: null versus null is equal, so nothing fires, and
                // null versus 1.0 is a change. NaN compared with NaN is never equal, so assigning
                // NaN twice raises both events each time.
                if ((this._Deadband != value))
                {
                    this.SendPropertyChanging();
                    this._Deadband = value;
                    this.SendPropertyChanged("Deadband");
                }
            }
        }

        [Column(Storage="_DeadbandType", DbType="Int")]
        [DataMember(Order=5)]
        public System.Nullable<int> DeadbandType
        {
            get
            {
                return this._DeadbandType;
            }
            set
            {
                // Same lifted rule for Nullable<int>: going from 2 to null is a change, and null
                // to null is not.
                if ((this._DeadbandType != value))
                {
                    this.SendPropertyChanging();
                    this._DeadbandType = value;
                    this.SendPropertyChanged("DeadbandType");
                }
            }
        }

        [Column(Storage="_GenerateEvents", DbType="Bit NOT NULL")]
        [DataMember(Order=6)]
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
        /// This and the next three text properties are nullable NVarChar(255), so null is a valid
        /// stored value.
        /// </summary>
        [Column(Storage="_AlertCondition", DbType="NVarChar(255)")]
        [DataMember(Order=7)]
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
        [DataMember(Order=8)]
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
        [DataMember(Order=9)]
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
        [DataMember(Order=10)]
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

        [Column(Storage="_Ignore", DbType="Bit NOT NULL")]
        [DataMember(Order=11)]
        public bool Ignore
        {
            get
            {
                return this._Ignore;
            }
            set
            {
                if ((this._Ignore != value))
                {
                    this.SendPropertyChanging();
                    this._Ignore = value;
                    this.SendPropertyChanged("Ignore");
                }
            }
        }

        /// <summary>
        /// Int NOT NULL, so a new object writes 0 unless the property is set. As DataMember 12 it
        /// is serialized last.
        /// </summary>
        [Column(Storage="_Options", DbType="Int NOT NULL")]
        [DataMember(Order=12)]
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
        /// Raised by a changing setter before the write, always with an empty property name.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            // With no handler attached the method returns without doing anything. Being virtual, a
            // derived class can replace this behavior.
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                // Fresh args carry the property name, so handlers learn exactly which property
                // changed.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Empty, so after either construction path every field holds its type default.
        /// </summary>
        private void Initialize()
        {
        }

        /// <summary>
        /// DataContractSerializer creates instances without a constructor call. This callback, run
        /// before members are read, is how Initialize reaches those instances, and EditorBrowsable
        /// Never hides it from code completion.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializing()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
        {
            this.Initialize();
        }
    }
}
