/*
 * Maps one row of the dbo.SCOMEvents table to an object for LINQ to SQL, with one property per
 * column. Each setter does nothing when the new value equals the current one. Otherwise it raises
 * PropertyChanging, stores the value in the backing field and then raises PropertyChanged with the
 * property's name. A DataContext tracking the entity relies on the changing notice arriving before
 * the write, so that order must stay. The Storage settings name the backing fields, so LINQ to SQL
 * loads rows into the fields directly and no events fire during materialization.
 */
namespace Evtaria.Modules.MOMConnector.Data
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.SCOMEvents")]
    public class SCOMEvent : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// A single shared instance with an empty property name serves every PropertyChanging
        /// event, so nothing is allocated per change. Listeners learn only that some property is
        /// about to change, not which one.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _ID;
        
        private string _ObjectID;
        
        private System.DateTime _Timestamp;
        
        private int _Options;

        private System.Nullable<bool> _IsAlertNew;

        private System.Nullable<System.DateTime> _LastModifiedTime;

        public SCOMEvent()
        {
        }
        
        /// <summary>
        /// This is the identity primary key. The database generates the value (IsDbGenerated), and
        /// AutoSync.OnInsert reads it back into _ID once the insert completes.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
        
        /// <summary>
        /// CanBeNull=false and NOT NULL mean this column needs a non-null string of at most 50
        /// characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectID", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string ObjectID
        {
            get
            {
                return this._ObjectID;
            }
            set
            {
                if ((this._ObjectID != value))
                {
                    this.SendPropertyChanging();
                    this._ObjectID = value;
                    this.SendPropertyChanged("ObjectID");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Timestamp", DbType="DateTime NOT NULL")]
        public System.DateTime Timestamp
        {
            get
            {
                return this._Timestamp;
            }
            set
            {
                if ((this._Timestamp != value))
                {
                    this.SendPropertyChanging();
                    this._Timestamp = value;
                    this.SendPropertyChanged("Timestamp");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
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
        /// This column is nullable, so null, true and false are three distinct stored states.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsAlertNew", DbType="Bit")]
        public System.Nullable<bool> IsAlertNew
        {
            get
            {
                return this._IsAlertNew;
            }
            set
            {
                // The lifted != on Nullable<bool> treats two nulls as equal, so setting null over
                // null raises no events. Setting null over false counts as a change and raises
                // both.
                if ((this._IsAlertNew != value))
                {
                    this.SendPropertyChanging();
                    this._IsAlertNew = value;
                    this.SendPropertyChanged("IsAlertNew");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastModifiedTime", DbType="DateTime")]
        public System.Nullable<System.DateTime> LastModifiedTime
        {
            get
            {
                return this._LastModifiedTime;
            }
            set
            {
                if ((this._LastModifiedTime != value))
                {
                    this.SendPropertyChanging();
                    this._LastModifiedTime = value;
                    this.SendPropertyChanged("LastModifiedTime");
                }
            }
        }

        #region INotifyPropertyChanging and INotifyPropertyChanged members
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Runs before the field is written, which lets a change tracker record the original state.
        /// It does nothing when there are no subscribers.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Unlike the changing event, each call allocates new args carrying the specific property
        /// name.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
