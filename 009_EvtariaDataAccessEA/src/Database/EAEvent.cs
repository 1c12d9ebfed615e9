/*
 * Maps one row of dbo.EAEvents for LINQ to SQL and for data-contract serialization. Each column
 * has a private field behind a property that raises change notifications, and an EventProvider
 * reference is kept in step with the EventProviderID column. A setter acts only when the value
 * actually differs, and then always runs the same sequence: the partial OnXChanging hook, a
 * PropertyChanging event, the field write, a PropertyChanged event carrying the property name, and
 * the OnXChanged hook. Initialize prepares the object and is called from both the constructor and
 * the deserialization callback. LoadDetails attaches a list of policy results that is neither a
 * column nor a data member.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;
using System.Xml.Linq;

using Evtaria.Common;
using Evtaria.Xml;
using Evtaria.DataAccess.EA.Policies;
using INotifyPropertyChanging = global::System.ComponentModel.INotifyPropertyChanging;
using INotifyPropertyChanged = global::System.ComponentModel.INotifyPropertyChanged;

namespace Evtaria.DataAccess.EA.Database
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.EAEvents")]
	[DataContract]
	public partial class EAEvent : INotifyPropertyChanging, INotifyPropertyChanged
	{
        /// <summary>
        /// This is not a mapped column and has no DataMember, so LINQ to SQL neither loads nor
        /// saves it and the data-contract serializer skips it; it stays null until LoadDetails or a
        /// caller sets it.
        /// </summary>
        public List<PolicyTriggerInfo> TriggeredPolicies { get; set; }

		#region Load Details

		/// <summary>
		/// Stores the given list reference itself as TriggeredPolicies, so later changes made
		/// through that list show up on this entity; passing null leaves the property null.
		/// </summary>
		internal void LoadDetails(MMEADataContext dataContext, List<PolicyTriggerInfo> policies)
        {
            TriggeredPolicies = policies;
		}

		#endregion

		/// <summary>
		/// One shared argument with an empty property name, reused by every SendPropertyChanging
		/// call so nothing is allocated per change; listeners cannot tell from it which property is
		/// about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _ID;
		
		private int _EventID;
		
		private string _EventName;
		
		private string _EventType;
		
		private System.DateTime _Timestamp;
		
		private string _ServiceFrom;
		
		private string _ServiceTo;
		
		private string _MsgData;
		
		private string _ServerID;
		
		private string _Status;
		
		private string _StatusText;
		
		private System.Nullable<int> _ReferenceID;
		
		private string _Username;
		
		private string _TriggeredRule;
		
		private System.Nullable<int> _Options;
		
		private System.Nullable<long> _EventsIndex;
		
		private string _ExternalID;
		
		private System.Nullable<int> _EventProviderID;
		
		private System.Nullable<int> _ModuleServiceID;

		/// <summary>
		/// Reference to the parent EventProvider. Its HasLoadedOrAssignedValue flag decides whether
		/// EventProviderID may still be written directly.
		/// </summary>
		private EntityRef<EventProvider> _EventProvider;
		
		#region Extensibility Method Definitions
		/// <summary>
		/// Partial methods without a body are removed by the compiler along with every call to
		/// them, so these hooks cost nothing unless another part of this partial class implements
		/// them.
		/// </summary>
		partial void OnLoaded();
		partial void OnValidate(System.Data.Linq.ChangeAction action);
		partial void OnCreated();
		partial void OnIDChanging(int value);
		partial void OnIDChanged();
		partial void OnEventIDChanging(int value);
		partial void OnEventIDChanged();
		partial void OnEventNameChanging(string value);
		partial void OnEventNameChanged();
		partial void OnEventTypeChanging(string value);
		partial void OnEventTypeChanged();
		partial void OnTimestampChanging(System.DateTime value);
		partial void OnTimestampChanged();
		partial void OnServiceFromChanging(string value);
		partial void OnServiceFromChanged();
		partial void OnServiceToChanging(string value);
		partial void OnServiceToChanged();
		partial void OnMsgDataChanging(string value);
		partial void OnMsgDataChanged();
		partial void OnServerIDChanging(string value);
		partial void OnServerIDChanged();
		partial void OnStatusChanging(string value);
		partial void OnStatusChanged();
		partial void OnStatusTextChanging(string value);
		partial void OnStatusTextChanged();
		partial void OnReferenceIDChanging(System.Nullable<int> value);
		partial void OnReferenceIDChanged();
		partial void OnUsernameChanging(string value);
		partial void OnUsernameChanged();
		partial void OnTriggeredRuleChanging(string value);
		partial void OnTriggeredRuleChanged();
		partial void OnOptionsChanging(System.Nullable<int> value);
		partial void OnOptionsChanged();
		partial void OnEventsIndexChanging(System.Nullable<long> value);
		partial void OnEventsIndexChanged();
		partial void OnExternalIDChanging(string value);
		partial void OnExternalIDChanged();
		partial void OnEventProviderIDChanging(System.Nullable<int> value);
		partial void OnEventProviderIDChanged();
		partial void OnModuleServiceIDChanging(System.Nullable<int> value);
		partial void OnModuleServiceIDChanged();
		#endregion
		
		public EAEvent()
		{
			// The constructor and OnDeserializing share Initialize, so both paths start with an
			// empty EventProvider reference and run OnCreated.
			this.Initialize();
		}
		
        /// <summary>
        /// Identity primary key: the database assigns it, and AutoSync.OnInsert makes LINQ to SQL
        /// copy the generated value back into _ID after an insert. A new entity therefore holds 0
        /// until it has been submitted.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        [global::System.Runtime.Serialization.DataMember(Order = 1)]
        public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// The equality guard means assigning the current value raises no events and runs
				// no hooks; for example, setting ID to 7 when it is already 7 does nothing.
				if ((this._ID != value))
				{
					this.OnIDChanging(value);
					// The changing notice goes out before the field is written, so a listener can
					// still read the old value.
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventID", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMember(Order = 2)]
        public int EventID
		{
			get
			{
				return this._EventID;
			}
			set
			{
				if ((this._EventID != value))
				{
					this.OnEventIDChanging(value);
					this.SendPropertyChanging();
					this._EventID = value;
					this.SendPropertyChanged("EventID");
					this.OnEventIDChanged();
				}
			}
		}
		
        /// <summary>
        /// CanBeNull=false mirrors the NOT NULL column, but the setter itself accepts null like any
        /// other value.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventName", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [global::System.Runtime.Serialization.DataMember(Order = 3)]
        public string EventName
		{
			get
			{
				return this._EventName;
			}
			set
			{
				// String != compares contents, so assigning an equal string held in a different
				// instance is also a no-op, and so is null over null.
				if ((this._EventName != value))
				{
					this.OnEventNameChanging(value);
					this.SendPropertyChanging();
					this._EventName = value;
					this.SendPropertyChanged("EventName");
					this.OnEventNameChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventType", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [global::System.Runtime.Serialization.DataMember(Order = 4)]
        public string EventType
		{
			get
			{
				return this._EventType;
			}
			set
			{
				if ((this._EventType != value))
				{
					this.OnEventTypeChanging(value);
					this.SendPropertyChanging();
					this._EventType = value;
					this.SendPropertyChanged("EventType");
					this.OnEventTypeChanged();
				}
			}
		}
		
        /// <summary>
        /// DateTime is a value type, so a new entity holds DateTime.MinValue here until a timestamp
        /// is assigned.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Timestamp", DbType="DateTime NOT NULL")]
        [global::System.Runtime.Serialization.DataMember(Order = 5)]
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
					this.OnTimestampChanging(value);
					this.SendPropertyChanging();
					this._Timestamp = value;
					this.SendPropertyChanged("Timestamp");
					this.OnTimestampChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceFrom", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [global::System.Runtime.Serialization.DataMember(Order = 6)]
        public string ServiceFrom
		{
			get
			{
				return this._ServiceFrom;
			}
			set
			{
				if ((this._ServiceFrom != value))
				{
					this.OnServiceFromChanging(value);
					this.SendPropertyChanging();
					this._ServiceFrom = value;
					this.SendPropertyChanged("ServiceFrom");
					this.OnServiceFromChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceTo", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [global::System.Runtime.Serialization.DataMember(Order = 7)]
        public string ServiceTo
		{
			get
			{
				return this._ServiceTo;
			}
			set
			{
				if ((this._ServiceTo != value))
				{
					this.OnServiceToChanging(value);
					this.SendPropertyChanging();
					this._ServiceTo = value;
					this.SendPropertyChanged("ServiceTo");
					this.OnServiceToChanged();
				}
			}
		}
		
        /// <summary>
        /// NVarChar(MAX) without NOT NULL, so unlike the 255-length strings MsgData may be null in
        /// the table.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MsgData", DbType="NVarChar(MAX)")]
        [global::System.Runtime.Serialization.DataMember(Order = 8)]
        public string MsgData
		{
			get
			{
				return this._MsgData;
			}
			set
			{
				if ((this._MsgData != value))
				{
					this.OnMsgDataChanging(value);
					this.SendPropertyChanging();
					this._MsgData = value;
					this.SendPropertyChanged("MsgData");
					this.OnMsgDataChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerID", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [global::System.Runtime.Serialization.DataMember(Order = 9)]
        public string ServerID
		{
			get
			{
				return this._ServerID;
			}
			set
			{
				if ((this._ServerID != value))
				{
					this.OnServerIDChanging(value);
					this.SendPropertyChanging();
					this._ServerID = value;
					this.SendPropertyChanged("ServerID");
					this.OnServerIDChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [global::System.Runtime.Serialization.DataMember(Order = 10)]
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
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StatusText", DbType="NVarChar(MAX)")]
        [global::System.Runtime.Serialization.DataMember(Order = 11)]
        public string StatusText
		{
			get
			{
				return this._StatusText;
			}
			set
			{
				if ((this._StatusText != value))
				{
					this.OnStatusTextChanging(value);
					this.SendPropertyChanging();
					this._StatusText = value;
					this.SendPropertyChanged("StatusText");
					this.OnStatusTextChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReferenceID", DbType="Int")]
        [global::System.Runtime.Serialization.DataMember(Order = 12)]
        public System.Nullable<int> ReferenceID
		{
			get
			{
				return this._ReferenceID;
			}
			set
			{
				// The comparison is lifted over Nullable: null against null counts as equal and
				// null against 5 as different, so clearing a ReferenceID that is already null
				// raises nothing.
				if ((this._ReferenceID != value))
				{
					this.OnReferenceIDChanging(value);
					this.SendPropertyChanging();
					this._ReferenceID = value;
					this.SendPropertyChanged("ReferenceID");
					this.OnReferenceIDChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Username", DbType="NVarChar(255)")]
        [global::System.Runtime.Serialization.DataMember(Order = 13)]
        public string Username
		{
			get
			{
				return this._Username;
			}
			set
			{
				if ((this._Username != value))
				{
					this.OnUsernameChanging(value);
					this.SendPropertyChanging();
					this._Username = value;
					this.SendPropertyChanged("Username");
					this.OnUsernameChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TriggeredRule", DbType="NVarChar(255)")]
        [global::System.Runtime.Serialization.DataMember(Order = 14)]
        public string TriggeredRule
		{
			get
			{
				return this._TriggeredRule;
			}
			set
			{
				if ((this._TriggeredRule != value))
				{
					this.OnTriggeredRuleChanging(value);
					this.SendPropertyChanging();
					this._TriggeredRule = value;
					this.SendPropertyChanged("TriggeredRule");
					this.OnTriggeredRuleChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
        [global::System.Runtime.Serialization.DataMember(Order = 15)]
        public System.Nullable<int> Options
		{
			get
			{
				return this._Options;
			}
			set
			{
				if ((this._Options != value))
				{
					this.OnOptionsChanging(value);
					this.SendPropertyChanging();
					this._Options = value;
					this.SendPropertyChanged("Options");
					this.OnOptionsChanged();
				}
			}
		}
		
        /// <summary>
        /// The database fills this column. AutoSync.Always re-reads it after every insert and
        /// update, and UpdateCheck.Never leaves it out of the optimistic concurrency check.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventsIndex", AutoSync=AutoSync.Always, DbType="BigInt", IsDbGenerated=true, UpdateCheck=UpdateCheck.Never)]
        [global::System.Runtime.Serialization.DataMember(Order = 16)]
        public System.Nullable<long> EventsIndex
		{
			get
			{
				return this._EventsIndex;
			}
			set
			{
				if ((this._EventsIndex != value))
				{
					this.OnEventsIndexChanging(value);
					this.SendPropertyChanging();
					this._EventsIndex = value;
					this.SendPropertyChanged("EventsIndex");
					this.OnEventsIndexChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExternalID", DbType="NVarChar(MAX)")]
        [global::System.Runtime.Serialization.DataMember(Order = 17)]
        public string ExternalID
		{
			get
			{
				return this._ExternalID;
			}
			set
			{
				if ((this._ExternalID != value))
				{
					this.OnExternalIDChanging(value);
					this.SendPropertyChanging();
					this._ExternalID = value;
					this.SendPropertyChanged("ExternalID");
					this.OnExternalIDChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventProviderID", DbType="Int")]
        [global::System.Runtime.Serialization.DataMember(Order = 18)]
        public System.Nullable<int> EventProviderID
		{
			get
			{
				return this._EventProviderID;
			}
			set
			{
				if ((this._EventProviderID != value))
				{
					// Once the EventProvider reference has been loaded or assigned, the key can
					// change only through the EventProvider property. Writing the ID directly
					// throws ForeignKeyReferenceAlreadyHasValueException, which keeps the key and
					// the reference from disagreeing.
					if (this._EventProvider.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnEventProviderIDChanging(value);
					this.SendPropertyChanging();
					this._EventProviderID = value;
					this.SendPropertyChanged("EventProviderID");
					this.OnEventProviderIDChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleServiceID", DbType="Int")]
        [global::System.Runtime.Serialization.DataMember(Order = 19)]
        public System.Nullable<int> ModuleServiceID
		{
			get
			{
				return this._ModuleServiceID;
			}
			set
			{
				if ((this._ModuleServiceID != value))
				{
					this.OnModuleServiceIDChanging(value);
					this.SendPropertyChanging();
					this._ModuleServiceID = value;
					this.SendPropertyChanged("ModuleServiceID");
					this.OnModuleServiceIDChanged();
				}
			}
		}
		
        /// <summary>
        /// ThisKey and OtherKey join EventProviderID here to ID on EventProvider. DeleteRule SET
        /// NULL records the database behaviour for this foreign key.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventProvider_EAEvent", Storage="_EventProvider", ThisKey="EventProviderID", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
        public EventProvider EventProvider
		{
			get
			{
				return this._EventProvider.Entity;
			}
			set
			{
				EventProvider previousValue = this._EventProvider.Entity;
				// The second condition lets a first assignment through even when it equals the
				// current entity, for example null on a never-loaded reference. The reference then
				// becomes marked as assigned and the key is synced.
				if (((previousValue != value) 
							|| (this._EventProvider.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before this event is removed from the old
						// parent's EAEvents. If that removal calls back into this setter with
						// null, the setter finds both the previous and the new value null on an
						// assigned reference and returns at once.
						this._EventProvider.Entity = null;
						previousValue.EAEvents.Remove(this);
					}
					this._EventProvider.Entity = value;
					if ((value != null))
					{
						value.EAEvents.Add(this);
						// Writes the key field directly, bypassing the EventProviderID setter,
						// which would throw now that the reference is assigned; no separate
						// EventProviderID change notice is raised.
						this._EventProviderID = value.ID;
					}
					else
					{
						// Detaching the provider also clears the key, leaving EventProviderID
						// null.
						this._EventProviderID = default(Nullable<int>);
					}
					this.SendPropertyChanged("EventProvider");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging() {
			// Raises PropertyChanging only when a handler is subscribed; every setter calls this
			// before it writes its field.
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this.PropertyChanged != null))
			{
				// A new argument carrying the property name is created on each call, unlike the
				// shared empty instance used for PropertyChanging.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void Initialize()
		{
			// Puts the reference into its default unloaded state, with no entity and
			// HasLoadedOrAssignedValue false, and then runs the OnCreated hook.
			this._EventProvider = default(EntityRef<EventProvider>);
			OnCreated();
		}

		/// <summary>
		/// DataContractSerializer creates the object without running its constructor. This callback
		/// runs before any members are read and repeats Initialize, so the EventProvider reference
		/// starts out as it does on a constructed instance.
		/// </summary>
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}
	}

}

#pragma warning restore 1591
