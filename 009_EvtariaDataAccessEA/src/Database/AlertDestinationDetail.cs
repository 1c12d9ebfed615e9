/*
 * Maps one row of the AlertDestinationDetails table to an object that LINQ to SQL can track and
 * that a data contract serializer can write and read. Each column property writes a private
 * backing field and, only when the value differs, raises PropertyChanging before the write and
 * PropertyChanged after it, which lets a DataContext detect edits. Two associations link the row
 * to its parent AlertDetail through AlertID and to its child CloudTeamAlert rows through ID, and
 * their setters and callbacks keep both ends in step. The serializing flag is set and cleared by
 * the serialization hooks, so the child set is not loaded just to be written out.
 */
namespace Evtaria.DataAccess.EA.Database {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using System.Runtime.Serialization;
	
	/// <summary>
	/// Only the properties marked DataMember are serialized, in the order set by Order; AlertDetail
	/// has no DataMember, so the parent is not written out with this row.
	/// </summary>
	[Table(Name="dbo.AlertDestinationDetails")]
	[DataContract]
	public class AlertDestinationDetail : INotifyPropertyChanging, INotifyPropertyChanged {
		
		/// <summary>
		/// Holds 0 on a new object unless it is set, until an insert fills in the database key.
		/// </summary>
		private int _ID;

		// Backing fields of the mapped columns

		private int _AlertID;

		/// <summary>
		/// TinyInt columns map to byte, so these fields hold values from 0 to 255.
		/// </summary>
		private byte _Status;

		private string _StatusDescription;

		private byte _ViewStatus;

		private byte _Severity;

		private System.DateTime _TimeStamp;

		private int _AlertOptions;

		private byte _Type;

		private string _Medium;

		private System.Nullable<int> _DestinationID;

		private System.Nullable<int> _DestinationContainerID;

		private System.Nullable<int> _DestinationEntityID;

		private string _MsgData;

		private System.Nullable<int> _StatusChangeUserEntityID;

		private System.Nullable<int> _LastNotifiedUserEntityID;

		private System.Nullable<byte> _AlertingTimes;

		private System.Nullable<int> _WorkflowType;

		private System.Nullable<System.DateTime> _LastModified;

		private int _DeliveriesRequired;

		private int _AcknowledgementsRequired;

		private int _Deliveries;

		private int _Acknowledgements;

		private System.Nullable<int> _ConferenceID;

		// Private EntitySets and EntityRefs

		private EntitySet<CloudTeamAlert> _CloudTeamAlerts;

		/// <summary>
		/// Reference to the parent AlertDetail; the AlertID setter checks whether this has been
		/// loaded or assigned.
		/// </summary>
		private EntityRef<AlertDetail> _AlertDetail;
		
		// Set while serializing, so that unloaded associations are not lazy loaded

		private bool serializing;
		
		/// <summary>
		/// Sets up the association holders; deserialization does not run this constructor, so
		/// OnDeserializing also calls Initialize.
		/// </summary>
		public AlertDestinationDetail() {
			Initialize();
		}

		/// <summary>
		/// Identity column: IsDbGenerated keeps LINQ to SQL from sending a value on insert, and
		/// AutoSync.OnInsert copies the new key back into _ID after the insert.
		/// </summary>
		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMember(Order = 1)]
		public int ID {
			get {
				return this._ID;
			}
			set {
				// Every column setter in this class uses this check, so assigning 5 over 5 raises
				// no notification and leaves the entity unmarked.
				if ((this._ID != value)) {
					// Send the notification that the property is about to change
					this.SendPropertyChanging();
					this._ID = value;
					// Send the notification that the property changed
					this.SendPropertyChanged("ID");
				}
			}
		}

		/// <summary>
		/// Foreign key to the parent AlertDetail's ID; the AlertDetail setter also writes the
		/// backing field directly, bypassing this setter and its notifications.
		/// </summary>
		[Column(Storage="_AlertID", DbType="Int NOT NULL")]
		[DataMember(Order = 2)]
		public int AlertID {
			get {
				return this._AlertID;
			}
			set {
				if ((this._AlertID != value)) {
					// Once the parent reference has been loaded or assigned, the key can change
					// only through the AlertDetail property; with a parent of ID 7 loaded, setting
					// AlertID to 8 throws, and setting it to 7 again does nothing.
					if (_AlertDetail.HasLoadedOrAssignedValue) {
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._AlertID = value;
					this.SendPropertyChanged("AlertID");
				}
			}
		}

		[Column(Storage="_Status", DbType="TinyInt NOT NULL")]
		[DataMember(Order = 3)]
		public byte Status {
			get {
				return this._Status;
			}
			set {
				if ((this._Status != value)) {
					this.SendPropertyChanging();
					this._Status = value;
					this.SendPropertyChanged("Status");
				}
			}
		}

		[Column(Storage="_StatusDescription", DbType="NVarChar(MAX)")]
		[DataMember(Order = 4)]
		public string StatusDescription {
			get {
				return this._StatusDescription;
			}
			set {
				if ((this._StatusDescription != value)) {
					this.SendPropertyChanging();
					this._StatusDescription = value;
					this.SendPropertyChanged("StatusDescription");
				}
			}
		}

		[Column(Storage="_ViewStatus", DbType="TinyInt NOT NULL")]
		[DataMember(Order = 5)]
		public byte ViewStatus {
			get {
				return this._ViewStatus;
			}
			set {
				if ((this._ViewStatus != value)) {
					this.SendPropertyChanging();
					this._ViewStatus = value;
					this.SendPropertyChanged("ViewStatus");
				}
			}
		}

		[Column(Storage="_Severity", DbType="TinyInt NOT NULL")]
		[DataMember(Order = 6)]
		public byte Severity {
			get {
				return this._Severity;
			}
			set {
				if ((this._Severity != value)) {
					this.SendPropertyChanging();
					this._Severity = value;
					this.SendPropertyChanged("Severity");
				}
			}
		}

		[Column(Storage="_TimeStamp", DbType="DateTime NOT NULL")]
		[DataMember(Order = 7)]
		public System.DateTime TimeStamp {
			get {
				return this._TimeStamp;
			}
			set {
				if ((this._TimeStamp != value)) {
					this.SendPropertyChanging();
					this._TimeStamp = value;
					this.SendPropertyChanged("TimeStamp");
				}
			}
		}

		[Column(Storage="_AlertOptions", DbType="Int NOT NULL")]
		[DataMember(Order = 8)]
		public int AlertOptions {
			get {
				return this._AlertOptions;
			}
			set {
				if ((this._AlertOptions != value)) {
					this.SendPropertyChanging();
					this._AlertOptions = value;
					this.SendPropertyChanged("AlertOptions");
				}
			}
		}

		[Column(Storage="_Type", DbType="TinyInt NOT NULL")]
		[DataMember(Order = 9)]
		public byte Type {
			get {
				return this._Type;
			}
			set {
				if ((this._Type != value)) {
					this.SendPropertyChanging();
					this._Type = value;
					this.SendPropertyChanged("Type");
				}
			}
		}

		/// <summary>
		/// CanBeNull=false matches the NOT NULL column, so a null left here fails when the row is
		/// written.
		/// </summary>
		[Column(Storage="_Medium", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		[DataMember(Order = 10)]
		public string Medium {
			get {
				return this._Medium;
			}
			set {
				if ((this._Medium != value)) {
					this.SendPropertyChanging();
					this._Medium = value;
					this.SendPropertyChanged("Medium");
				}
			}
		}

		/// <summary>
		/// For nullable fields, != treats null and any value as different, so setting null over 3
		/// notifies, and setting null over null does not.
		/// </summary>
		[Column(Storage="_DestinationID", DbType="Int")]
		[DataMember(Order = 11)]
		public System.Nullable<int> DestinationID {
			get {
				return this._DestinationID;
			}
			set {
				if ((this._DestinationID != value)) {
					this.SendPropertyChanging();
					this._DestinationID = value;
					this.SendPropertyChanged("DestinationID");
				}
			}
		}

		[Column(Storage="_DestinationContainerID", DbType="Int")]
		[DataMember(Order = 12)]
		public System.Nullable<int> DestinationContainerID {
			get {
				return this._DestinationContainerID;
			}
			set {
				if ((this._DestinationContainerID != value)) {
					this.SendPropertyChanging();
					this._DestinationContainerID = value;
					this.SendPropertyChanged("DestinationContainerID");
				}
			}
		}

		[Column(Storage="_DestinationEntityID", DbType="Int")]
		[DataMember(Order = 13)]
		public System.Nullable<int> DestinationEntityID {
			get {
				return this._DestinationEntityID;
			}
			set {
				if ((this._DestinationEntityID != value)) {
					this.SendPropertyChanging();
					this._DestinationEntityID = value;
					this.SendPropertyChanged("DestinationEntityID");
				}
			}
		}

		[Column(Storage="_MsgData", DbType="NVarChar(MAX)")]
		[DataMember(Order = 14)]
		public string MsgData {
			get {
				return this._MsgData;
			}
			set {
				if ((this._MsgData != value)) {
					this.SendPropertyChanging();
					this._MsgData = value;
					this.SendPropertyChanged("MsgData");
				}
			}
		}

		[Column(Storage="_StatusChangeUserEntityID", DbType="Int")]
		[DataMember(Order = 15)]
		public System.Nullable<int> StatusChangeUserEntityID {
			get {
				return this._StatusChangeUserEntityID;
			}
			set {
				if ((this._StatusChangeUserEntityID != value)) {
					this.SendPropertyChanging();
					this._StatusChangeUserEntityID = value;
					this.SendPropertyChanged("StatusChangeUserEntityID");
				}
			}
		}

		[Column(Storage="_LastNotifiedUserEntityID", DbType="Int")]
		[DataMember(Order = 16)]
		public System.Nullable<int> LastNotifiedUserEntityID {
			get {
				return this._LastNotifiedUserEntityID;
			}
			set {
				if ((this._LastNotifiedUserEntityID != value)) {
					this.SendPropertyChanging();
					this._LastNotifiedUserEntityID = value;
					this.SendPropertyChanged("LastNotifiedUserEntityID");
				}
			}
		}

		[Column(Storage="_AlertingTimes", DbType="TinyInt")]
		[DataMember(Order = 17)]
		public System.Nullable<byte> AlertingTimes {
			get {
				return this._AlertingTimes;
			}
			set {
				if ((this._AlertingTimes != value)) {
					this.SendPropertyChanging();
					this._AlertingTimes = value;
					this.SendPropertyChanged("AlertingTimes");
				}
			}
		}

		[Column(Storage="_WorkflowType", DbType="Int")]
		[DataMember(Order = 18)]
		public System.Nullable<int> WorkflowType {
			get {
				return this._WorkflowType;
			}
			set {
				if ((this._WorkflowType != value)) {
					this.SendPropertyChanging();
					this._WorkflowType = value;
					this.SendPropertyChanged("WorkflowType");
				}
			}
		}

		[Column(Storage="_LastModified", DbType="DateTime")]
		[DataMember(Order = 19)]
		public System.Nullable<System.DateTime> LastModified {
			get {
				return this._LastModified;
			}
			set {
				if ((this._LastModified != value)) {
					this.SendPropertyChanging();
					this._LastModified = value;
					this.SendPropertyChanged("LastModified");
				}
			}
		}

		[Column(Storage="_DeliveriesRequired", DbType="Int NOT NULL")]
		[DataMember(Order = 20)]
		public int DeliveriesRequired {
			get {
				return this._DeliveriesRequired;
			}
			set {
				if ((this._DeliveriesRequired != value)) {
					this.SendPropertyChanging();
					this._DeliveriesRequired = value;
					this.SendPropertyChanged("DeliveriesRequired");
				}
			}
		}

		[Column(Storage="_AcknowledgementsRequired", DbType="Int NOT NULL")]
		[DataMember(Order = 21)]
		public int AcknowledgementsRequired {
			get {
				return this._AcknowledgementsRequired;
			}
			set {
				if ((this._AcknowledgementsRequired != value)) {
					this.SendPropertyChanging();
					this._AcknowledgementsRequired = value;
					this.SendPropertyChanged("AcknowledgementsRequired");
				}
			}
		}

		[Column(Storage="_Deliveries", DbType="Int NOT NULL")]
		[DataMember(Order = 22)]
		public int Deliveries {
			get {
				return this._Deliveries;
			}
			set {
				if ((this._Deliveries != value)) {
					this.SendPropertyChanging();
					this._Deliveries = value;
					this.SendPropertyChanged("Deliveries");
				}
			}
		}

		[Column(Storage="_Acknowledgements", DbType="Int NOT NULL")]
		[DataMember(Order = 23)]
		public int Acknowledgements {
			get {
				return this._Acknowledgements;
			}
			set {
				if ((this._Acknowledgements != value)) {
					this.SendPropertyChanging();
					this._Acknowledgements = value;
					this.SendPropertyChanged("Acknowledgements");
				}
			}
		}

		[Column(Storage="_ConferenceID", DbType="Int")]
		[DataMember(Order = 24)]
		public System.Nullable<int> ConferenceID {
			get {
				return this._ConferenceID;
			}
			set {
				if ((this._ConferenceID != value)) {
					this.SendPropertyChanging();
					this._ConferenceID = value;
					this.SendPropertyChanged("ConferenceID");
				}
			}
		}

		/// <summary>
		/// One-to-many link to the CloudTeamAlert rows whose AlertDestinationID equals this ID;
		/// because of EmitDefaultValue=false, a null from the getter leaves the member out of the
		/// serialized output.
		/// </summary>
		[Association(Name="AlertDestinationDetail_CloudTeamAlert", Storage="_CloudTeamAlerts", ThisKey="ID", OtherKey="AlertDestinationID")]
		[DataMember(Order = 25, EmitDefaultValue = false)]
		public EntitySet<CloudTeamAlert> CloudTeamAlerts {
			get {
				// Returning null here, together with EmitDefaultValue=false, drops the member from
				// the output instead of writing a freshly queried list; outside serialization the
				// set is returned as it is.
				if (serializing && !_CloudTeamAlerts.HasLoadedOrAssignedValues) return null;
				return this._CloudTeamAlerts;
			}
			set {
				// Assign replaces the set's contents with the given items; each item added or
				// removed goes through attach_CloudTeamAlerts or detach_CloudTeamAlerts.
				this._CloudTeamAlerts.Assign(value);
			}
		}

		/// <summary>
		/// Many-to-one link to the parent through AlertID; DeleteOnNull=true means setting this to
		/// null marks the row for deletion on SubmitChanges rather than leaving it without a
		/// parent.
		/// </summary>
		[Association(Name="AlertDetail_AlertDestinationDetail", Storage="_AlertDetail", ThisKey="AlertID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public AlertDetail AlertDetail {
			get {
				return this._AlertDetail.Entity;
			}
			set {
				// The block also runs when the value is unchanged but nothing has been loaded or
				// assigned yet, so the first assignment, even of null, records the reference and
				// sets AlertID.
				AlertDetail previousValue = this._AlertDetail.Entity;
				if (((previousValue != value) 
							|| (this._AlertDetail.HasLoadedOrAssignedValue == false))) {
					this.SendPropertyChanging();
					// Unlinks from the old parent first, clearing the reference and removing this
					// row from that parent's AlertDestinationDetails, so the row is never listed
					// under two parents.
					if ((previousValue != null)) {
						this._AlertDetail.Entity = null;
						previousValue.AlertDestinationDetails.Remove(this);
					}
					this._AlertDetail.Entity = value;
					if ((value != null)) {
						// Adds this row to the new parent's collection so that side matches the
						// new reference.
						value.AlertDestinationDetails.Add(this);
						// Writes the field rather than AlertID, because that setter would now
						// throw since a reference is assigned; for a parent with ID 7, _AlertID
						// becomes 7.
						this._AlertID = value.ID;
					}
					else {
						// With no parent, the key falls back to 0.
						this._AlertID = default(int);
					}
					this.SendPropertyChanged("AlertDetail");
				}
			}
		}

		#region INotifyPropertyChanging Members

		public event PropertyChangingEventHandler PropertyChanging;

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
		
		// Raise the change notifications; propertyName is the name of the property that changed.

		protected virtual void SendPropertyChanging() {
			// Listeners are called only when at least one is subscribed, and the empty-name args
			// tell them only that this object is about to change, not which property.
			if ((this.PropertyChanging != null)) {
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Raised after the backing field is written and carries the property's name, so listeners
		/// read the new value.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this.PropertyChanged != null)) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Callback that the CloudTeamAlerts set runs when a child is added; it points the child's
		/// parent reference at this row.
		/// </summary>
		private void attach_CloudTeamAlerts(CloudTeamAlert entity) {
			this.SendPropertyChanging();
			entity.AlertDestinationDetail = this;
		}
		
		/// <summary>
		/// Callback that runs when a child leaves the set; it clears the child's parent reference.
		/// </summary>
		private void detach_CloudTeamAlerts(CloudTeamAlert entity) {
			this.SendPropertyChanging();
			entity.AlertDestinationDetail = null;
		}

		// Initializations shared by the constructor and deserialization
		
		private void Initialize() {
			// The set is built with the attach and detach callbacks, so each add or remove updates
			// the child's side of the link.
			this._CloudTeamAlerts = new EntitySet<CloudTeamAlert>(new Action<CloudTeamAlert>(this.attach_CloudTeamAlerts), new Action<CloudTeamAlert>(this.detach_CloudTeamAlerts));
			// A default EntityRef has nothing loaded or assigned, so AlertID can be set freely
			// until a parent is attached or loaded.
			this._AlertDetail = default(EntityRef<AlertDetail>);
		}
		
		// Hook called when deserializing, so the associations get wired up
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(System.Runtime.Serialization.StreamingContext context) {
		    // Runs before any member is read back; without it, _CloudTeamAlerts would be null when
		    // the CloudTeamAlerts setter calls Assign.
		    Initialize();
		}

		[OnSerializing()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnSerializing(StreamingContext context) {
		    // Turns on the null-for-unloaded behaviour of CloudTeamAlerts while this object is
		    // being written.
		    this.serializing = true;
		}

		[OnSerialized()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnSerialized(StreamingContext context)
		{
		    // Turns it back off, so normal reads of CloudTeamAlerts return the set and may load
		    // it.
		    this.serializing = false;
		}
		
		/// <summary>
		/// One shared instance with an empty name is reused by every changing notification instead
		/// of creating new args on each call.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs =
		    new PropertyChangingEventArgs(String.Empty);
	}
}
