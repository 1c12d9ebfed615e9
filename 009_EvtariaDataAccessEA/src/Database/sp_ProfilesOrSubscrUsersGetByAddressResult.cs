/*
 * Holds one result row of a stored procedure: forty independent columns of integers, strings,
 * dates and one money value. LINQ to SQL builds each row through the parameterless constructor.
 * Because every ColumnAttribute names a Storage field, it writes column values directly into the
 * private fields without running the setters. DataContractSerializer reads and writes the same
 * forty properties using Order values 1 through 40, which follow declaration order. Members never
 * read one another, so there is no required call order and no state shared between them.
 */
namespace Evtaria.DataAccess.EA.Database {
	using System.Data.Linq;

	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;
	

	[global::System.Runtime.Serialization.DataContractAttribute()]
	public class sp_ProfilesOrSubscrUsersGetByAddressResult {
		
		/// <summary>
		/// _ID is a plain int because its column is Int NOT NULL, so an instance not filled by a
		/// query holds 0 rather than null.
		/// </summary>
		private int _ID;
		
		/// <summary>
		/// _PROFNAME is the only string marked CanBeNull=false in the mapping; every other string
		/// field may hold null when the procedure returns SQL NULL.
		/// </summary>
		private string _PROFNAME;
		
		private string _PROFPWD;
		
		private string _DESCRIPTION;
		
		private string _COSTCENTER;
		
		/// <summary>
		/// Nullable int fields like this keep SQL NULL distinct from 0, so code testing for a
		/// missing value must check HasValue rather than compare with zero.
		/// </summary>
		private System.Nullable<int> _SECURITYLEVEL;
		
		private System.Nullable<int> _PROFACTIVE;
		
		private System.Nullable<int> _PROFSTATUS;
		
		private string _DEFAULTSERVICE;
		
		/// <summary>
		/// _VALIDFROM and _VALIDUNTIL are independent nullable DateTime values; nothing here checks
		/// that one precedes the other or that either is set.
		/// </summary>
		private System.Nullable<System.DateTime> _VALIDFROM;
		
		private System.Nullable<System.DateTime> _VALIDUNTIL;
		
		/// <summary>
		/// SQL Money keeps four decimal places and fits within System.Decimal, so _CREDITS holds
		/// the column value exactly, and null means the column was NULL.
		/// </summary>
		private System.Nullable<decimal> _CREDITS;
		
		private string _ADRNAME;
		
		private string _ADRDEPARTMENT;
		
		private string _ADRMOBILE;
		
		private string _ADREMAIL;
		
		private string _ADRWEB;
		
		/// <summary>
		/// The five NText fields (_INTERFACES, _ACCESSRIGHTS, _PROFMETA, _XTRANSFORM,
		/// _RECEIVEFILTER) have no declared length, so these strings can be far longer than the
		/// NVarChar ones.
		/// </summary>
		private string _INTERFACES;
		
		private string _ACCESSRIGHTS;
		
		private System.Nullable<int> _NEWINFO;
		
		private System.Nullable<int> _NOTIFICATIONS;
		
		private System.Nullable<int> _OPTIONS;
		
		private string _PROFMETA;
		
		private string _XTRANSFORM;
		
		private System.Nullable<int> _DEFPRIORITY;
		
		private System.Nullable<int> _MSGTHROUGHPUT;
		
		private System.Nullable<int> _DATATHROUGHPUT;
		
		private string _DEVICETYPE;
		
		private string _ALLOWEDCLIENTS;
		
		private System.Nullable<int> _MAXSESSIONS;
		
		private string _RECEIVEFILTER;
		
		private string _ADRSIP;
		
		private string _PRESENCE;
		
		private string _MEDIACHAIN;
		
		private string _SIPSERVICE;
		
		private string _ADRPAGER;
		
		private string _ADRPHONE;
		
		private string _DISTNAME;
		
		private string _ADRFAX;
		
		/// <summary>
		/// _TimeZoneID stays null when its column is NULL; its mapping carries the last Order, 40,
		/// so a member added to the contract would take 41 to keep the sequence unbroken.
		/// </summary>
		private System.Nullable<int> _TimeZoneID;
		
		/// <summary>
		/// The constructor is empty on purpose for both consumers. LINQ to SQL calls it before
		/// filling the fields, while DataContractSerializer does not run constructors when
		/// deserializing. Setup placed here would therefore run for query results but not for
		/// deserialized copies.
		/// </summary>
		public sp_ProfilesOrSubscrUsersGetByAddressResult() {
		}
		
		/// <summary>
		/// With no Name given, ColumnAttribute binds the property to the result column of the same
		/// name and, through Storage, to _ID. Order=1 puts it first in serialized output, and
		/// changing any Order value alters the element order that data-contract clients expect.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
		public int ID {
			get {
				return this._ID;
			}
			set {
				// Every setter in this class assigns only when the new value differs and raises no
				// change notification, so the guard merely skips a redundant write.
				if ((this._ID != value)) {
					this._ID = value;
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false together with NOT NULL marks PROFNAME as required in the mapping, yet
		/// the setter still accepts null because it performs no check of its own.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFNAME", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		public string PROFNAME {
			get {
				return this._PROFNAME;
			}
			set {
				if ((this._PROFNAME != value)) {
					this._PROFNAME = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFPWD", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
		public string PROFPWD {
			get {
				return this._PROFPWD;
			}
			set {
				// PROFPWD is stored and serialized like every other string member, since its
				// DataMemberAttribute includes it in the contract.
				if ((this._PROFPWD != value)) {
					this._PROFPWD = value;
				}
			}
		}
		
		/// <summary>
		/// Lengths in DbType, here 255, describe the column only; neither the getter nor the setter
		/// truncates or rejects a longer string.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DESCRIPTION", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
		public string DESCRIPTION {
			get {
				return this._DESCRIPTION;
			}
			set {
				if ((this._DESCRIPTION != value)) {
					this._DESCRIPTION = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_COSTCENTER", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
		public string COSTCENTER {
			get {
				return this._COSTCENTER;
			}
			set {
				if ((this._COSTCENTER != value)) {
					this._COSTCENTER = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SECURITYLEVEL", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
		public System.Nullable<int> SECURITYLEVEL {
			get {
				return this._SECURITYLEVEL;
			}
			set {
				// For nullable ints the != operator is lifted. null != 3 is true, so 3 is stored;
				// 3 != 3 is false, so the write is skipped; null != null is false, so assigning
				// null to a null field does nothing.
				if ((this._SECURITYLEVEL != value)) {
					this._SECURITYLEVEL = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFACTIVE", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
		public System.Nullable<int> PROFACTIVE {
			get {
				return this._PROFACTIVE;
			}
			set {
				if ((this._PROFACTIVE != value)) {
					this._PROFACTIVE = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFSTATUS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=8)]
		public System.Nullable<int> PROFSTATUS {
			get {
				return this._PROFSTATUS;
			}
			set {
				if ((this._PROFSTATUS != value)) {
					this._PROFSTATUS = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DEFAULTSERVICE", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=9)]
		public string DEFAULTSERVICE {
			get {
				return this._DEFAULTSERVICE;
			}
			set {
				if ((this._DEFAULTSERVICE != value)) {
					this._DEFAULTSERVICE = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_VALIDFROM", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=10)]
		public System.Nullable<System.DateTime> VALIDFROM {
			get {
				return this._VALIDFROM;
			}
			set {
				// DateTime? equality compares tick values and ignores Kind, so two times differing
				// by one tick count as different and are written, while the same instant in a
				// different Kind is not.
				if ((this._VALIDFROM != value)) {
					this._VALIDFROM = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_VALIDUNTIL", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=11)]
		public System.Nullable<System.DateTime> VALIDUNTIL {
			get {
				return this._VALIDUNTIL;
			}
			set {
				if ((this._VALIDUNTIL != value)) {
					this._VALIDUNTIL = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CREDITS", DbType="Money")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=12)]
		public System.Nullable<decimal> CREDITS {
			get {
				return this._CREDITS;
			}
			set {
				// Decimal comparison ignores trailing zeros, so assigning 5.00 when the field
				// holds 5 counts as equal and leaves the stored 5, with its scale of 0, in place.
				if ((this._CREDITS != value)) {
					this._CREDITS = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRNAME", DbType="NVarChar(100)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=13)]
		public string ADRNAME {
			get {
				return this._ADRNAME;
			}
			set {
				if ((this._ADRNAME != value)) {
					this._ADRNAME = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRDEPARTMENT", DbType="NVarChar(100)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=14)]
		public string ADRDEPARTMENT {
			get {
				return this._ADRDEPARTMENT;
			}
			set {
				if ((this._ADRDEPARTMENT != value)) {
					this._ADRDEPARTMENT = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRMOBILE", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=15)]
		public string ADRMOBILE {
			get {
				return this._ADRMOBILE;
			}
			set {
				if ((this._ADRMOBILE != value)) {
					this._ADRMOBILE = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADREMAIL", DbType="NVarChar(100)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=16)]
		public string ADREMAIL {
			get {
				return this._ADREMAIL;
			}
			set {
				if ((this._ADREMAIL != value)) {
					this._ADREMAIL = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRWEB", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=17)]
		public string ADRWEB {
			get {
				return this._ADRWEB;
			}
			set {
				if ((this._ADRWEB != value)) {
					this._ADRWEB = value;
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this member out of LINQ to SQL optimistic-concurrency
		/// comparisons, which SQL Server cannot perform with = on ntext columns.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_INTERFACES", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=18)]
		public string INTERFACES {
			get {
				return this._INTERFACES;
			}
			set {
				if ((this._INTERFACES != value)) {
					this._INTERFACES = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ACCESSRIGHTS", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=19)]
		public string ACCESSRIGHTS {
			get {
				return this._ACCESSRIGHTS;
			}
			set {
				if ((this._ACCESSRIGHTS != value)) {
					this._ACCESSRIGHTS = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NEWINFO", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=20)]
		public System.Nullable<int> NEWINFO {
			get {
				return this._NEWINFO;
			}
			set {
				if ((this._NEWINFO != value)) {
					this._NEWINFO = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NOTIFICATIONS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=21)]
		public System.Nullable<int> NOTIFICATIONS {
			get {
				return this._NOTIFICATIONS;
			}
			set {
				if ((this._NOTIFICATIONS != value)) {
					this._NOTIFICATIONS = value;
				}
			}
		}
		
		/// <summary>
		/// Integer columns such as OPTIONS and NOTIFICATIONS are passed through as whole ints; this
		/// class reads or interprets none of their bits.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OPTIONS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=22)]
		public System.Nullable<int> OPTIONS {
			get {
				return this._OPTIONS;
			}
			set {
				if ((this._OPTIONS != value)) {
					this._OPTIONS = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PROFMETA", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=23)]
		public string PROFMETA {
			get {
				return this._PROFMETA;
			}
			set {
				if ((this._PROFMETA != value)) {
					this._PROFMETA = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_XTRANSFORM", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=24)]
		public string XTRANSFORM {
			get {
				return this._XTRANSFORM;
			}
			set {
				if ((this._XTRANSFORM != value)) {
					this._XTRANSFORM = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DEFPRIORITY", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=25)]
		public System.Nullable<int> DEFPRIORITY {
			get {
				return this._DEFPRIORITY;
			}
			set {
				if ((this._DEFPRIORITY != value)) {
					this._DEFPRIORITY = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGTHROUGHPUT", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=26)]
		public System.Nullable<int> MSGTHROUGHPUT {
			get {
				return this._MSGTHROUGHPUT;
			}
			set {
				if ((this._MSGTHROUGHPUT != value)) {
					this._MSGTHROUGHPUT = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DATATHROUGHPUT", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=27)]
		public System.Nullable<int> DATATHROUGHPUT {
			get {
				return this._DATATHROUGHPUT;
			}
			set {
				if ((this._DATATHROUGHPUT != value)) {
					this._DATATHROUGHPUT = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DEVICETYPE", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=28)]
		public string DEVICETYPE {
			get {
				return this._DEVICETYPE;
			}
			set {
				if ((this._DEVICETYPE != value)) {
					this._DEVICETYPE = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ALLOWEDCLIENTS", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=29)]
		public string ALLOWEDCLIENTS {
			get {
				return this._ALLOWEDCLIENTS;
			}
			set {
				if ((this._ALLOWEDCLIENTS != value)) {
					this._ALLOWEDCLIENTS = value;
				}
			}
		}
		
		/// <summary>
		/// MAXSESSIONS and the throughput columns are stored exactly as given; nothing here
		/// enforces a positive value or any range.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MAXSESSIONS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=30)]
		public System.Nullable<int> MAXSESSIONS {
			get {
				return this._MAXSESSIONS;
			}
			set {
				if ((this._MAXSESSIONS != value)) {
					this._MAXSESSIONS = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RECEIVEFILTER", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=31)]
		public string RECEIVEFILTER {
			get {
				return this._RECEIVEFILTER;
			}
			set {
				if ((this._RECEIVEFILTER != value)) {
					this._RECEIVEFILTER = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRSIP", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=32)]
		public string ADRSIP {
			get {
				return this._ADRSIP;
			}
			set {
				if ((this._ADRSIP != value)) {
					this._ADRSIP = value;
				}
			}
		}
		
		/// <summary>
		/// PRESENCE and ADRPAGER are the narrowest columns at NVarChar(20), but a longer value
		/// assigned to the property stays intact in this object.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PRESENCE", DbType="NVarChar(20)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=33)]
		public string PRESENCE {
			get {
				return this._PRESENCE;
			}
			set {
				if ((this._PRESENCE != value)) {
					this._PRESENCE = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MEDIACHAIN", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=34)]
		public string MEDIACHAIN {
			get {
				return this._MEDIACHAIN;
			}
			set {
				if ((this._MEDIACHAIN != value)) {
					this._MEDIACHAIN = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SIPSERVICE", DbType="NVarChar(50)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=35)]
		public string SIPSERVICE {
			get {
				return this._SIPSERVICE;
			}
			set {
				if ((this._SIPSERVICE != value)) {
					this._SIPSERVICE = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRPAGER", DbType="NVarChar(20)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=36)]
		public string ADRPAGER {
			get {
				return this._ADRPAGER;
			}
			set {
				if ((this._ADRPAGER != value)) {
					this._ADRPAGER = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRPHONE", DbType="NVarChar(30)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=37)]
		public string ADRPHONE {
			get {
				return this._ADRPHONE;
			}
			set {
				if ((this._ADRPHONE != value)) {
					this._ADRPHONE = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DISTNAME", DbType="NVarChar(512)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=38)]
		public string DISTNAME {
			get {
				return this._DISTNAME;
			}
			set {
				if ((this._DISTNAME != value)) {
					this._DISTNAME = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADRFAX", DbType="NVarChar(30)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=39)]
		public string ADRFAX {
			get {
				return this._ADRFAX;
			}
			set {
				if ((this._ADRFAX != value)) {
					this._ADRFAX = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeZoneID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=40)]
		public System.Nullable<int> TimeZoneID {
			get {
				return this._TimeZoneID;
			}
			set {
				// This setter ends the repeated pattern. A column added later needs its
				// ColumnAttribute Storage to name an existing field exactly, or the mapping fails
				// when LINQ to SQL loads it.
				if ((this._TimeZoneID != value)) {
					this._TimeZoneID = value;
				}
			}
		}
	}
}
