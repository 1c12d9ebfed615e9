/*
 * Maps one row of the MMINDEXREF table to a LINQ to SQL entity that a data contract serializer can
 * also write and read. The entity has no associations. Every property is a plain column whose
 * setter writes the backing field and, only on a real change, raises PropertyChanging before the
 * write and PropertyChanged after it, so a DataContext can track edits. Apart from the identity
 * key, every column is nullable, so a new object can be inserted with only the fields that are
 * known.
 */
namespace Evtaria.DataAccess.EA.Database {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using System.Runtime.Serialization;
	
	/// <summary>
	/// Only the properties marked DataMember are serialized, in Order 1 to 17, which matches the
	/// order of the properties here.
	/// </summary>
	[Table(Name="dbo.MMINDEXREF")]
	[DataContract]
	public class MMINDEXREF : INotifyPropertyChanging, INotifyPropertyChanged {
		
		/// <summary>
		/// Primary key filled in by the database; it holds 0 on a new object unless set, until the
		/// insert reads it back.
		/// </summary>
		private int _ID;

		// Backing fields of the mapped columns

		private string _MODULESERVICE;

		private System.Nullable<System.DateTime> _MSGTIMESTAMP;

		private System.Nullable<int> _SESSIONID;

		private string _STRINGREF;

		private string _SERVERID;

		private System.Nullable<int> _MSGINDEX;

		private System.Nullable<int> _PROTINDEX;

		private string _PROTMSGID;

		private string _PROTTRANSID;

		private string _ORIGINATOR;

		private string _DESTINATION;

		private string _PROFNAME;

		private string _LASTSTATUS;

		private string _STATUSDESC;

		private System.Nullable<int> _OPTIONS;

		private string _META;
		
		public MMINDEXREF() {
			Initialize();
		}

		/// <summary>
		/// IsDbGenerated keeps the key out of the insert, and AutoSync.OnInsert copies the new
		/// identity into _ID afterwards.
		/// </summary>
		[Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[DataMember(Order = 1)]
		public int ID {
			get {
				return this._ID;
			}
			set {
				// Every setter in this class uses this check, so assigning the current value
				// raises nothing and the row is not marked as modified.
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
		/// NVarChar(255) columns limit these strings to 255 characters; the setter does not check
		/// the length, so the limit applies only when the row is written.
		/// </summary>
		[Column(Storage="_MODULESERVICE", DbType="NVarChar(255)")]
		[DataMember(Order = 2)]
		public string MODULESERVICE {
			get {
				return this._MODULESERVICE;
			}
			set {
				if ((this._MODULESERVICE != value)) {
					this.SendPropertyChanging();
					this._MODULESERVICE = value;
					this.SendPropertyChanged("MODULESERVICE");
				}
			}
		}

		/// <summary>
		/// For nullable fields, != treats null and any value as different, so clearing a set
		/// timestamp notifies, and setting null over null does not.
		/// </summary>
		[Column(Storage="_MSGTIMESTAMP", DbType="DateTime")]
		[DataMember(Order = 3)]
		public System.Nullable<System.DateTime> MSGTIMESTAMP {
			get {
				return this._MSGTIMESTAMP;
			}
			set {
				if ((this._MSGTIMESTAMP != value)) {
					this.SendPropertyChanging();
					this._MSGTIMESTAMP = value;
					this.SendPropertyChanged("MSGTIMESTAMP");
				}
			}
		}

		[Column(Storage="_SESSIONID", DbType="Int")]
		[DataMember(Order = 4)]
		public System.Nullable<int> SESSIONID {
			get {
				return this._SESSIONID;
			}
			set {
				if ((this._SESSIONID != value)) {
					this.SendPropertyChanging();
					this._SESSIONID = value;
					this.SendPropertyChanged("SESSIONID");
				}
			}
		}

		[Column(Storage="_STRINGREF", DbType="NVarChar(255)")]
		[DataMember(Order = 5)]
		public string STRINGREF {
			get {
				return this._STRINGREF;
			}
			set {
				if ((this._STRINGREF != value)) {
					this.SendPropertyChanging();
					this._STRINGREF = value;
					this.SendPropertyChanged("STRINGREF");
				}
			}
		}

		[Column(Storage="_SERVERID", DbType="NVarChar(255)")]
		[DataMember(Order = 6)]
		public string SERVERID {
			get {
				return this._SERVERID;
			}
			set {
				if ((this._SERVERID != value)) {
					this.SendPropertyChanging();
					this._SERVERID = value;
					this.SendPropertyChanged("SERVERID");
				}
			}
		}

		[Column(Storage="_MSGINDEX", DbType="Int")]
		[DataMember(Order = 7)]
		public System.Nullable<int> MSGINDEX {
			get {
				return this._MSGINDEX;
			}
			set {
				if ((this._MSGINDEX != value)) {
					this.SendPropertyChanging();
					this._MSGINDEX = value;
					this.SendPropertyChanged("MSGINDEX");
				}
			}
		}

		[Column(Storage="_PROTINDEX", DbType="Int")]
		[DataMember(Order = 8)]
		public System.Nullable<int> PROTINDEX {
			get {
				return this._PROTINDEX;
			}
			set {
				if ((this._PROTINDEX != value)) {
					this.SendPropertyChanging();
					this._PROTINDEX = value;
					this.SendPropertyChanged("PROTINDEX");
				}
			}
		}

		[Column(Storage="_PROTMSGID", DbType="NVarChar(255)")]
		[DataMember(Order = 9)]
		public string PROTMSGID {
			get {
				return this._PROTMSGID;
			}
			set {
				if ((this._PROTMSGID != value)) {
					this.SendPropertyChanging();
					this._PROTMSGID = value;
					this.SendPropertyChanged("PROTMSGID");
				}
			}
		}

		[Column(Storage="_PROTTRANSID", DbType="NVarChar(255)")]
		[DataMember(Order = 10)]
		public string PROTTRANSID {
			get {
				return this._PROTTRANSID;
			}
			set {
				if ((this._PROTTRANSID != value)) {
					this.SendPropertyChanging();
					this._PROTTRANSID = value;
					this.SendPropertyChanged("PROTTRANSID");
				}
			}
		}

		[Column(Storage="_ORIGINATOR", DbType="NVarChar(255)")]
		[DataMember(Order = 11)]
		public string ORIGINATOR {
			get {
				return this._ORIGINATOR;
			}
			set {
				if ((this._ORIGINATOR != value)) {
					this.SendPropertyChanging();
					this._ORIGINATOR = value;
					this.SendPropertyChanged("ORIGINATOR");
				}
			}
		}

		[Column(Storage="_DESTINATION", DbType="NVarChar(255)")]
		[DataMember(Order = 12)]
		public string DESTINATION {
			get {
				return this._DESTINATION;
			}
			set {
				if ((this._DESTINATION != value)) {
					this.SendPropertyChanging();
					this._DESTINATION = value;
					this.SendPropertyChanged("DESTINATION");
				}
			}
		}

		[Column(Storage="_PROFNAME", DbType="NVarChar(255)")]
		[DataMember(Order = 13)]
		public string PROFNAME {
			get {
				return this._PROFNAME;
			}
			set {
				if ((this._PROFNAME != value)) {
					this.SendPropertyChanging();
					this._PROFNAME = value;
					this.SendPropertyChanged("PROFNAME");
				}
			}
		}

		[Column(Storage="_LASTSTATUS", DbType="NVarChar(255)")]
		[DataMember(Order = 14)]
		public string LASTSTATUS {
			get {
				return this._LASTSTATUS;
			}
			set {
				if ((this._LASTSTATUS != value)) {
					this.SendPropertyChanging();
					this._LASTSTATUS = value;
					this.SendPropertyChanged("LASTSTATUS");
				}
			}
		}

		[Column(Storage="_STATUSDESC", DbType="NVarChar(255)")]
		[DataMember(Order = 15)]
		public string STATUSDESC {
			get {
				return this._STATUSDESC;
			}
			set {
				if ((this._STATUSDESC != value)) {
					this.SendPropertyChanging();
					this._STATUSDESC = value;
					this.SendPropertyChanged("STATUSDESC");
				}
			}
		}

		[Column(Storage="_OPTIONS", DbType="Int")]
		[DataMember(Order = 16)]
		public System.Nullable<int> OPTIONS {
			get {
				return this._OPTIONS;
			}
			set {
				if ((this._OPTIONS != value)) {
					this.SendPropertyChanging();
					this._OPTIONS = value;
					this.SendPropertyChanged("OPTIONS");
				}
			}
		}

		/// <summary>
		/// For this NText column, UpdateCheck.Never leaves META out of the optimistic concurrency
		/// check, so an update does not compare its old value against the database.
		/// </summary>
		[Column(Storage="_META", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		[DataMember(Order = 17)]
		public string META {
			get {
				return this._META;
			}
			set {
				if ((this._META != value)) {
					this.SendPropertyChanging();
					this._META = value;
					this.SendPropertyChanged("META");
				}
			}
		}

		/// <summary>
		/// Raised before each change, so a tracking listener can see the values as they were before
		/// the write.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;
		
		// Raise the change notifications; propertyName is the name of the property that changed.

		protected virtual void SendPropertyChanging() {
			// Passes the shared empty-name args, so listeners learn only that something is about
			// to change, not which property.
			if ((this.PropertyChanging != null)) {
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Called after the field is written and carries the property's name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this.PropertyChanged != null)) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		// Initializations shared by the constructor and deserialization
		
		private void Initialize() {
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(System.Runtime.Serialization.StreamingContext context) {
		    // The serializer does not run the constructor, so this hook repeats its setup;
		    // Initialize is empty because this class has no associations to prepare.
		    Initialize();
		}

		/// <summary>
		/// This one instance is shared by every changing notification instead of creating new args
		/// on each call.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs =
		    new PropertyChangingEventArgs(String.Empty);
	}
}
