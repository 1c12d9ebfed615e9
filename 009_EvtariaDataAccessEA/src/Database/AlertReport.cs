/*
 * Maps one row of dbo.AlertReports to an object for LINQ to SQL and DataContract serialization.
 * Each column setter raises PropertyChanging and PropertyChanged around the write, and the
 * AlertReportSubscribers set keeps each subscriber's AlertReport back-reference in step through
 * its attach and detach callbacks. Initialize builds that set and runs from both the constructor
 * and OnDeserializing. While the serializing flag is raised, the subscriber set reads as null if
 * it was never loaded, so it is left out of the output.
 */
#pragma warning disable 1591

namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using System.Runtime.Serialization;

	[Table(Name="dbo.AlertReports")]
	[DataContract]
	public class AlertReport : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _Type;
		
		private System.DateTime _Start;
		
		private int _Interval;
		
		private int _Options;
		
		private EntitySet<AlertReportSubscriber> _AlertReportSubscribers;

        #region Custom Properties
        private bool serializing;
        #endregion

		public AlertReport()
		{
			this.Initialize();
		}
		
		/// <summary>
		/// The database generates the key on insert, and AutoSync.OnInsert copies the generated
		/// value back into ID once the insert is submitted; until then a new report has ID 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMember(Order = 1)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="Int NOT NULL")]
		[DataMember(Order = 2)]
		public int Type
		{
			get
			{
				return this._Type;
			}
			set
			{
				if ((this._Type != value))
				{
					this.SendPropertyChanging();
					this._Type = value;
					this.SendPropertyChanged("Type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Start", DbType="DateTime NOT NULL")]
		[DataMember(Order = 3)]
		public System.DateTime Start
		{
			get
			{
				return this._Start;
			}
			set
			{
				if ((this._Start != value))
				{
					this.SendPropertyChanging();
					this._Start = value;
					this.SendPropertyChanged("Start");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Interval", DbType="Int NOT NULL")]
		[DataMember(Order = 4)]
		public int Interval
		{
			get
			{
				return this._Interval;
			}
			set
			{
				if ((this._Interval != value))
				{
					this.SendPropertyChanging();
					this._Interval = value;
					this.SendPropertyChanged("Interval");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order = 5)]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AlertReport_AlertReportSubscriber", Storage="_AlertReportSubscribers", ThisKey="ID", OtherKey="AlertReportID")]
		[DataMember(Order = 6, EmitDefaultValue = false)]
		public EntitySet<AlertReportSubscriber> AlertReportSubscribers
		{
			get
			{
                // During serialization an unloaded subscriber set returns null, and
                // EmitDefaultValue = false then omits the member instead of enumerating the set
                // and triggering a deferred load.
                if (serializing && !_AlertReportSubscribers.HasLoadedOrAssignedValues)
                    return null;
				return this._AlertReportSubscribers;
			}
			set
			{
				this._AlertReportSubscribers.Assign(value);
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
		
		/// <summary>
		/// Called by the EntitySet on Add; it raises Changing on this report and then points the
		/// subscriber at it.
		/// </summary>
		private void attach_AlertReportSubscribers(AlertReportSubscriber entity)
		{
			this.SendPropertyChanging();
			entity.AlertReport = this;
		}
		
		private void detach_AlertReportSubscribers(AlertReportSubscriber entity)
		{
			this.SendPropertyChanging();
			entity.AlertReport = null;
		}

		/// <summary>
		/// The EntitySet must exist before AlertReportSubscribers is read, or the getter would
		/// throw on a null field.
		/// </summary>
		private void Initialize()
		{
			this._AlertReportSubscribers = new EntitySet<AlertReportSubscriber>(new Action<AlertReportSubscriber>(this.attach_AlertReportSubscribers), new Action<AlertReportSubscriber>(this.detach_AlertReportSubscribers));
		}

        #region Custom Extension Methods
        /// <summary>
        /// The constructor is skipped during DataContract deserialization, so this recreates the
        /// subscriber set with its callbacks before members are filled.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        /// <summary>
        /// The flag is raised here and lowered in OnSerialized, so the null return applies only
        /// while this object is being written.
        /// </summary>
        [OnSerializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            serializing = true;
        }

        [OnSerialized]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            serializing = false;
        }
        #endregion
    }
}
#pragma warning restore 1591
