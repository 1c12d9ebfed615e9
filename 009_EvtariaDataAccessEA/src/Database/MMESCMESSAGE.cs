/*
 * Maps one row of dbo.MMESCMESSAGES to an object that LINQ to SQL can track and
 * DataContractSerializer can transfer; it has no associations to other tables. Every column setter
 * follows the same sequence. An unchanged value returns at once; otherwise the partial Changing
 * hook sees the new value, PropertyChanging fires, the field is stored, PropertyChanged fires with
 * the column name and the Changed hook runs. All columns except ID and the NText MSGDATA keep LINQ
 * to SQL's default update check. An update therefore includes their original values in its WHERE
 * clause and reports a conflict if another writer changed the row first.
 */
namespace Evtaria.DataAccess.EA.Database
{
    using System.Data.Linq.Mapping;
    using System;
    using System.Data.Linq;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    
    
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MMESCMESSAGES")]
    [DataContract]
    public partial class MMESCMESSAGE : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// One shared instance serves every PropertyChanging raise on every message. This avoids an
        /// allocation per change but tells subscribers nothing about which column is changing.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _ID;
        
        /// <summary>
        /// Nullable because the column allows NULL, so an unset index stays null rather than 0.
        /// </summary>
        private System.Nullable<int> _MSGINDEX;
        
        private string _MSGDATA;
        
        private System.Nullable<int> _RESPONSETYPE;
        
        private string _RESPONSETEXT;
        
        private string _RESPONSESENDER;
        
        private System.Nullable<int> _OPTIONS;
        
        /// <summary>
        /// Both time fields are nullable DateTime, so null is stored as SQL NULL. DateTime.MinValue
        /// lies outside the SQL datetime range and would fail when written.
        /// </summary>
        private System.Nullable<System.DateTime> _LASTTIMESENT;
        
        private System.Nullable<System.DateTime> _NEXTTIMETOSEND;
        
        private string _SERVICEFROM;
        
        private string _SERVICETO;
        
        private string _ORIGINATOR;
        
        private string _DESTINATION;
        
        private string _SERVERID;
        
        private System.Nullable<int> _HIERARCHY;

        /// <summary>
        /// Unlike the other text columns, limited to 50 characters in the mapping.
        /// </summary>
        private string _MSGSTATUS;
        
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnIDChanging(int value);
    partial void OnIDChanged();
    partial void OnMSGINDEXChanging(System.Nullable<int> value);
    partial void OnMSGINDEXChanged();
    partial void OnMSGDATAChanging(string value);
    partial void OnMSGDATAChanged();
    partial void OnRESPONSETYPEChanging(System.Nullable<int> value);
    partial void OnRESPONSETYPEChanged();
    partial void OnRESPONSETEXTChanging(string value);
    partial void OnRESPONSETEXTChanged();
    partial void OnRESPONSESENDERChanging(string value);
    partial void OnRESPONSESENDERChanged();
    partial void OnOPTIONSChanging(System.Nullable<int> value);
    partial void OnOPTIONSChanged();
    partial void OnLASTTIMESENTChanging(System.Nullable<System.DateTime> value);
    partial void OnLASTTIMESENTChanged();
    partial void OnNEXTTIMETOSENDChanging(System.Nullable<System.DateTime> value);
    partial void OnNEXTTIMETOSENDChanged();
    partial void OnSERVICEFROMChanging(string value);
    partial void OnSERVICEFROMChanged();
    partial void OnSERVICETOChanging(string value);
    partial void OnSERVICETOChanged();
    partial void OnORIGINATORChanging(string value);
    partial void OnORIGINATORChanged();
    partial void OnDESTINATIONChanging(string value);
    partial void OnDESTINATIONChanged();
    partial void OnSERVERIDChanging(string value);
    partial void OnSERVERIDChanged();
    partial void OnHIERARCHYChanging(System.Nullable<int> value);
    partial void OnHIERARCHYChanged();
    partial void OnMSGSTATUSChanging(string value);
    partial void OnMSGSTATUSChanged();
    #endregion
        
        public MMESCMESSAGE()
        {
            // Initialize only runs OnCreated here, since this class has no references or
            // collections to reset.
            this.Initialize();
        }
        
        /// <summary>
        /// Identity key: the database generates it, and AutoSync.OnInsert copies it into _ID after
        /// the insert, so new messages read 0 until SubmitChanges.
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
                // For a new message, an ID set here is not sent on insert. IsDbGenerated leaves
                // the column out, and AutoSync then overwrites _ID with the generated value.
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGINDEX", DbType="Int")]
        [DataMember(Order=2)]
        public System.Nullable<int> MSGINDEX
        {
            get
            {
                return this._MSGINDEX;
            }
            set
            {
                // Lifted comparison on int?: null against 5 counts as a change and raises the
                // events, while null against null or 5 against 5 does not.
                if ((this._MSGINDEX != value))
                {
                    this.OnMSGINDEXChanging(value);
                    this.SendPropertyChanging();
                    this._MSGINDEX = value;
                    this.SendPropertyChanged("MSGINDEX");
                    this.OnMSGINDEXChanged();
                }
            }
        }
        
        /// <summary>
        /// NText can't be compared in a SQL WHERE clause, so UpdateCheck.Never leaves this column
        /// out of the concurrency check. A concurrent edit that touches only MSGDATA is overwritten
        /// instead of reported.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGDATA", DbType="NText", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=3)]
        public string MSGDATA
        {
            get
            {
                return this._MSGDATA;
            }
            set
            {
                // String != compares contents ordinally, so an equal string from a different
                // instance raises nothing. Null and an empty string count as different.
                if ((this._MSGDATA != value))
                {
                    this.OnMSGDATAChanging(value);
                    this.SendPropertyChanging();
                    this._MSGDATA = value;
                    this.SendPropertyChanged("MSGDATA");
                    this.OnMSGDATAChanged();
                }
            }
        }
        
        /// <summary>
        /// Nullable like the other int columns here; the change check treats null the same way as
        /// for MSGINDEX.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RESPONSETYPE", DbType="Int")]
        [DataMember(Order=4)]
        public System.Nullable<int> RESPONSETYPE
        {
            get
            {
                return this._RESPONSETYPE;
            }
            set
            {
                if ((this._RESPONSETYPE != value))
                {
                    this.OnRESPONSETYPEChanging(value);
                    this.SendPropertyChanging();
                    this._RESPONSETYPE = value;
                    this.SendPropertyChanged("RESPONSETYPE");
                    this.OnRESPONSETYPEChanged();
                }
            }
        }
        
        /// <summary>
        /// Null, empty and any length all pass this setter; the 255-character limit lives only in
        /// the mapping.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RESPONSETEXT", DbType="NVarChar(255)")]
        [DataMember(Order=5)]
        public string RESPONSETEXT
        {
            get
            {
                return this._RESPONSETEXT;
            }
            set
            {
                if ((this._RESPONSETEXT != value))
                {
                    this.OnRESPONSETEXTChanging(value);
                    this.SendPropertyChanging();
                    this._RESPONSETEXT = value;
                    this.SendPropertyChanged("RESPONSETEXT");
                    this.OnRESPONSETEXTChanged();
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RESPONSESENDER", DbType="NVarChar(255)")]
        [DataMember(Order=6)]
        public string RESPONSESENDER
        {
            get
            {
                return this._RESPONSESENDER;
            }
            set
            {
                if ((this._RESPONSESENDER != value))
                {
                    this.OnRESPONSESENDERChanging(value);
                    this.SendPropertyChanging();
                    this._RESPONSESENDER = value;
                    this.SendPropertyChanged("RESPONSESENDER");
                    this.OnRESPONSESENDERChanged();
                }
            }
        }
        
        /// <summary>
        /// Plain nullable int, stored as given; nothing in this class reads individual bits or
        /// values of it.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OPTIONS", DbType="Int")]
        [DataMember(Order=7)]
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
        /// SQL datetime keeps roughly 3-millisecond precision, so a value read back after saving
        /// can differ slightly from the one assigned.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LASTTIMESENT", DbType="DateTime")]
        [DataMember(Order=8)]
        public System.Nullable<System.DateTime> LASTTIMESENT
        {
            get
            {
                return this._LASTTIMESENT;
            }
            set
            {
                // DateTime equality compares ticks only. Assigning the same instant with a
                // different Kind, such as Local instead of Unspecified, is treated as no change,
                // and the stored Kind stays the old one.
                if ((this._LASTTIMESENT != value))
                {
                    this.OnLASTTIMESENTChanging(value);
                    this.SendPropertyChanging();
                    this._LASTTIMESENT = value;
                    this.SendPropertyChanged("LASTTIMESENT");
                    this.OnLASTTIMESENTChanged();
                }
            }
        }
        
        /// <summary>
        /// Same handling as LASTTIMESENT, including the tick-only comparison and the reduced
        /// precision after a round trip.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NEXTTIMETOSEND", DbType="DateTime")]
        [DataMember(Order=9)]
        public System.Nullable<System.DateTime> NEXTTIMETOSEND
        {
            get
            {
                return this._NEXTTIMETOSEND;
            }
            set
            {
                if ((this._NEXTTIMETOSEND != value))
                {
                    this.OnNEXTTIMETOSENDChanging(value);
                    this.SendPropertyChanging();
                    this._NEXTTIMETOSEND = value;
                    this.SendPropertyChanged("NEXTTIMETOSEND");
                    this.OnNEXTTIMETOSENDChanged();
                }
            }
        }
        
        /// <summary>
        /// The NVarChar(255) columns from SERVICEFROM through SERVERID are nullable strings with
        /// identical setter logic; none is validated or trimmed here.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SERVICEFROM", DbType="NVarChar(255)")]
        [DataMember(Order=10)]
        public string SERVICEFROM
        {
            get
            {
                return this._SERVICEFROM;
            }
            set
            {
                if ((this._SERVICEFROM != value))
                {
                    this.OnSERVICEFROMChanging(value);
                    this.SendPropertyChanging();
                    this._SERVICEFROM = value;
                    this.SendPropertyChanged("SERVICEFROM");
                    this.OnSERVICEFROMChanged();
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SERVICETO", DbType="NVarChar(255)")]
        [DataMember(Order=11)]
        public string SERVICETO
        {
            get
            {
                return this._SERVICETO;
            }
            set
            {
                if ((this._SERVICETO != value))
                {
                    this.OnSERVICETOChanging(value);
                    this.SendPropertyChanging();
                    this._SERVICETO = value;
                    this.SendPropertyChanged("SERVICETO");
                    this.OnSERVICETOChanged();
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ORIGINATOR", DbType="NVarChar(255)")]
        [DataMember(Order=12)]
        public string ORIGINATOR
        {
            get
            {
                return this._ORIGINATOR;
            }
            set
            {
                if ((this._ORIGINATOR != value))
                {
                    this.OnORIGINATORChanging(value);
                    this.SendPropertyChanging();
                    this._ORIGINATOR = value;
                    this.SendPropertyChanged("ORIGINATOR");
                    this.OnORIGINATORChanged();
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DESTINATION", DbType="NVarChar(255)")]
        [DataMember(Order=13)]
        public string DESTINATION
        {
            get
            {
                return this._DESTINATION;
            }
            set
            {
                if ((this._DESTINATION != value))
                {
                    this.OnDESTINATIONChanging(value);
                    this.SendPropertyChanging();
                    this._DESTINATION = value;
                    this.SendPropertyChanged("DESTINATION");
                    this.OnDESTINATIONChanged();
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SERVERID", DbType="NVarChar(255)")]
        [DataMember(Order=14)]
        public string SERVERID
        {
            get
            {
                return this._SERVERID;
            }
            set
            {
                if ((this._SERVERID != value))
                {
                    this.OnSERVERIDChanging(value);
                    this.SendPropertyChanging();
                    this._SERVERID = value;
                    this.SendPropertyChanged("SERVERID");
                    this.OnSERVERIDChanged();
                }
            }
        }

        /// <summary>
        /// Nullable int with no range check; any value or null is stored.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HIERARCHY", DbType="Int")]
        [DataMember(Order=15)]
        public System.Nullable<int> HIERARCHY
        {
            get
            {
                return this._HIERARCHY;
            }
            set
            {
                if ((this._HIERARCHY != value))
                {
                    this.OnHIERARCHYChanging(value);
                    this.SendPropertyChanging();
                    this._HIERARCHY = value;
                    this.SendPropertyChanged("HIERARCHY");
                    this.OnHIERARCHYChanged();
                }
            }
        }
        /// <summary>
        /// Order 16 places this member last in the serialized contract, since members are written
        /// in ascending Order.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGSTATUS", DbType="NVarChar(50)")]
        [DataMember(Order=16)]
        public string MSGSTATUS
        {
            get
            {
                return this._MSGSTATUS;
            }
            set
            {
                if ((this._MSGSTATUS != value))
                {
                    this.OnMSGSTATUSChanging(value);
                    this.SendPropertyChanging();
                    this._MSGSTATUS = value;
                    this.SendPropertyChanged("MSGSTATUS");
                    this.OnMSGSTATUSChanged();
                }
            }
        }
        
        /// <summary>
        /// LINQ to SQL subscribes to PropertyChanging to snapshot original values before the first
        /// change, which lets it track the object without copying it when loaded.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raises the event only when there is a subscriber; being protected virtual, a derived
        /// class can override how it is raised.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Allocates a new PropertyChangedEventArgs carrying the column name on each raise, unlike
        /// the shared changing arguments.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// OnCreated is a partial method; without an implementing declaration the call has no
        /// effect, and Initialize then does nothing.
        /// </summary>
        private void Initialize()
        {
            OnCreated();
        }
        
        /// <summary>
        /// DataContractSerializer skips constructors, so this callback runs Initialize to give
        /// OnCreated the same chance it gets on construction.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
