/*
 * Maps one row of the dbo.MailBox table to an object for LINQ to SQL and also serves as a WCF data
 * contract. Every column setter does nothing when the value is unchanged. Otherwise it raises
 * PropertyChanging before the write and PropertyChanged after it, so a change tracker can see each
 * edit. The mailbox owns a set of MailBoxMessage rows linked by MailBoxID, and the attach and
 * detach callbacks keep each message's back-reference in step with that set. The serialization
 * hooks rebuild the set after deserializing and stop an unloaded set from being loaded just to be
 * serialized.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Runtime.Serialization;
namespace Evtaria.DataAccess.EA.Database {
	[Table(Name="dbo.MailBox")]
	[DataContract]
	public class MailBox : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name is passed to every PropertyChanging
		/// call, so handlers are told that something changed but not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		private int _ID;
		private string _Account;
		private int _Protocol;
		private string _Folder;
		private System.Nullable<System.DateTime> _LastReadReceived;
		private System.Nullable<int> _LastReadID;
		private System.Nullable<int> _Options;
		private EntitySet<MailBoxMessage> _MailBoxMessages;
		/// <summary>
		/// Is true only between OnSerializing and OnSerialized; the MailBoxMessages getter reads
		/// it.
		/// </summary>
		private bool serializing = false;
		public MailBox()
		{
			Initialize();
		}
		/// <summary>
		/// The database assigns this identity on insert, and AutoSync.OnInsert copies the new value
		/// back into _ID after the row is submitted.
		/// </summary>
		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMember(Order=1)]
		public int ID
		{
			get
			{
				return _ID;
			}
			set
			{
				if ((_ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		/// <summary>
		/// CanBeNull=false matches the NOT NULL column, so a null Account fails when changes are
		/// submitted.
		/// </summary>
		[Column(Storage="_Account", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[DataMember(Order=2)]
		public string Account
		{
			get
			{
				return this._Account;
			}
			set
			{
				if ((this._Account != value))
				{
					this.SendPropertyChanging();
					this._Account = value;
					this.SendPropertyChanged("Account");
				}
			}
		}
		[Column(Storage="_Protocol", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int Protocol
		{
			get
			{
				return this._Protocol;
			}
			set
			{
				if ((this._Protocol != value))
				{
					this.SendPropertyChanging();
					this._Protocol = value;
					this.SendPropertyChanged("Protocol");
				}
			}
		}
		[Column(Storage="_Folder", DbType="NVarChar(255)")]
		[DataMember(Order=4)]
		public string Folder
		{
			get
			{
				return this._Folder;
			}
			set
			{
				if ((this._Folder != value))
				{
					this.SendPropertyChanging();
					this._Folder = value;
					this.SendPropertyChanged("Folder");
				}
			}
		}
		[Column(Storage="_LastReadReceived", DbType="DateTime")]
		[DataMember(Order=5)]
		public System.Nullable<System.DateTime> LastReadReceived
		{
			get
			{
				return this._LastReadReceived;
			}
			set
			{
				// The lifted != on nullables treats two nulls as equal, so assigning null over
				// null raises no events.
				if ((this._LastReadReceived != value))
				{
					this.SendPropertyChanging();
					this._LastReadReceived = value;
					this.SendPropertyChanged("LastReadReceived");
				}
			}
		}
		[Column(Storage="_LastReadID", DbType="Int")]
		[DataMember(Order=6)]
		public System.Nullable<int> LastReadID
		{
			get
			{
				return this._LastReadID;
			}
			set
			{
				if ((this._LastReadID != value))
				{
					this.SendPropertyChanging();
					this._LastReadID = value;
					this.SendPropertyChanged("LastReadID");
				}
			}
		}
		[Column(Storage="_Options", DbType="Int")]
		[DataMember(Order=7)]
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
					this.SendPropertyChanging();
					this._Options = value;
					this.SendPropertyChanged("Options");
				}
			}
		}
		[Association(Name="MailBox_MailBoxMessage", Storage="_MailBoxMessages", ThisKey="ID", OtherKey="MailBoxID")]
		[DataMember(Order=8, EmitDefaultValue=false)]
		public EntitySet<MailBoxMessage> MailBoxMessages
		{
			get 
			{
				// While serializing, a set that was never loaded or assigned is reported as null
				// rather than enumerated, so no load query runs; EmitDefaultValue=false then
				// leaves the member out.
				if ((this.serializing 
							&& (this._MailBoxMessages.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._MailBoxMessages;
			}
			set
			{
				// Assign replaces the set's contents, so the detach and attach callbacks run for
				// the entities that leave and join.
				this._MailBoxMessages.Assign(value);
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
		/// Setting the message's MailBox makes it point here and copies this ID into its MailBoxID;
		/// that setter's own Add back into this set finds the reference unchanged and does nothing
		/// more.
		/// </summary>
		private void attach_MailBoxMessages(MailBoxMessage entity)
		{
			this.SendPropertyChanging();
			entity.MailBox = this;
		}
		/// <summary>
		/// Clears the message's reference, which also sets its MailBoxID to 0.
		/// </summary>
		private void detach_MailBoxMessages(MailBoxMessage entity)
		{
			this.SendPropertyChanging();
			entity.MailBox = null;
		}
		private void Initialize()
		{
			this._MailBoxMessages = new EntitySet<MailBoxMessage>(new Action<MailBoxMessage>(this.attach_MailBoxMessages), new Action<MailBoxMessage>(this.detach_MailBoxMessages));
		}
		[System.Runtime.Serialization.OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			// The data contract serializer does not run the constructor, so without this
			// _MailBoxMessages would be null after deserializing and its getter and setter would
			// throw.
			this.Initialize();
		}
		[System.Runtime.Serialization.OnSerializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnSerializing(StreamingContext context)
		{
			// Set before members are written so the MailBoxMessages getter returns null for an
			// unloaded set.
			this.serializing = true;
		}
		[System.Runtime.Serialization.OnSerialized]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnSerialized(StreamingContext context)
		{
			this.serializing = false;
		}
	}
}
