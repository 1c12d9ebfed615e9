/*
 * Maps one row of the dbo.AlertDetails table to an object for LINQ to SQL and for DataContract
 * serialization. Every column property raises PropertyChanging before it stores a new value and
 * PropertyChanged after, so a DataContext or UI can track edits. Two child collections and two
 * parent references are kept consistent from both sides: the EntitySet callbacks set each child's
 * back-reference, and the Conference and MMTICKET setters rewrite the matching key field.
 * Initialize must run before any association is touched, which the constructor and OnDeserializing
 * both ensure. The serializing flag, raised only between OnSerializing and OnSerialized, lets
 * unloaded collections be left out of the serialized output.
 */
#pragma warning disable 1591

namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Only members marked DataMember are serialized, so the Conference and MMTICKET references
	/// never travel with the contract; their keys do, through ConferenceID and ID.
	/// </summary>
	[Table(Name="dbo.AlertDetails")]
	[DataContract]
	public class AlertDetail : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance is passed to every PropertyChanging call, so listeners get an empty
		/// property name and cannot tell which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Primary key, and also the key that links this row one-to-one to an MMTICKET row with the
		/// same ID (see the MMTICKET association).
		/// </summary>
		private int _ID;
		
		private int _ShortID;
		
		private System.Nullable<int> _PolicyID;
		
		private byte _Status;
		
		private byte _ViewStatus;
		
		private byte _Severity;
		
		private System.DateTime _TimeStamp;
		
		private byte _Type;
		
		private System.Nullable<int> _DestinationID;
		
		private System.Nullable<int> _DestinationContainerID;
		
		private System.Nullable<int> _DestinationEntityID;
		
		private System.Nullable<int> _SourceUserID;
		
		private System.Nullable<int> _StatusChangeUserEntityID;
		
		private System.Nullable<int> _LastNotifiedUserEntityID;
		
		private System.Nullable<byte> _AlertingTimes;
		
		private string _Subject;
		
		private string _AlertText;
		
		private string _Tags;
		
		private System.Nullable<int> _WorkflowType;
		
		private System.Nullable<System.DateTime> _LastModified;
		
		private int _DeliveriesRequired;
		
		private int _AcknowledgementsRequired;
		
		private int _Deliveries;
		
		private int _Acknowledgements;
		
		private System.Nullable<int> _ConferenceID;
		
		private int _AlertDestinationID;
		
		private System.Nullable<int> _SourceID;
		
		private System.Nullable<int> _SourceType;
		
		/// <summary>
		/// Created in Initialize with attach and detach callbacks, so adding or removing a timeline
		/// updates that timeline's AlertDetail back-reference.
		/// </summary>
		private EntitySet<AlertTimeline> _AlertTimelines;
		
		private EntitySet<AlertDestinationDetail> _AlertDestinationDetails;
		
		/// <summary>
		/// Parent reference whose key is held in _ConferenceID; a default EntityRef reports
		/// HasLoadedOrAssignedValue as false until it is loaded or assigned.
		/// </summary>
		private EntityRef<Conference> _Conference;
		
		private EntityRef<MMTICKET> _MMTICKET;

        #region Custom Properties
        /// <summary>
        /// True only while the DataContract serializer is writing this object; the collection
        /// getters read it to return null instead of an unloaded set.
        /// </summary>
        private bool serializing;
        #endregion

		
		/// <summary>
		/// Initialize has to run here because the EntitySet fields would otherwise stay null and
		/// the collection getters would throw.
		/// </summary>
		public AlertDetail()
		{
			this.Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		[DataMember(Order = 1)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// Skipping equal values keeps the change tracker from seeing edits that alter
				// nothing.
				if ((this._ID != value))
				{
					// ID is the foreign key of the MMTICKET association, so once that reference is
					// loaded or assigned the key may only change through the MMTICKET setter;
					// setting ID directly throws.
					if (this._MMTICKET.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					// Changing must fire before the field is written so a tracker can take the
					// original value first; Changed fires after the write.
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShortID", DbType="Int NOT NULL")]
		[DataMember(Order = 2)]
		public int ShortID
		{
			get
			{
				return this._ShortID;
			}
			set
			{
				if ((this._ShortID != value))
				{
					this.SendPropertyChanging();
					this._ShortID = value;
					this.SendPropertyChanged("ShortID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PolicyID", DbType="Int")]
		[DataMember(Order = 3)]
		public System.Nullable<int> PolicyID
		{
			get
			{
				return this._PolicyID;
			}
			set
			{
				// Nullable comparison: null to null counts as equal and raises no events, while
				// null to 5 counts as a change.
				if ((this._PolicyID != value))
				{
					this.SendPropertyChanging();
					this._PolicyID = value;
					this.SendPropertyChanged("PolicyID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="TinyInt NOT NULL")]
		[DataMember(Order = 4)]
		public byte Status
		{
			get
			{
				return this._Status;
			}
			set
			{
				if ((this._Status != value))
				{
					this.SendPropertyChanging();
					this._Status = value;
					this.SendPropertyChanged("Status");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ViewStatus", DbType="TinyInt NOT NULL")]
		[DataMember(Order = 5)]
		public byte ViewStatus
		{
			get
			{
				return this._ViewStatus;
			}
			set
			{
				if ((this._ViewStatus != value))
				{
					this.SendPropertyChanging();
					this._ViewStatus = value;
					this.SendPropertyChanged("ViewStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Severity", DbType="TinyInt NOT NULL")]
		[DataMember(Order = 6)]
		public byte Severity
		{
			get
			{
				return this._Severity;
			}
			set
			{
				if ((this._Severity != value))
				{
					this.SendPropertyChanging();
					this._Severity = value;
					this.SendPropertyChanged("Severity");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeStamp", DbType="DateTime NOT NULL")]
		[DataMember(Order = 7)]
		public System.DateTime TimeStamp
		{
			get
			{
				return this._TimeStamp;
			}
			set
			{
				if ((this._TimeStamp != value))
				{
					this.SendPropertyChanging();
					this._TimeStamp = value;
					this.SendPropertyChanged("TimeStamp");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="TinyInt NOT NULL")]
		[DataMember(Order = 8)]
		public byte Type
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DestinationID", DbType="Int")]
		[DataMember(Order = 9)]
		public System.Nullable<int> DestinationID
		{
			get
			{
				return this._DestinationID;
			}
			set
			{
				if ((this._DestinationID != value))
				{
					this.SendPropertyChanging();
					this._DestinationID = value;
					this.SendPropertyChanged("DestinationID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DestinationContainerID", DbType="Int")]
		[DataMember(Order = 10)]
		public System.Nullable<int> DestinationContainerID
		{
			get
			{
				return this._DestinationContainerID;
			}
			set
			{
				if ((this._DestinationContainerID != value))
				{
					this.SendPropertyChanging();
					this._DestinationContainerID = value;
					this.SendPropertyChanged("DestinationContainerID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DestinationEntityID", DbType="Int")]
		[DataMember(Order = 11)]
		public System.Nullable<int> DestinationEntityID
		{
			get
			{
				return this._DestinationEntityID;
			}
			set
			{
				if ((this._DestinationEntityID != value))
				{
					this.SendPropertyChanging();
					this._DestinationEntityID = value;
					this.SendPropertyChanged("DestinationEntityID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SourceUserID", DbType="Int")]
		[DataMember(Order = 12)]
		public System.Nullable<int> SourceUserID
		{
			get
			{
				return this._SourceUserID;
			}
			set
			{
				if ((this._SourceUserID != value))
				{
					this.SendPropertyChanging();
					this._SourceUserID = value;
					this.SendPropertyChanged("SourceUserID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusChangeUserEntityID", DbType="Int")]
		[DataMember(Order = 13)]
		public System.Nullable<int> StatusChangeUserEntityID
		{
			get
			{
				return this._StatusChangeUserEntityID;
			}
			set
			{
				if ((this._StatusChangeUserEntityID != value))
				{
					this.SendPropertyChanging();
					this._StatusChangeUserEntityID = value;
					this.SendPropertyChanged("StatusChangeUserEntityID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastNotifiedUserEntityID", DbType="Int")]
		[DataMember(Order = 14)]
		public System.Nullable<int> LastNotifiedUserEntityID
		{
			get
			{
				return this._LastNotifiedUserEntityID;
			}
			set
			{
				if ((this._LastNotifiedUserEntityID != value))
				{
					this.SendPropertyChanging();
					this._LastNotifiedUserEntityID = value;
					this.SendPropertyChanged("LastNotifiedUserEntityID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlertingTimes", DbType="TinyInt")]
		[DataMember(Order = 15)]
		public System.Nullable<byte> AlertingTimes
		{
			get
			{
				return this._AlertingTimes;
			}
			set
			{
				if ((this._AlertingTimes != value))
				{
					this.SendPropertyChanging();
					this._AlertingTimes = value;
					this.SendPropertyChanged("AlertingTimes");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Subject", DbType="NVarChar(MAX)")]
		[DataMember(Order = 16)]
		public string Subject
		{
			get
			{
				return this._Subject;
			}
			set
			{
				// Strings compare by value, so assigning an equal copy raises no events, but null
				// and an empty string count as different.
				if ((this._Subject != value))
				{
					this.SendPropertyChanging();
					this._Subject = value;
					this.SendPropertyChanged("Subject");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlertText", DbType="NVarChar(MAX)")]
		[DataMember(Order = 17)]
		public string AlertText
		{
			get
			{
				return this._AlertText;
			}
			set
			{
				if ((this._AlertText != value))
				{
					this.SendPropertyChanging();
					this._AlertText = value;
					this.SendPropertyChanged("AlertText");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Tags", DbType="NVarChar(MAX)")]
		[DataMember(Order = 18)]
		public string Tags
		{
			get
			{
				return this._Tags;
			}
			set
			{
				if ((this._Tags != value))
				{
					this.SendPropertyChanging();
					this._Tags = value;
					this.SendPropertyChanged("Tags");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_WorkflowType", DbType="Int")]
		[DataMember(Order = 19)]
		public System.Nullable<int> WorkflowType
		{
			get
			{
				return this._WorkflowType;
			}
			set
			{
				if ((this._WorkflowType != value))
				{
					this.SendPropertyChanging();
					this._WorkflowType = value;
					this.SendPropertyChanged("WorkflowType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastModified", DbType="DateTime")]
		[DataMember(Order = 20)]
		public System.Nullable<System.DateTime> LastModified
		{
			get
			{
				return this._LastModified;
			}
			set
			{
				if ((this._LastModified != value))
				{
					this.SendPropertyChanging();
					this._LastModified = value;
					this.SendPropertyChanged("LastModified");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeliveriesRequired", DbType="Int NOT NULL")]
		[DataMember(Order = 21)]
		public int DeliveriesRequired
		{
			get
			{
				return this._DeliveriesRequired;
			}
			set
			{
				if ((this._DeliveriesRequired != value))
				{
					this.SendPropertyChanging();
					this._DeliveriesRequired = value;
					this.SendPropertyChanged("DeliveriesRequired");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AcknowledgementsRequired", DbType="Int NOT NULL")]
		[DataMember(Order = 22)]
		public int AcknowledgementsRequired
		{
			get
			{
				return this._AcknowledgementsRequired;
			}
			set
			{
				if ((this._AcknowledgementsRequired != value))
				{
					this.SendPropertyChanging();
					this._AcknowledgementsRequired = value;
					this.SendPropertyChanged("AcknowledgementsRequired");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Deliveries", DbType="Int NOT NULL")]
		[DataMember(Order = 23)]
		public int Deliveries
		{
			get
			{
				return this._Deliveries;
			}
			set
			{
				if ((this._Deliveries != value))
				{
					this.SendPropertyChanging();
					this._Deliveries = value;
					this.SendPropertyChanged("Deliveries");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Acknowledgements", DbType="Int NOT NULL")]
		[DataMember(Order = 24)]
		public int Acknowledgements
		{
			get
			{
				return this._Acknowledgements;
			}
			set
			{
				if ((this._Acknowledgements != value))
				{
					this.SendPropertyChanging();
					this._Acknowledgements = value;
					this.SendPropertyChanged("Acknowledgements");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConferenceID", DbType="Int")]
		[DataMember(Order = 25)]
		public System.Nullable<int> ConferenceID
		{
			get
			{
				return this._ConferenceID;
			}
			set
			{
				if ((this._ConferenceID != value))
				{
					// Same rule as ID: with a Conference loaded or assigned, ConferenceID follows
					// that entity and cannot be set on its own.
					if (this._Conference.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ConferenceID = value;
					this.SendPropertyChanged("ConferenceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlertDestinationID", DbType="Int NOT NULL")]
		[DataMember(Order = 26)]
		public int AlertDestinationID
		{
			get
			{
				return this._AlertDestinationID;
			}
			set
			{
				if ((this._AlertDestinationID != value))
				{
					this.SendPropertyChanging();
					this._AlertDestinationID = value;
					this.SendPropertyChanged("AlertDestinationID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SourceID", DbType="Int")]
		[DataMember(Order = 27)]
		public System.Nullable<int> SourceID
		{
			get
			{
				return this._SourceID;
			}
			set
			{
				if ((this._SourceID != value))
				{
					this.SendPropertyChanging();
					this._SourceID = value;
					this.SendPropertyChanged("SourceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SourceType", DbType="Int")]
		[DataMember(Order = 28)]
		public System.Nullable<int> SourceType
		{
			get
			{
				return this._SourceType;
			}
			set
			{
				if ((this._SourceType != value))
				{
					this.SendPropertyChanging();
					this._SourceType = value;
					this.SendPropertyChanged("SourceType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AlertDetail_AlertTimeline", Storage="_AlertTimelines", ThisKey="ID", OtherKey="AlertID")]
		[DataMember(Order = 29, EmitDefaultValue = false)]
		public EntitySet<AlertTimeline> AlertTimelines
		{
			get
			{
                // When serializing, a set that was never loaded or assigned returns null, and
                // EmitDefaultValue = false then drops the member, so serialization does not
                // enumerate the set and trigger a deferred load.
                if (serializing && !_AlertTimelines.HasLoadedOrAssignedValues)
                    return null;
				return this._AlertTimelines;
			}
			set
			{
				// Assign replaces the set's contents with the given items; the attach and detach
				// callbacks run for the items that come in and go out.
				this._AlertTimelines.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AlertDetail_AlertDestinationDetail", Storage="_AlertDestinationDetails", ThisKey="ID", OtherKey="AlertID")]
		[DataMember(Order = 30, EmitDefaultValue = false)]
		public EntitySet<AlertDestinationDetail> AlertDestinationDetails
		{
			get
			{
                if (serializing && !_AlertDestinationDetails.HasLoadedOrAssignedValues)
                    return null;
				return this._AlertDestinationDetails;
			}
			set
			{
				this._AlertDestinationDetails.Assign(value);
			}
		}
		
		/// <summary>
		/// Many-to-one link through ConferenceID; DeleteRule SET NULL describes the database rule
		/// that clears ConferenceID when the conference row is deleted.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Conference_AlertDetail", Storage="_Conference", ThisKey="ConferenceID", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
		public Conference Conference
		{
			get
			{
				return this._Conference.Entity;
			}
			set
			{
				Conference previousValue = this._Conference.Entity;
				// Runs on a real change, or when the reference has never been loaded or assigned,
				// so even assigning null to a fresh entity marks the reference as assigned and
				// raises events.
				if (((previousValue != value) 
							|| (this._Conference.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// The reference is cleared before this row is removed from the old
					// conference's AlertDetails, so that if that removal re-enters this setter
					// with null, the guard sees nothing left to change and does not recurse.
					if ((previousValue != null))
					{
						this._Conference.Entity = null;
						previousValue.AlertDetails.Remove(this);
					}
					// Example: assigning a conference with ID 12 adds this row to its AlertDetails
					// and sets _ConferenceID to 12; assigning null sets _ConferenceID to null.
					this._Conference.Entity = value;
					if ((value != null))
					{
						value.AlertDetails.Add(this);
						// The field is written directly rather than through ConferenceID, whose
						// setter would throw now that the reference has a value.
						this._ConferenceID = value.ID;
					}
					else
					{
						this._ConferenceID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Conference");
				}
			}
		}
		
		/// <summary>
		/// One-to-one link sharing the primary key (ID on both sides). DeleteOnNull means that
		/// setting this reference to null marks the row for deletion when changes are submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMTICKET_AlertDetail", Storage="_MMTICKET", ThisKey="ID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MMTICKET MMTICKET
		{
			get
			{
				return this._MMTICKET.Entity;
			}
			set
			{
				MMTICKET previousValue = this._MMTICKET.Entity;
				if (((previousValue != value) 
							|| (this._MMTICKET.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared before touching the old ticket's AlertDetail, for the same
						// re-entry reason as the Conference setter.
						this._MMTICKET.Entity = null;
						previousValue.AlertDetail = null;
					}
					this._MMTICKET.Entity = value;
					if ((value != null))
					{
						value.AlertDetail = this;
						// This row takes the ticket's ID as its own primary key, bypassing the ID
						// setter and its exception; with null the key falls back to 0.
						this._ID = value.ID;
					}
					else
					{
						this._ID = default(int);
					}
					this.SendPropertyChanged("MMTICKET");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Does nothing when no handler is subscribed.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A new args object is built on every call, carrying the name of the property that
		/// changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Called by the EntitySet when a timeline is added; raising Changing first lets the
		/// tracker record this entity before the child's reference moves.
		/// </summary>
		private void attach_AlertTimelines(AlertTimeline entity)
		{
			this.SendPropertyChanging();
			entity.AlertDetail = this;
		}
		
		/// <summary>
		/// Called by the EntitySet when a timeline is removed; it clears the child's reference to
		/// this row.
		/// </summary>
		private void detach_AlertTimelines(AlertTimeline entity)
		{
			this.SendPropertyChanging();
			entity.AlertDetail = null;
		}
		
		private void attach_AlertDestinationDetails(AlertDestinationDetail entity)
		{
			this.SendPropertyChanging();
			entity.AlertDetail = this;
		}
		
		private void detach_AlertDestinationDetails(AlertDestinationDetail entity)
		{
			this.SendPropertyChanging();
			entity.AlertDetail = null;
		}

		/// <summary>
		/// Shared by the constructor and OnDeserializing; it rebuilds both EntitySets with their
		/// callbacks and resets the parent references to empty, so any children held before are
		/// discarded.
		/// </summary>
		private void Initialize()
		{
			this._AlertTimelines = new EntitySet<AlertTimeline>(new Action<AlertTimeline>(this.attach_AlertTimelines), new Action<AlertTimeline>(this.detach_AlertTimelines));
			this._AlertDestinationDetails = new EntitySet<AlertDestinationDetail>(new Action<AlertDestinationDetail>(this.attach_AlertDestinationDetails), new Action<AlertDestinationDetail>(this.detach_AlertDestinationDetails));
			this._Conference = default(EntityRef<Conference>);
			this._MMTICKET = default(EntityRef<MMTICKET>);
		}

        #region Custom Extension Methods
        /// <summary>
        /// The DataContract serializer does not run the constructor, so this restores the sets and
        /// references before member values are read into them.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        /// <summary>
        /// Paired with OnSerialized; the flag changes only what the collection getters return while
        /// this object is being written.
        /// </summary>
        [OnSerializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            serializing = true;
        }

        /// <summary>
        /// Resets the flag so that ordinary reads load and return the sets again.
        /// </summary>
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
