/*
 * Maps one row of the dbo.BMCREvents table for LINQ to SQL and reports field changes to
 * change-tracking listeners. Each property setter compares the new value with the stored one and
 * acts only if they differ. It then calls the matching partial OnXChanging hook, raises
 * PropertyChanging, stores the value, raises PropertyChanged with the property name and calls
 * OnXChanged. Column attributes point LINQ to SQL at the private fields through Storage, so rows
 * loaded from the database fill the fields directly without firing these notifications.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;

namespace Evtaria.Modules.BMCRConnector.Data
{
    [Table(Name = "dbo.BMCREvents")]
    public partial class BMCREvent : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared args object with an empty property name serves every PropertyChanging event,
        /// so listeners learn that the entity is about to change but not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _ID;

        private string _IncidentID;

        private string _ServiceName;

        private string _SupportGroup;

        private System.DateTime _InsertTimestamp;

        private string _Impact;

        private string _ServiceType;

        private string _Status;

        private string _Urgency;

        private string _Priority;

        #region Extensibility Method Definitions
        /// <summary>
        /// Partial methods without a body in any part of the class are removed by the C# compiler
        /// together with their calls, so these hooks cost nothing unless implemented elsewhere.
        /// </summary>
        partial void OnCreated();
        partial void OnIDChanging(int value);
        partial void OnIDChanged();
        partial void OnIncidentIDChanging(string value);
        partial void OnIncidentIDChanged();
        partial void OnServiceNameChanging(string value);
        partial void OnServiceNameChanged();
        partial void OnSupportGroupChanging(string value);
        partial void OnSupportGroupChanged();
        partial void OnInsertTimestampChanging(System.DateTime value);
        partial void OnInsertTimestampChanged();
        partial void OnImpactChanging(string value);
        partial void OnImpactChanged();
        partial void OnServiceTypeChanging(string value);
        partial void OnServiceTypeChanged();
        partial void OnStatusChanging(string value);
        partial void OnStatusChanged();
        partial void OnUrgencyChanging(string value);
        partial void OnUrgencyChanged();
        partial void OnPriorityChanging(string value);
        partial void OnPriorityChanged();
        #endregion

        /// <summary>
        /// Calls the OnCreated hook, if implemented, once field defaults are in place.
        /// </summary>
        public BMCREvent()
        {
            OnCreated();
        }

        /// <summary>
        /// Identity primary key generated by the database; AutoSync.OnInsert copies the generated
        /// value back into _ID after insert, so a new object holds 0 until then.
        /// </summary>
        [Column(Storage = "_ID", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                // Assigning the current value does nothing, so no events fire and the change
                // tracker records no modification.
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

        /// <summary>
        /// NVarChar(50) caps this column at 50 characters, unlike the other text columns, which are
        /// NVarChar(MAX).
        /// </summary>
        [Column(Storage = "_IncidentID", DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
        public string IncidentID
        {
            get
            {
                return this._IncidentID;
            }
            set
            {
                // Uses ordinary string equality, so a value differing only in letter case still
                // counts as a change.
                if ((this._IncidentID != value))
                {
                    this.OnIncidentIDChanging(value);
                    this.SendPropertyChanging();
                    this._IncidentID = value;
                    this.SendPropertyChanged("IncidentID");
                    this.OnIncidentIDChanged();
                }
            }
        }

        [Column(Storage = "_ServiceName", DbType = "NVarChar(MAX) NOT NULL", CanBeNull = false)]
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
                    this.OnServiceNameChanging(value);
                    this.SendPropertyChanging();
                    this._ServiceName = value;
                    this.SendPropertyChanged("ServiceName");
                    this.OnServiceNameChanged();
                }
            }
        }

        [Column(Storage = "_SupportGroup", DbType = "NVarChar(MAX) NOT NULL", CanBeNull = false)]
        public string SupportGroup
        {
            get
            {
                return this._SupportGroup;
            }
            set
            {
                if ((this._SupportGroup != value))
                {
                    this.OnSupportGroupChanging(value);
                    this.SendPropertyChanging();
                    this._SupportGroup = value;
                    this.SendPropertyChanged("SupportGroup");
                    this.OnSupportGroupChanged();
                }
            }
        }

        /// <summary>
        /// Stored as SQL DateTime, whose minimum year is 1753 and whose precision is coarser than
        /// System.DateTime, so the field needs a real date before insert rather than the default
        /// year 1 value.
        /// </summary>
        [Column(Storage = "_InsertTimestamp", DbType = "DateTime NOT NULL")]
        public System.DateTime InsertTimestamp
        {
            get
            {
                return this._InsertTimestamp;
            }
            set
            {
                // DateTime inequality compares ticks only, so changing only the Kind raises no
                // events and is not tracked.
                if ((this._InsertTimestamp != value))
                {
                    this.OnInsertTimestampChanging(value);
                    this.SendPropertyChanging();
                    this._InsertTimestamp = value;
                    this.SendPropertyChanged("InsertTimestamp");
                    this.OnInsertTimestampChanged();
                }
            }
        }

        [Column(Storage = "_Impact", DbType = "NVarChar(MAX) NOT NULL", CanBeNull = false)]
        public string Impact
        {
            get
            {
                return this._Impact;
            }
            set
            {
                if ((this._Impact != value))
                {
                    this.OnImpactChanging(value);
                    this.SendPropertyChanging();
                    this._Impact = value;
                    this.SendPropertyChanged("Impact");
                    this.OnImpactChanged();
                }
            }
        }

        [Column(Storage = "_ServiceType", DbType = "NVarChar(MAX) NOT NULL", CanBeNull = false)]
        public string ServiceType
        {
            get
            {
                return this._ServiceType;
            }
            set
            {
                if ((this._ServiceType != value))
                {
                    this.OnServiceTypeChanging(value);
                    this.SendPropertyChanging();
                    this._ServiceType = value;
                    this.SendPropertyChanged("ServiceType");
                    this.OnServiceTypeChanged();
                }
            }
        }

        [Column(Storage = "_Status", DbType = "NVarChar(MAX) NOT NULL", CanBeNull = false)]
        public string Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if ((this._Status != value))
                {
                    this.OnStatusChanging(value);
                    this.SendPropertyChanging();
                    this._Status = value;
                    this.SendPropertyChanged("Status");
                    this.OnStatusChanged();
                }
            }
        }

        [Column(Storage = "_Urgency", DbType = "NVarChar(MAX) NOT NULL", CanBeNull = false)]
        public string Urgency
        {
            get
            {
                return this._Urgency;
            }
            set
            {
                if ((this._Urgency != value))
                {
                    this.OnUrgencyChanging(value);
                    this.SendPropertyChanging();
                    this._Urgency = value;
                    this.SendPropertyChanged("Urgency");
                    this.OnUrgencyChanged();
                }
            }
        }

        [Column(Storage = "_Priority", DbType = "NVarChar(MAX) NOT NULL", CanBeNull = false)]
        public string Priority
        {
            get
            {
                return this._Priority;
            }
            set
            {
                if ((this._Priority != value))
                {
                    this.OnPriorityChanging(value);
                    this.SendPropertyChanging();
                    this._Priority = value;
                    this.SendPropertyChanged("Priority");
                    this.OnPriorityChanged();
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised before the field is overwritten so a change tracker can copy the original values
        /// first.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Creates new args on each call carrying the property name, unlike SendPropertyChanging.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
