/*
 * Maps one row of dbo.UserMobileSettings, which holds a profile's device type, ringtone choices
 * and update time, to an object that LINQ to SQL tracks and DataContractSerializer sends in
 * DataMember order. Each column setter acts only on a real change: it raises PropertyChanging,
 * writes the field, then raises PropertyChanged. The owning profile is linked by ProfileID and by
 * two references, MMPROFILE_Min and MMPROFILE, on that one key. Assigning either reference sets
 * ProfileID and moves this object between the profiles' UserMobileSettings collections. Initialize
 * empties both references on construction and before deserialization.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Database
{
	
	[Table(Name = "dbo.UserMobileSettings")]
	[DataContract]
	public class UserMobileSetting : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared empty-name argument serves every PropertyChanging event, so no object is
		/// allocated per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _ID;

		private int _ProfileID;

		private string _DeviceType;

		private string _CriticalRingtone;

		private string _MajorRingtone;

		private string _LowRingtone;

		private string _DutyReminderRingtone;

		private System.DateTime _Updated;

		private bool _AscendingAlertRingtone;

		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;

		private EntityRef<MMPROFILE> _MMPROFILE;
		
		public UserMobileSetting()
		{
			this.Initialize();
		}
		
		/// <summary>
		/// The database generates ID as an identity value, and AutoSync.OnInsert copies it back
		/// after an insert; until then a new object reads 0.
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
					// The raw key cannot change while either profile reference holds an entity.
					// For example, with MMPROFILE_Min loaded for profile 4, setting ProfileID = 5
					// throws, so the link is moved through a reference instead.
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
		
		[Column(Storage="_DeviceType", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		[DataMember(Order=3)]
		public string DeviceType
		{
			get
			{
				return this._DeviceType;
			}
			
			set
			{
				if ((this._DeviceType != value))
				{
					this.SendPropertyChanging();
					this._DeviceType = value;
					this.SendPropertyChanged("DeviceType");
				}
			}
		}
		
		[Column(Storage="_CriticalRingtone", DbType="NVarChar(MAX)")]
		[DataMember(Order=4)]
		public string CriticalRingtone
		{
			get
			{
				return this._CriticalRingtone;
			}
			
			set
			{
				if ((this._CriticalRingtone != value))
				{
					this.SendPropertyChanging();
					this._CriticalRingtone = value;
					this.SendPropertyChanged("CriticalRingtone");
				}
			}
		}
		
		[Column(Storage="_MajorRingtone", DbType="NVarChar(MAX)")]
		[DataMember(Order=5)]
		public string MajorRingtone
		{
			get
			{
				return this._MajorRingtone;
			}
			
			set
			{
				if ((this._MajorRingtone != value))
				{
					this.SendPropertyChanging();
					this._MajorRingtone = value;
					this.SendPropertyChanged("MajorRingtone");
				}
			}
		}
		
		[Column(Storage="_LowRingtone", DbType="NVarChar(MAX)")]
		[DataMember(Order=6)]
		public string LowRingtone
		{
			get
			{
				return this._LowRingtone;
			}
			
			set
			{
				if ((this._LowRingtone != value))
				{
					this.SendPropertyChanging();
					this._LowRingtone = value;
					this.SendPropertyChanged("LowRingtone");
				}
			}
		}
		
		[Column(Storage="_DutyReminderRingtone", DbType="NVarChar(MAX)")]
		[DataMember(Order=7)]
		public string DutyReminderRingtone
		{
			get
			{
				return this._DutyReminderRingtone;
			}
			
			set
			{
				if ((this._DutyReminderRingtone != value))
				{
					this.SendPropertyChanging();
					this._DutyReminderRingtone = value;
					this.SendPropertyChanged("DutyReminderRingtone");
				}
			}
		}
		
		/// <summary>
		/// Updated is a non-nullable DateTime, so a new object holds DateTime.MinValue until it is
		/// set.
		/// </summary>
		[Column(Storage="_Updated", DbType="DateTime NOT NULL")]
		[DataMember(Order=8)]
		public System.DateTime Updated
		{
			get
			{
				return this._Updated;
			}
			
			set
			{
				if ((this._Updated != value))
				{
					this.SendPropertyChanging();
					this._Updated = value;
					this.SendPropertyChanged("Updated");
				}
			}
		}
		
		/// <summary>
		/// The Bit column maps to bool, which is false on a new object.
		/// </summary>
		[Column(Storage="_AscendingAlertRingtone", DbType="Bit NOT NULL")]
		[DataMember(Order=9)]
		public bool AscendingAlertRingtone
		{
			get
			{
				return this._AscendingAlertRingtone;
			}
			
			set
			{
				if ((this._AscendingAlertRingtone != value))
				{
					this.SendPropertyChanging();
					this._AscendingAlertRingtone = value;
					this.SendPropertyChanged("AscendingAlertRingtone");
				}
			}
		}
		
		/// <summary>
		/// DeleteOnNull lets LINQ to SQL delete this row when the reference is set to null, which
		/// matches the CASCADE rule. The property has no DataMember, so the reference is not
		/// serialized.
		/// </summary>
		[Association(Name="MMPROFILE_Min_UserMobileSetting", Storage="_MMPROFILE_Min", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MMPROFILE_Min MMPROFILE_Min
		{
			get
			{
				return this._MMPROFILE_Min.Entity;
			}
			
			set
			{
				MMPROFILE_Min previousValue = this._MMPROFILE_Min.Entity;
				// The body also runs for an equal value if the reference has never been loaded or
				// assigned, so assigning null to a new object marks it assigned and sets ProfileID
				// to 0.
				if (((previousValue != value) 
							|| (this._MMPROFILE_Min.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the old profile's collection is touched,
						// so a call back into this setter from that collection finds nothing left
						// to undo.
						this._MMPROFILE_Min.Entity = null;
						previousValue.UserMobileSettings.Remove(this);
					}
					this._MMPROFILE_Min.Entity = value;
					if ((value != null))
					{
						value.UserMobileSettings.Add(this);
						// The key is written to the field directly, skipping the ProfileID
						// setter's check, and no ProfileID change event is raised. For example, a
						// profile with ID 3 leaves ProfileID at 3.
						this._ProfileID = value.ID;
					}
					else
					{
						this._ProfileID = default(int);
					}
					this.SendPropertyChanged("MMPROFILE_Min");
				}
			}
		}
		
		/// <summary>
		/// This reference follows the same pattern as MMPROFILE_Min on the same key, but setting it
		/// leaves the other reference untouched.
		/// </summary>
		[Association(Name="MMPROFILE_UserMobileSetting", Storage="_MMPROFILE", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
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
						previousValue.UserMobileSettings.Remove(this);
					}
					this._MMPROFILE.Entity = value;
					if ((value != null))
					{
						value.UserMobileSettings.Add(this);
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
		/// Raised before each field change with the shared argument; it is virtual so a subclass
		/// can replace it.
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
		/// An empty EntityRef holds no entity and reports nothing loaded or assigned, so ProfileID
		/// can then be set directly.
		/// </summary>
		private void Initialize()
		{
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
		}
		
		/// <summary>
		/// The serializer skips the constructor, so this hook resets the references before the
		/// members are filled.
		/// </summary>
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
		{
			this.Initialize();
		}
	}
}
