/*
 * Maps a row of dbo.ProfileContactAddresses: one contact address of a profile, with media type,
 * site, primary and secondary address, device details, app version, metadata text, optional
 * options and an optional timestamp. Each column setter compares against the stored value and,
 * only on a real change, raises PropertyChanging, stores, then raises PropertyChanged with the
 * property name. Two references, MMPROFILE_Min and MMPROFILE, both map ProfileID onto a profile's
 * ID, so each of their setters writes the same key field and the ProfileID setter refuses direct
 * edits once either is loaded or assigned. Initialize resets both references on construction and
 * before deserialization.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Database
{
    [Table(Name="dbo.ProfileContactAddresses")]
    [DataContractAttribute]
    public class ProfileContactAddress : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// Shared empty-name argument for every PropertyChanging event; it says the object is
        /// changing without naming a property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _ID;
        
        private int _ProfileID;
        
        private string _MediaType;
        
        private string _Site;
        
        private string _Address;
        
        private string _Device;
        
        private string _Meta;
        
        /// <summary>
        /// Nullable, so null stands for SQL NULL in this column.
        /// </summary>
        private System.Nullable<int> _Options;
        
        private string _DeviceId;
        
        private string _DeviceVersion;
        
        private string _DeviceName;
        
        private string _AppVersion;
        
        /// <summary>
        /// Nullable DateTime mapped to a SQL DateTime column; nothing in this class sets it.
        /// </summary>
        private System.Nullable<System.DateTime> _Timestamp;
        
        private string _Address2;
        
        /// <summary>
        /// Reference through MMPROFILE_Min_ProfileContactAddress, keyed on ProfileID.
        /// </summary>
        private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;
        
        /// <summary>
        /// Reference through MMPROFILE_ProfileContactAddress, keyed on the same ProfileID; neither
        /// reference is a DataMember, so serialization carries only the key.
        /// </summary>
        private EntityRef<MMPROFILE> _MMPROFILE;
        public ProfileContactAddress()
        {
            this.Initialize();
        }
        
        /// <summary>
        /// Database identity key; AutoSync.OnInsert reads the generated value back after insert, so
        /// an unsaved row shows 0.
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileID", DbType="Int NOT NULL")]
        [DataMember(Order=2)]
        public int ProfileID
        {
            get
            {
                return this._ProfileID;
            }
            set
            {
                if ((this._ProfileID != value))
                {
                    // Either reference being loaded or assigned blocks a direct key change, since
                    // both derive from this one field; the key must then move by assigning a
                    // profile object.
                    if ((this._MMPROFILE_Min.HasLoadedOrAssignedValue || this._MMPROFILE.HasLoadedOrAssignedValue))
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._ProfileID = value;
                    this.SendPropertyChanged("ProfileID");
                }
            }
        }
        
        /// <summary>
        /// NOT NULL in the database and CanBeNull=false in the mapping, while the setter itself
        /// accepts any string, including null.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MediaType", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [DataMember(Order=3)]
        public string MediaType
        {
            get
            {
                return this._MediaType;
            }
            set
            {
                if ((this._MediaType != value))
                {
                    this.SendPropertyChanging();
                    this._MediaType = value;
                    this.SendPropertyChanged("MediaType");
                }
            }
        }
        
        /// <summary>
        /// Optional column; null and an empty string differ under !=, so switching between them
        /// raises change events.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Site", DbType="NVarChar(255)")]
        [DataMember(Order=4)]
        public string Site
        {
            get
            {
                return this._Site;
            }
            set
            {
                if ((this._Site != value))
                {
                    this.SendPropertyChanging();
                    this._Site = value;
                    this.SendPropertyChanged("Site");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Address", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [DataMember(Order=5)]
        public string Address
        {
            get
            {
                return this._Address;
            }
            set
            {
                if ((this._Address != value))
                {
                    this.SendPropertyChanging();
                    this._Address = value;
                    this.SendPropertyChanged("Address");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Device", DbType="NVarChar(255)")]
        [DataMember(Order=6)]
        public string Device
        {
            get
            {
                return this._Device;
            }
            set
            {
                if ((this._Device != value))
                {
                    this.SendPropertyChanging();
                    this._Device = value;
                    this.SendPropertyChanged("Device");
                }
            }
        }
        
        /// <summary>
        /// UpdateCheck.Never leaves this NText column out of the optimistic-concurrency comparison
        /// LINQ to SQL builds for updates, so a concurrent change to Meta alone does not cause a
        /// conflict.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Meta", DbType="NText", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=7)]
        public string Meta
        {
            get
            {
                return this._Meta;
            }
            set
            {
                if ((this._Meta != value))
                {
                    this.SendPropertyChanging();
                    this._Meta = value;
                    this.SendPropertyChanged("Meta");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
        [DataMember(Order=8)]
        public System.Nullable<int> Options
        {
            get
            {
                return this._Options;
            }
            set
            {
                // Lifted int? comparison: null to null is no change, null to 0 is a change.
                if ((this._Options != value))
                {
                    this.SendPropertyChanging();
                    this._Options = value;
                    this.SendPropertyChanged("Options");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeviceId", DbType="NVarChar(255)")]
        [DataMember(Order=9)]
        public string DeviceId
        {
            get
            {
                return this._DeviceId;
            }
            set
            {
                if ((this._DeviceId != value))
                {
                    this.SendPropertyChanging();
                    this._DeviceId = value;
                    this.SendPropertyChanged("DeviceId");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeviceVersion", DbType="NVarChar(50)")]
        [DataMember(Order=10)]
        public string DeviceVersion
        {
            get
            {
                return this._DeviceVersion;
            }
            set
            {
                if ((this._DeviceVersion != value))
                {
                    this.SendPropertyChanging();
                    this._DeviceVersion = value;
                    this.SendPropertyChanged("DeviceVersion");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeviceName", DbType="NVarChar(MAX)")]
        [DataMember(Order=11)]
        public string DeviceName
        {
            get
            {
                return this._DeviceName;
            }
            set
            {
                if ((this._DeviceName != value))
                {
                    this.SendPropertyChanging();
                    this._DeviceName = value;
                    this.SendPropertyChanged("DeviceName");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AppVersion", DbType="NVarChar(50)")]
        [DataMember(Order=12)]
        public string AppVersion
        {
            get
            {
                return this._AppVersion;
            }
            set
            {
                if ((this._AppVersion != value))
                {
                    this.SendPropertyChanging();
                    this._AppVersion = value;
                    this.SendPropertyChanged("AppVersion");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Timestamp", DbType="DateTime")]
        [DataMember(Order=13)]
        public System.Nullable<System.DateTime> Timestamp
        {
            get
            {
                return this._Timestamp;
            }
            set
            {
                // Two non-null timestamps compare by DateTime equality, so reassigning the same
                // instant raises nothing.
                if ((this._Timestamp != value))
                {
                    this.SendPropertyChanging();
                    this._Timestamp = value;
                    this.SendPropertyChanged("Timestamp");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Address2", DbType="NVarChar(MAX)")]
        [DataMember(Order=14)]
        public string Address2
        {
            get
            {
                return this._Address2;
            }
            set
            {
                if ((this._Address2 != value))
                {
                    this.SendPropertyChanging();
                    this._Address2 = value;
                    this.SendPropertyChanged("Address2");
                }
            }
        }
        
        /// <summary>
        /// DeleteOnNull with CASCADE: clearing this reference marks the row for deletion at submit.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_ProfileContactAddress", Storage="_MMPROFILE_Min", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
        public MMPROFILE_Min MMPROFILE_Min
        {
            get
            {
                return this._MMPROFILE_Min.Entity;
            }
            set
            {
                MMPROFILE_Min previousValue = this._MMPROFILE_Min.Entity;
                // Proceeds when the profile changes or on the first assignment, which marks the
                // reference as assigned even if the value is the same, e.g. null on a new object.
                if (((previousValue != value) 
                            || (this._MMPROFILE_Min.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // Clearing the reference before removal from the old profile's collection
                        // lets any callback from that collection into this setter find nothing to
                        // undo.
                        this._MMPROFILE_Min.Entity = null;
                        previousValue.ProfileContactAddresses.Remove(this);
                    }
                    this._MMPROFILE_Min.Entity = value;
                    if ((value != null))
                    {
                        value.ProfileContactAddresses.Add(this);
                        // Written straight into the field, bypassing the guarded setter: a profile
                        // with ID 15 makes ProfileID 15. The MMPROFILE reference is not touched
                        // here.
                        this._ProfileID = value.ID;
                    }
                    else
                    {
                        // Clearing the profile resets ProfileID to 0.
                        this._ProfileID = default(int);
                    }
                    this.SendPropertyChanged("MMPROFILE_Min");
                }
            }
        }
        
        /// <summary>
        /// Second association over the same ProfileID key; its setter follows the same steps and
        /// also writes _ProfileID, so whichever reference is assigned last decides the stored key.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_ProfileContactAddress", Storage="_MMPROFILE", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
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
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._MMPROFILE.Entity = null;
                        previousValue.ProfileContactAddresses.Remove(this);
                    }
                    this._MMPROFILE.Entity = value;
                    if ((value != null))
                    {
                        value.ProfileContactAddresses.Add(this);
                        // Assigning an MMPROFILE with ID 20 after an MMPROFILE_Min with ID 15
                        // leaves ProfileID at 20.
                        this._ProfileID = value.ID;
                    }
                    else
                    {
                        this._ProfileID = default(int);
                    }
                    this.SendPropertyChanged("MMPROFILE");
                }
            }
        }
        
        /// <summary>
        /// A tracking DataContext subscribes here; with no subscribers the Send methods do nothing.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Called before each field write so old values can be captured before they change.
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
        /// <summary>
        /// Both references start empty, the state in which the ProfileID setter accepts direct key
        /// edits.
        /// </summary>
        private void Initialize()
        {
            this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
            this._MMPROFILE = default(EntityRef<MMPROFILE>);
        }

        /// <summary>
        /// The deserializer does not run the constructor, so the references are reset here before
        /// field values are filled in.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
