/*
 * Maps one row of dbo.MMGROUPS to a LINQ to SQL entity that is also a data contract for
 * serialization. Each column setter does nothing when the value is unchanged; otherwise it calls
 * the partial Changing hook, raises PropertyChanging, stores the value, raises PropertyChanged
 * with the property name and calls the Changed hook, so a DataContext sees the edit. MMGROUPUSERs
 * holds the member rows joined on GROUPNAME, and its attach/detach callbacks keep each member's
 * MMGROUP reference in step. Initialize builds that set and runs both from the constructor and
 * before deserialization. A serializing flag, set only between OnSerializing and OnSerialized,
 * stops the member set from being loaded just to be written out.
 */
namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MMGROUPS")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class MMGROUP : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One instance serves every change notification, since it carries only an empty property
		/// name and no per-change data.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _GROUPNAME;
		
		private string _DESCRIPTION;
		
		private System.Nullable<int> _GROUPACTIVE;
		
		private System.Nullable<int> _OPTIONS;
		
		private string _META;
		
		private string _SCHEDULE;

		private string _DISTNAME;

		private System.Nullable<int> _ROLE;

		/// <summary>
		/// Null until Initialize runs, so every path that creates an instance must call Initialize
		/// before MMGROUPUSERs is read or assigned.
		/// </summary>
		private EntitySet<MMGROUPUSER> _MMGROUPUSERs;

		#region Extensibility Method Definitions
		partial void OnCreated();
		partial void OnIDChanging(int value);
		partial void OnIDChanged();
		partial void OnGROUPNAMEChanging(string value);
		partial void OnGROUPNAMEChanged();
		partial void OnDESCRIPTIONChanging(string value);
		partial void OnDESCRIPTIONChanged();
		partial void OnGROUPACTIVEChanging(System.Nullable<int> value);
		partial void OnGROUPACTIVEChanged();
		partial void OnOPTIONSChanging(System.Nullable<int> value);
		partial void OnOPTIONSChanged();
		partial void OnMETAChanging(string value);
		partial void OnMETAChanged();
		partial void OnSCHEDULEChanging(string value);
		partial void OnSCHEDULEChanged();
		partial void OnDISTNAMEChanging(string value);
		partial void OnDISTNAMEChanged();
		partial void OnROLEChanging(System.Nullable<int> value);
		partial void OnROLEChanged();
		#endregion

		public MMGROUP()
		{
			this.Initialize();
		}
		
		/// <summary>
		/// The database assigns the identity; AutoSync.OnInsert reads the new value back into _ID
		/// after an insert is submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[global::System.Runtime.Serialization.DataMember(Order=1)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// Assigning the value already held raises no events and calls no hooks, so the row
				// is not marked as changed.
				if ((this._ID != value))
				{
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GROUPNAME", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public string GROUPNAME
		{
			get
			{
				return this._GROUPNAME;
			}
			set
			{
				if ((this._GROUPNAME != value))
				{
					this.OnGROUPNAMEChanging(value);
					this.SendPropertyChanging();
					this._GROUPNAME = value;
					this.SendPropertyChanged("GROUPNAME");
					this.OnGROUPNAMEChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DESCRIPTION", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string DESCRIPTION
		{
			get
			{
				return this._DESCRIPTION;
			}
			set
			{
				if ((this._DESCRIPTION != value))
				{
					this.OnDESCRIPTIONChanging(value);
					this.SendPropertyChanging();
					this._DESCRIPTION = value;
					this.SendPropertyChanged("DESCRIPTION");
					this.OnDESCRIPTIONChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GROUPACTIVE", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public System.Nullable<int> GROUPACTIVE
		{
			get
			{
				return this._GROUPACTIVE;
			}
			set
			{
				if ((this._GROUPACTIVE != value))
				{
					this.OnGROUPACTIVEChanging(value);
					this.SendPropertyChanging();
					this._GROUPACTIVE = value;
					this.SendPropertyChanged("GROUPACTIVE");
					this.OnGROUPACTIVEChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OPTIONS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public System.Nullable<int> OPTIONS
		{
			get
			{
				return this._OPTIONS;
			}
			set
			{
				if ((this._OPTIONS != value))
				{
					this.OnOPTIONSChanging(value);
					this.SendPropertyChanging();
					this._OPTIONS = value;
					this.SendPropertyChanged("OPTIONS");
					this.OnOPTIONSChanged();
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this NText column out of the optimistic concurrency check that
		/// LINQ to SQL adds to update statements; SCHEDULE below is mapped the same way.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_META", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public string META
		{
			get
			{
				return this._META;
			}
			set
			{
				if ((this._META != value))
				{
					this.OnMETAChanging(value);
					this.SendPropertyChanging();
					this._META = value;
					this.SendPropertyChanged("META");
					this.OnMETAChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SCHEDULE", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public string SCHEDULE
		{
			get
			{
				return this._SCHEDULE;
			}
			set
			{
				if ((this._SCHEDULE != value))
				{
					this.OnSCHEDULEChanging(value);
					this.SendPropertyChanging();
					this._SCHEDULE = value;
					this.SendPropertyChanged("SCHEDULE");
					this.OnSCHEDULEChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DISTNAME", DbType="NVarChar(512)")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public string DISTNAME
		{
			get
			{
				return this._DISTNAME;
			}
			set
			{
				if ((this._DISTNAME != value))
				{
					this.OnDISTNAMEChanging(value);
					this.SendPropertyChanging();
					this._DISTNAME = value;
					this.SendPropertyChanged("DISTNAME");
					this.OnDISTNAMEChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ROLE", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
		public System.Nullable<int> ROLE
		{
			get
			{
				return this._ROLE;
			}
			set
			{
				if ((this._ROLE != value))
				{
					this.OnROLEChanging(value);
					this.SendPropertyChanging();
					this._ROLE = value;
					this.SendPropertyChanged("ROLE");
					this.OnROLEChanged();
				}
			}
		}

        /// <summary>
        /// True only between OnSerializing and OnSerialized; the MMGROUPUSERs getter reads it.
        /// </summary>
        private bool serializing = false;

		/// <summary>
		/// Members are matched on GROUPNAME in both tables, not on ID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMGROUP_MMGROUPUSER", Storage="_MMGROUPUSERs", ThisKey="GROUPNAME", OtherKey="GROUPNAME")]
        [global::System.Runtime.Serialization.DataMember(Order = 10, EmitDefaultValue = false)]
        public EntitySet<MMGROUPUSER> MMGROUPUSERs
		{
			get
			{
                // While serializing, a set that was never loaded or assigned returns null, so
                // writing the group does not start a lazy load; with EmitDefaultValue=false the
                // member is then left out of the output.
                if (this.serializing && !this._MMGROUPUSERs.HasLoadedOrAssignedValues)
                    return null;

				return this._MMGROUPUSERs;
			}
			set
			{
				// Copies the items into the existing set instead of replacing the field, so the
				// set keeps the attach/detach callbacks wired in Initialize.
				this._MMGROUPUSERs.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before the field changes, so change tracking can record the original values
		/// first.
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
		/// Called by the EntitySet when a member is added; setting the member's MMGROUP also copies
		/// this group's GROUPNAME into the member's key.
		/// </summary>
		private void attach_MMGROUPUSERs(MMGROUPUSER entity)
		{
			this.SendPropertyChanging();
			entity.MMGROUP = this;
		}
		
		/// <summary>
		/// Called when a member is removed; clearing its MMGROUP also sets the member's GROUPNAME
		/// to null.
		/// </summary>
		private void detach_MMGROUPUSERs(MMGROUPUSER entity)
		{
			this.SendPropertyChanging();
			entity.MMGROUP = null;
		}

		// Create an Initialize method that has the same signature as your constructor.
		private void Initialize()
		{
			// The two callbacks are what tie membership in this set to each member's back
			// reference.
			this._MMGROUPUSERs = new EntitySet<MMGROUPUSER>(new Action<MMGROUPUSER>(this.attach_MMGROUPUSERs), new Action<MMGROUPUSER>(this.detach_MMGROUPUSERs));
			OnCreated();
		}
		/// <summary>
		/// Runs before members are read in; the deserializer does not call the constructor, so the
		/// EntitySet would otherwise stay null.
		/// </summary>
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}

        [global::System.Runtime.Serialization.OnSerializingAttribute]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            this.serializing = true;
        }

        [global::System.Runtime.Serialization.OnSerializedAttribute]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            this.serializing = false;
        }
	}
}
