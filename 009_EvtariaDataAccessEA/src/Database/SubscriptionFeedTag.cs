/*
 * Maps one row of dbo.SubscriptionFeedTags for LINQ to SQL and data contract serialization,
 * linking one Tag to one SubscriptionTag through the TagID and SubscriptionTagID foreign keys.
 * Setters raise the changing and changed events only when a value differs. Each reference setter
 * takes the row out of the old parent's SubscriptionFeedTags set, adds it to the new one and
 * copies the parent's ID into the matching key. A key cannot be written directly once its
 * reference is loaded or assigned. Neither reference is serialized, so only the key values travel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Runtime.Serialization;
namespace Evtaria.DataAccess.EA.Database {
	[Table(Name="dbo.SubscriptionFeedTags")]
	[DataContract]
	public class SubscriptionFeedTag : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		private int _ID;
		private int _TagID;
		private int _SubscriptionTagID;
		private int _Options;
		private EntityRef<Tag> _Tag;
		private EntityRef<SubscriptionTag> _SubscriptionTag;
		public SubscriptionFeedTag()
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
		[Column(Storage="_TagID", DbType="Int NOT NULL")]
		[DataMember(Order=2)]
		public int TagID
		{
			get
			{
				return this._TagID;
			}
			set
			{
				if ((this._TagID != value))
				{
					// Writing TagID by hand after Tag is loaded or assigned would split the key
					// from the entity, so it throws; set Tag instead.
					if (this._Tag.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._TagID = value;
					this.SendPropertyChanged("TagID");
				}
			}
		}
		[Column(Storage="_SubscriptionTagID", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int SubscriptionTagID
		{
			get
			{
				return this._SubscriptionTagID;
			}
			set
			{
				if ((this._SubscriptionTagID != value))
				{
					// Same rule for the SubscriptionTag reference; change it through that
					// property.
					if (this._SubscriptionTag.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._SubscriptionTagID = value;
					this.SendPropertyChanged("SubscriptionTagID");
				}
			}
		}
		/// <summary>
		/// Unlike the nullable Options columns on the mailbox tables, this column is NOT NULL, so
		/// an unset value is stored as 0.
		/// </summary>
		[Column(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=4)]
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
		/// DeleteOnNull means setting Tag to null marks the row for deletion on submit.
		/// </summary>
		[Association(Name="Tag_SubscriptionFeedTag", Storage="_Tag", ThisKey="TagID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Tag Tag
		{
			get
			{
				return this._Tag.Entity;
			}
			set
			{
				Tag previousValue = this._Tag.Entity;
				if (((previousValue != value) 
							|| (this._Tag.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove so that any back-assignment made
						// while the old tag removes the row finds null and stops there.
						this._Tag.Entity = null;
						previousValue.SubscriptionFeedTags.Remove(this);
					}
					this._Tag.Entity = value;
					if ((value != null))
					{
						// The reference is set before Add, so a back-assignment made while adding
						// sees the same tag and returns.
						value.SubscriptionFeedTags.Add(this);
						// Example: assigning a tag whose ID is 12 sets TagID to 12. A null tag
						// sets it to 0.
						this._TagID = value.ID;
					}
					else
					{
						this._TagID = default(int);
					}
					this.SendPropertyChanged("Tag");
				}
			}
		}
		[Association(Name="SubscriptionTag_SubscriptionFeedTag", Storage="_SubscriptionTag", ThisKey="SubscriptionTagID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public SubscriptionTag SubscriptionTag
		{
			get
			{
				return this._SubscriptionTag.Entity;
			}
			set
			{
				// Follows the same order as the Tag setter: detach from the old parent, store the
				// new one, add it to the new set, then copy the key.
				SubscriptionTag previousValue = this._SubscriptionTag.Entity;
				if (((previousValue != value) 
							|| (this._SubscriptionTag.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared first, for the same reason as in the Tag setter.
						this._SubscriptionTag.Entity = null;
						previousValue.SubscriptionFeedTags.Remove(this);
					}
					this._SubscriptionTag.Entity = value;
					if ((value != null))
					{
						value.SubscriptionFeedTags.Add(this);
						this._SubscriptionTagID = value.ID;
					}
					else
					{
						// A null subscription tag leaves SubscriptionTagID at 0.
						this._SubscriptionTagID = default(int);
					}
					this.SendPropertyChanged("SubscriptionTag");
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
			// Both references start empty. OnDeserializing calls this again because the
			// constructor is skipped there.
			this._Tag = default(EntityRef<Tag>);
			this._SubscriptionTag = default(EntityRef<SubscriptionTag>);
		}
		[System.Runtime.Serialization.OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
