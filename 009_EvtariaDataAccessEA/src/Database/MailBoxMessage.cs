/*
 * Maps one row of dbo.MailBoxMessages, a message that belongs to one MailBox through the MailBoxID
 * foreign key, for LINQ to SQL and data contract serialization. Setters raise change events only
 * on a real change. The MailBox property and the mailbox's MailBoxMessages set update each other:
 * changing either side moves the message between sets and rewrites MailBoxID. Once the MailBox
 * reference is loaded or assigned, MailBoxID can only be changed through that reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Runtime.Serialization;
namespace Evtaria.DataAccess.EA.Database {
	[Table(Name="dbo.MailBoxMessages")]
	[DataContract]
	public class MailBoxMessage : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		private int _ID;
		private int _MailBoxID;
		private System.DateTime _DateReceived;
		private string _MailID;
		private System.Nullable<int> _Options;
		private EntityRef<MailBox> _MailBox;
		public MailBoxMessage()
		{
			Initialize();
		}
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
		[Column(Storage="_MailBoxID", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
		public int MailBoxID
		{
			get
			{
				return this._MailBoxID;
			}
			set
			{
				if ((this._MailBoxID != value))
				{
					// After the reference is loaded or assigned, writing the key directly would
					// leave it disagreeing with the entity, so it throws; assign MailBox instead.
					if (this._MailBox.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._MailBoxID = value;
					this.SendPropertyChanged("MailBoxID");
				}
			}
		}
		[Column(Storage="_DateReceived", DbType="DateTime NOT NULL")]
		[DataMember(Order=3)]
		public System.DateTime DateReceived
		{
			get
			{
				return this._DateReceived;
			}
			set
			{
				if ((this._DateReceived != value))
				{
					this.SendPropertyChanging();
					this._DateReceived = value;
					this.SendPropertyChanged("DateReceived");
				}
			}
		}
		[Column(Storage="_MailID", DbType="NVarChar(255)")]
		[DataMember(Order=4)]
		public string MailID
		{
			get
			{
				return this._MailID;
			}
			set
			{
				if ((this._MailID != value))
				{
					this.SendPropertyChanging();
					this._MailID = value;
					this.SendPropertyChanged("MailID");
				}
			}
		}
		[Column(Storage="_Options", DbType="Int")]
		[DataMember(Order=5)]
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
		/// <summary>
		/// Has no DataMember, so serialization carries only MailBoxID. With DeleteOnNull, LINQ to
		/// SQL deletes the message on submit when this is set to null.
		/// </summary>
		[Association(Name="MailBox_MailBoxMessage", Storage="_MailBox", ThisKey="MailBoxID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MailBox MailBox
		{
			get
			{
				return this._MailBox.Entity;
			}
			set
			{
				MailBox previousValue = this._MailBox.Entity;
				// The second test lets the first assignment go through even when the value equals
				// the still-default null entity.
				if (((previousValue != value) 
							|| (this._MailBox.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The entity is cleared before Remove so that the mailbox's detach
						// callback, which sets MailBox to null, finds null already there and
						// returns at once instead of recursing.
						this._MailBox.Entity = null;
						previousValue.MailBoxMessages.Remove(this);
					}
					this._MailBox.Entity = value;
					if ((value != null))
					{
						// _MailBox.Entity already holds value, so the attach callback's MailBox
						// assignment matches it and does nothing.
						value.MailBoxMessages.Add(this);
						// Example: moving a message from a mailbox with ID 5 to one with ID 7
						// removes it from the first set, adds it to the second and sets MailBoxID
						// to 7. If the new mailbox is unsaved, its ID is still 0 here.
						this._MailBoxID = value.ID;
					}
					else
					{
						// A null mailbox leaves the key at 0.
						this._MailBoxID = default(int);
					}
					this.SendPropertyChanged("MailBox");
				}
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
		private void Initialize()
		{
			this._MailBox = default(EntityRef<MailBox>);
		}
		[System.Runtime.Serialization.OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			// Resets the reference, because the constructor does not run during deserialization.
			this.Initialize();
		}
	}
}
