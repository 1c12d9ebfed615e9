/*
 * Maps one row of dbo.OnCallDutyReminders to an object that LINQ to SQL can track and
 * DataContractSerializer can send in DataMember order. Each column setter acts only when the value
 * really changes: it raises PropertyChanging, writes the field, then raises PropertyChanged, so
 * the change tracker sees every edit. The owning profile is linked by ProfileID and by two
 * references, MMPROFILE_Min and MMPROFILE, which both use that one key. Assigning either reference
 * rewrites ProfileID and moves this reminder between the profiles' OnCallDutyReminders
 * collections. Initialize empties both references on construction and again before
 * deserialization.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Database
{
	
	[Table(Name = "dbo.OnCallDutyReminders")]
	[DataContract]
	public class OnCallDutyReminder : INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// One shared argument with an empty property name is sent for every PropertyChanging
		/// event, so nothing is allocated per change; listeners learn which property changed only
		/// from the later PropertyChanged event.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _ID;

		private int _ProfileID;

		private int _Action;

		private int _TimeBeforeDuty;

		private string _MediaType;

		private string _Device;

		private int _MaxHierarchy;

		private int _Options;

		private System.Nullable<System.DateTime> _NextReminderTime;

		private System.Nullable<System.DateTime> _NextReminderShiftStart;

		private System.Nullable<int> _NextReminderShiftHierarchy;

		private System.Nullable<int> _NextReminderShiftOptions;

		private System.Nullable<System.DateTime> _LastModified;

		private int _ModifiedHandledBy;

		/// <summary>
		/// Both references hang off the same ProfileID column. While either one has a loaded or
		/// assigned entity, the ProfileID setter refuses to change the key.
		/// </summary>
		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;

		private EntityRef<MMPROFILE> _MMPROFILE;
		
		public OnCallDutyReminder()
		{
			this.Initialize();
		}
		
		/// <summary>
		/// The database generates ID as an identity value. AutoSync.OnInsert has LINQ to SQL copy
		/// the generated value back after an insert, so a new object reads 0 until it is submitted.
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
		
		[Column(Storage="_ProfileID", DbType="Int NOT NULL")]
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
					// Changing the raw key while a profile object is attached would leave the key
					// and the reference out of step, so the setter throws instead. For example,
					// with MMPROFILE loaded for profile 7, setting ProfileID = 9 throws; the link
					// has to be changed through MMPROFILE or MMPROFILE_Min.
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
		
		[Column(Storage="_Action", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int Action
		{
			get
			{
				return this._Action;
			}
			
			set
			{
				if ((this._Action != value))
				{
					this.SendPropertyChanging();
					this._Action = value;
					this.SendPropertyChanged("Action");
				}
			}
		}
		
		[Column(Storage="_TimeBeforeDuty", DbType="Int NOT NULL")]
		[DataMember(Order=4)]
		public int TimeBeforeDuty
		{
			get
			{
				return this._TimeBeforeDuty;
			}
			
			set
			{
				if ((this._TimeBeforeDuty != value))
				{
					this.SendPropertyChanging();
					this._TimeBeforeDuty = value;
					this.SendPropertyChanged("TimeBeforeDuty");
				}
			}
		}
		
		[Column(Storage="_MediaType", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[DataMember(Order=5)]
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
		
		[Column(Storage="_Device", DbType="NVarChar(255)")]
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
		
		[Column(Storage="_MaxHierarchy", DbType="Int NOT NULL")]
		[DataMember(Order=7)]
		public int MaxHierarchy
		{
			get
			{
				return this._MaxHierarchy;
			}
			
			set
			{
				if ((this._MaxHierarchy != value))
				{
					this.SendPropertyChanging();
					this._MaxHierarchy = value;
					this.SendPropertyChanged("MaxHierarchy");
				}
			}
		}
		
		[Column(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=8)]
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
		/// A Nullable comparison treats two nulls as equal, so writing null over null raises no
		/// events, while changing from null to a date, or back, does.
		/// </summary>
		[Column(Storage="_NextReminderTime", DbType="DateTime")]
		[DataMember(Order=9)]
		public System.Nullable<System.DateTime> NextReminderTime
		{
			get
			{
				return this._NextReminderTime;
			}
			
			set
			{
				if ((this._NextReminderTime != value))
				{
					this.SendPropertyChanging();
					this._NextReminderTime = value;
					this.SendPropertyChanged("NextReminderTime");
				}
			}
		}
		
		[Column(Storage="_NextReminderShiftStart", DbType="DateTime")]
		[DataMember(Order=10)]
		public System.Nullable<System.DateTime> NextReminderShiftStart
		{
			get
			{
				return this._NextReminderShiftStart;
			}
			
			set
			{
				if ((this._NextReminderShiftStart != value))
				{
					this.SendPropertyChanging();
					this._NextReminderShiftStart = value;
					this.SendPropertyChanged("NextReminderShiftStart");
				}
			}
		}
		
		[Column(Storage="_NextReminderShiftHierarchy", DbType="Int")]
		[DataMember(Order=11)]
		public System.Nullable<int> NextReminderShiftHierarchy
		{
			get
			{
				return this._NextReminderShiftHierarchy;
			}
			
			set
			{
				if ((this._NextReminderShiftHierarchy != value))
				{
					this.SendPropertyChanging();
					this._NextReminderShiftHierarchy = value;
					this.SendPropertyChanged("NextReminderShiftHierarchy");
				}
			}
		}
		
		[Column(Storage="_NextReminderShiftOptions", DbType="Int")]
		[DataMember(Order=12)]
		public System.Nullable<int> NextReminderShiftOptions
		{
			get
			{
				return this._NextReminderShiftOptions;
			}
			
			set
			{
				if ((this._NextReminderShiftOptions != value))
				{
					this.SendPropertyChanging();
					this._NextReminderShiftOptions = value;
					this.SendPropertyChanged("NextReminderShiftOptions");
				}
			}
		}
		
		[Column(Storage="_LastModified", DbType="DateTime")]
		[DataMember(Order=13)]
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
		
		[Column(Storage="_ModifiedHandledBy", DbType="Int NOT NULL")]
		[DataMember(Order=14)]
		public int ModifiedHandledBy
		{
			get
			{
				return this._ModifiedHandledBy;
			}
			
			set
			{
				if ((this._ModifiedHandledBy != value))
				{
					this.SendPropertyChanging();
					this._ModifiedHandledBy = value;
					this.SendPropertyChanged("ModifiedHandledBy");
				}
			}
		}
		
		/// <summary>
		/// DeleteOnNull lets LINQ to SQL delete this reminder when the reference is set to null,
		/// which matches the CASCADE rule on the key. The property has no DataMember, so the
		/// reference is not serialized.
		/// </summary>
		[Association(Name="MMPROFILE_Min_OnCallDutyReminder", Storage="_MMPROFILE_Min", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MMPROFILE_Min MMPROFILE_Min
		{
			get
			{
				return this._MMPROFILE_Min.Entity;
			}
			
			set
			{
				MMPROFILE_Min previousValue = this._MMPROFILE_Min.Entity;
				// The body also runs when the old and new values match but the reference has never
				// been loaded or assigned. Assigning null to a fresh object therefore still marks
				// the reference as assigned and sets ProfileID to 0.
				if (((previousValue != value) 
							|| (this._MMPROFILE_Min.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the old profile's collection is touched.
						// Any call back into this setter from that collection then finds the old
						// value already gone.
						this._MMPROFILE_Min.Entity = null;
						previousValue.OnCallDutyReminders.Remove(this);
					}
					this._MMPROFILE_Min.Entity = value;
					if ((value != null))
					{
						value.OnCallDutyReminders.Add(this);
						// The key is written straight to the field, which bypasses the ProfileID
						// setter's check that would now throw. Only the reference's change event
						// is raised, not one for ProfileID. For example, assigning a profile whose
						// ID is 12 leaves ProfileID at 12.
						this._ProfileID = value.ID;
					}
					else
					{
						// Detaching resets the key to 0, the int default.
						this._ProfileID = default(int);
					}
					this.SendPropertyChanged("MMPROFILE_Min");
				}
			}
		}
		
		/// <summary>
		/// This reference follows the same pattern on the same key. Only the reference being
		/// assigned is updated; the MMPROFILE_Min reference keeps whatever it held.
		/// </summary>
		[Association(Name="MMPROFILE_OnCallDutyReminder", Storage="_MMPROFILE", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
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
						previousValue.OnCallDutyReminders.Remove(this);
					}
					this._MMPROFILE.Entity = value;
					if ((value != null))
					{
						value.OnCallDutyReminders.Add(this);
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
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before a field changes, using the shared empty-name argument. It is virtual, so a
		/// subclass can replace the notification.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Raised after the field has changed, with a new argument that names the property.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// An empty EntityRef holds no entity and reports nothing loaded or assigned, which leaves
		/// ProfileID free to be set directly.
		/// </summary>
		private void Initialize()
		{
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
		}
		
		/// <summary>
		/// DataContractSerializer builds objects without running the constructor, so this hook
		/// calls Initialize before the members are filled. The references have no DataMember, so
		/// they remain empty afterwards.
		/// </summary>
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
		{
			this.Initialize();
		}
	}
}
