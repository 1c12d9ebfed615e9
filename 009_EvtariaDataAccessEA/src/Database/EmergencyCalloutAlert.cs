/*
 * A LINQ to SQL entity mapped to the dbo.EmergencyCalloutAlerts table, and also a data contract
 * whose nineteen column properties serialize in a fixed order. Each column setter compares the new
 * value to the stored field, raises PropertyChanging, writes the field, then raises
 * PropertyChanged, so a change tracker listening to the events sees every real edit. Two foreign
 * keys, EmergencyCalloutInstanceID and AlertID, are paired with EntityRef associations. The
 * association setters keep the key field and the other side's EmergencyCalloutAlerts collection in
 * step. The key setters refuse changes once the related entity is loaded or assigned. Initialize
 * resets both references, and it runs from the constructor and again before data contract
 * deserialization.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Database
{
	[Table(Name="dbo.EmergencyCalloutAlerts")]
	[DataContract]
	public class EmergencyCalloutAlert : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name is passed on every PropertyChanging
		/// raise, so listeners learn that something is about to change but not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

		private int _ID;

		private int _EmergencyCalloutInstanceID;

		private System.Nullable<int> _AlertID;

		private string _AlertStatus;

		private string _Medium;

		private System.Nullable<int> _DestinationID;

		private string _DestinationName;

		private int _DestinationType;

		private int _Priority;

		private System.DateTime _CreationTime;

		private System.Nullable<System.DateTime> _AcceptedTime;

		private System.Nullable<System.DateTime> _ClosingTime;

		private System.Nullable<System.DateTime> _Timeout;

		private System.Nullable<int> _StatusChangeUserID;

		private string _StatusChangeUserName;

		private string _StatusChangeReason;

		private int _Options;

		private int _GroupID;

		private int _TextID;

		/// <summary>
		/// Holds the related instance and tracks whether it has been loaded or assigned; that flag
		/// decides whether the matching key setter may still change the raw ID.
		/// </summary>
		private EntityRef<EmergencyCalloutInstance> _EmergencyCalloutInstance;

		private EntityRef<MMTICKET> _MMTICKET;

		/// <summary>
		/// Routes through Initialize so construction and deserialization start from the same empty
		/// association state.
		/// </summary>
		public EmergencyCalloutAlert()
		{
			this.Initialize();
		}

		/// <summary>
		/// The value comes from the database identity column, and AutoSync.OnInsert copies the
		/// generated number back into this field after an insert.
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
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}

		[Column(Storage="_EmergencyCalloutInstanceID", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
		public int EmergencyCalloutInstanceID
		{
			get
			{
				return this._EmergencyCalloutInstanceID;
			}
			set
			{
				if ((this._EmergencyCalloutInstanceID != value))
				{
					// Once the instance reference is loaded or assigned, the key may only change
					// through the EmergencyCalloutInstance property; writing the raw ID here would
					// leave key and entity disagreeing, so it throws instead.
					if (this._EmergencyCalloutInstance.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._EmergencyCalloutInstanceID = value;
					this.SendPropertyChanged("EmergencyCalloutInstanceID");
				}
			}
		}

		[Column(Storage="_AlertID", DbType="Int")]
		[DataMember(Order=3)]
		public System.Nullable<int> AlertID
		{
			get
			{
				return this._AlertID;
			}
			set
			{
				// Lifted nullable comparison: null against 5 counts as a change, while null
				// against null does not, so clearing an already empty key raises no events.
				if ((this._AlertID != value))
				{
					// Same rule as EmergencyCalloutInstanceID: after MMTICKET is loaded or
					// assigned, AlertID must change through that association property.
					if (this._MMTICKET.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._AlertID = value;
					this.SendPropertyChanged("AlertID");
				}
			}
		}

		/// <summary>
		/// The setter itself does no null check even though the column is mapped as not nullable.
		/// </summary>
		[Column(Storage="_AlertStatus", DbType="NVarChar(20) NOT NULL", CanBeNull=false)]
		[DataMember(Order=4)]
		public string AlertStatus
		{
			get
			{
				return this._AlertStatus;
			}
			set
			{
				// String inequality here compares contents, so assigning an equal but separate
				// string raises no events.
				if ((this._AlertStatus != value))
				{
					this.SendPropertyChanging();
					this._AlertStatus = value;
					this.SendPropertyChanged("AlertStatus");
				}
			}
		}

		[Column(Storage="_Medium", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		[DataMember(Order=5)]
		public string Medium
		{
			get
			{
				return this._Medium;
			}
			set
			{
				if ((this._Medium != value))
				{
					this.SendPropertyChanging();
					this._Medium = value;
					this.SendPropertyChanged("Medium");
				}
			}
		}

		[Column(Storage="_DestinationID", DbType="Int")]
		[DataMember(Order=6)]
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

		[Column(Storage="_DestinationName", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[DataMember(Order=7)]
		public string DestinationName
		{
			get
			{
				return this._DestinationName;
			}
			set
			{
				if ((this._DestinationName != value))
				{
					this.SendPropertyChanging();
					this._DestinationName = value;
					this.SendPropertyChanged("DestinationName");
				}
			}
		}

		[Column(Storage="_DestinationType", DbType="Int NOT NULL")]
		[DataMember(Order=8)]
		public int DestinationType
		{
			get
			{
				return this._DestinationType;
			}
			set
			{
				if ((this._DestinationType != value))
				{
					this.SendPropertyChanging();
					this._DestinationType = value;
					this.SendPropertyChanged("DestinationType");
				}
			}
		}

		[Column(Storage="_Priority", DbType="Int NOT NULL")]
		[DataMember(Order=9)]
		public int Priority
		{
			get
			{
				return this._Priority;
			}
			set
			{
				if ((this._Priority != value))
				{
					this.SendPropertyChanging();
					this._Priority = value;
					this.SendPropertyChanged("Priority");
				}
			}
		}

		[Column(Storage="_CreationTime", DbType="DateTime NOT NULL")]
		[DataMember(Order=10)]
		public System.DateTime CreationTime
		{
			get
			{
				return this._CreationTime;
			}
			set
			{
				if ((this._CreationTime != value))
				{
					this.SendPropertyChanging();
					this._CreationTime = value;
					this.SendPropertyChanged("CreationTime");
				}
			}
		}

		[Column(Storage="_AcceptedTime", DbType="DateTime")]
		[DataMember(Order=11)]
		public System.Nullable<System.DateTime> AcceptedTime
		{
			get
			{
				return this._AcceptedTime;
			}
			set
			{
				if ((this._AcceptedTime != value))
				{
					this.SendPropertyChanging();
					this._AcceptedTime = value;
					this.SendPropertyChanged("AcceptedTime");
				}
			}
		}

		[Column(Storage="_ClosingTime", DbType="DateTime")]
		[DataMember(Order=12)]
		public System.Nullable<System.DateTime> ClosingTime
		{
			get
			{
				return this._ClosingTime;
			}
			set
			{
				if ((this._ClosingTime != value))
				{
					this.SendPropertyChanging();
					this._ClosingTime = value;
					this.SendPropertyChanged("ClosingTime");
				}
			}
		}

		[Column(Storage="_Timeout", DbType="DateTime")]
		[DataMember(Order=13)]
		public System.Nullable<System.DateTime> Timeout
		{
			get
			{
				return this._Timeout;
			}
			set
			{
				if ((this._Timeout != value))
				{
					this.SendPropertyChanging();
					this._Timeout = value;
					this.SendPropertyChanged("Timeout");
				}
			}
		}

		[Column(Storage="_StatusChangeUserID", DbType="Int")]
		[DataMember(Order=14)]
		public System.Nullable<int> StatusChangeUserID
		{
			get
			{
				return this._StatusChangeUserID;
			}
			set
			{
				if ((this._StatusChangeUserID != value))
				{
					this.SendPropertyChanging();
					this._StatusChangeUserID = value;
					this.SendPropertyChanged("StatusChangeUserID");
				}
			}
		}

		[Column(Storage="_StatusChangeUserName", DbType="NVarChar(255)")]
		[DataMember(Order=15)]
		public string StatusChangeUserName
		{
			get
			{
				return this._StatusChangeUserName;
			}
			set
			{
				if ((this._StatusChangeUserName != value))
				{
					this.SendPropertyChanging();
					this._StatusChangeUserName = value;
					this.SendPropertyChanged("StatusChangeUserName");
				}
			}
		}

		[Column(Storage="_StatusChangeReason", DbType="NVarChar(MAX)")]
		[DataMember(Order=16)]
		public string StatusChangeReason
		{
			get
			{
				return this._StatusChangeReason;
			}
			set
			{
				if ((this._StatusChangeReason != value))
				{
					this.SendPropertyChanging();
					this._StatusChangeReason = value;
					this.SendPropertyChanged("StatusChangeReason");
				}
			}
		}

		[Column(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=17)]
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

		[Column(Storage="_GroupID", DbType="Int NOT NULL")]
		[DataMember(Order=18)]
		public int GroupID
		{
			get
			{
				return this._GroupID;
			}
			set
			{
				if ((this._GroupID != value))
				{
					this.SendPropertyChanging();
					this._GroupID = value;
					this.SendPropertyChanged("GroupID");
				}
			}
		}

		[Column(Storage="_TextID", DbType="Int NOT NULL")]
		[DataMember(Order=19)]
		public int TextID
		{
			get
			{
				return this._TextID;
			}
			set
			{
				if ((this._TextID != value))
				{
					this.SendPropertyChanging();
					this._TextID = value;
					this.SendPropertyChanged("TextID");
				}
			}
		}

		/// <summary>
		/// DeleteOnNull means that setting this reference to null marks the alert for deletion on
		/// submit rather than leaving an orphan with key 0.
		/// </summary>
		[Association(Name="EmergencyCalloutInstance_EmergencyCalloutAlert", Storage="_EmergencyCalloutInstance", ThisKey="EmergencyCalloutInstanceID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public EmergencyCalloutInstance EmergencyCalloutInstance
		{
			get
			{
				return this._EmergencyCalloutInstance.Entity;
			}
			set
			{
				EmergencyCalloutInstance previousValue = this._EmergencyCalloutInstance.Entity;
				// The second condition lets the first assignment through even when the value
				// matches, for example null onto an untouched reference, so the reference becomes
				// marked as assigned.
				if (((previousValue != value) 
							|| (this._EmergencyCalloutInstance.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// Entity is cleared before Remove so that, if Remove calls back into this
					// setter with null, the guard above sees no change and returns instead of
					// recursing.
					if ((previousValue != null))
					{
						this._EmergencyCalloutInstance.Entity = null;
						previousValue.EmergencyCalloutAlerts.Remove(this);
					}
					this._EmergencyCalloutInstance.Entity = value;
					if ((value != null))
					{
						// Adds this alert to the new parent's collection so both sides of the
						// relation agree without a second call.
						value.EmergencyCalloutAlerts.Add(this);
						// Writes the field rather than the property, because the key setter would
						// throw now that the reference is assigned; no separate
						// EmergencyCalloutInstanceID change event is raised.
						this._EmergencyCalloutInstanceID = value.ID;
					}
					else
					{
						// Clearing the parent resets the key to 0, which together with
						// DeleteOnNull leaves the row to be deleted.
						this._EmergencyCalloutInstanceID = default(int);
					}
					this.SendPropertyChanged("EmergencyCalloutInstance");
				}
			}
		}

		/// <summary>
		/// Unlike the instance association, there is no DeleteOnNull here, so clearing the ticket
		/// only nulls AlertID and keeps the alert.
		/// </summary>
		[Association(Name="MMTICKET_EmergencyCalloutAlert", Storage="_MMTICKET", ThisKey="AlertID", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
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
						this._MMTICKET.Entity = null;
						previousValue.EmergencyCalloutAlerts.Remove(this);
					}
					this._MMTICKET.Entity = value;
					if ((value != null))
					{
						value.EmergencyCalloutAlerts.Add(this);
						// The ticket's ID is copied straight into the nullable key field,
						// bypassing the AlertID setter and its guard.
						this._AlertID = value.ID;
					}
					else
					{
						// Clearing the ticket sets AlertID to null, not 0, matching the nullable
						// column.
						this._AlertID = default(Nullable<int>);
					}
					this.SendPropertyChanged("MMTICKET");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Virtual so a derived entity can hook or replace notification; every column and
		/// association setter calls it before writing.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Association setters pass the association name, so a change of EmergencyCalloutInstance
		/// or MMTICKET reports only that name, not the key it rewrote.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// A fresh event argument is built on each raise so it carries the specific
				// property name, unlike the shared changing argument.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// A default EntityRef is empty and reports no loaded or assigned value, which re-enables
		/// the raw key setters.
		/// </summary>
		private void Initialize()
		{
			this._EmergencyCalloutInstance = default(EntityRef<EmergencyCalloutInstance>);
			this._MMTICKET = default(EntityRef<MMTICKET>);
		}

		/// <summary>
		/// The data contract serializer creates the object without running its constructor, so this
		/// hook resets the references before members are filled in.
		/// </summary>
		[System.Runtime.Serialization.OnDeserializing()] 
		[EditorBrowsable(EditorBrowsableState.Never)] 
		public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
		{
			// Without this call, a deserialized alert would start from whatever the serializer
			// left in the reference fields rather than from the empty state set by Initialize.
			this.Initialize();
		}
	}
}
