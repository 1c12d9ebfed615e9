#pragma warning disable 1591

namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;

	/// <summary>
	/// Holds one row of thirty-two columns. The DataMember Order values run from 1 to 32 in
	/// declaration order and fix the element order in serialized output. Moving a property in the
	/// source leaves the wire order unchanged, but editing an Order value changes it for every
	/// consumer.
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public class sp_GetTicketsForAPIResult
	{
		
		/// <summary>
		/// Backing fields keep their defaults until a row or a setter fills them: 0 for the int
		/// fields, null for strings and Nullable fields, and DateTime.MinValue for _CREATIONTIME.
		/// </summary>
		private int _ID;
		
		private int _INTERNALID;
		
		private string _EXTERNALID;
		
		private int _TYPE;
		
		private int _PRIORITY;
		
		private string _MEDIUM;
		
		private string _SOURCESERVICE;
		
		private string _SOURCEUSER;
		
		private string _DESTINATION;
		
		private string _ALERTTEXT;
		
		private string _TRIGGEREDRULE;
		
		private string _STATUS;
		
		private string _MSGDATA;
		
		private System.DateTime _CREATIONTIME;
		
		private System.Nullable<System.DateTime> _ACCEPTEDTIME;
		
		private System.Nullable<System.DateTime> _CLOSINGTIME;
		
		private System.Nullable<int> _OPTIONS;
		
		private System.Nullable<int> _NOTIFYORIGINATORON;
		
		private System.Nullable<int> _NOTIFYADMINSON;
		
		private string _ADMINSTONOTIFY;
		
		private string _ADMINSNOTIFYSERVICE;
		
		private System.Nullable<System.DateTime> _TICKETTIMEOUT;
		
		private System.Nullable<int> _ESCALATIONSTEPSLEFT;
		
		private System.Nullable<int> _ITERATIONCOUNT;
		
		private System.Nullable<int> _EVENTID;
		
		private string _STATUSCHANGEUSER;
		
		private string _STATUSCHANGESERVICE;
		
		private string _STATUSCHANGEREASON;
		
		private string _AcceptedBy;
		
		private System.Nullable<bool> _IsAcceptable;
		
		private System.Nullable<int> _TEAM;

		private System.Nullable<int> _STATUSGROUP;

		/// <summary>
		/// LINQ to SQL needs a public parameterless constructor to create result objects before it
		/// writes the storage fields.
		/// </summary>
		public sp_GetTicketsForAPIResult()
		{
		}

		/// <summary>
		/// The attribute gives no Name, so the mapped column name is the property name itself;
		/// renaming a property such as ID breaks the match with the result set's column. Int NOT
		/// NULL maps to a plain int here and for INTERNALID, TYPE and PRIORITY.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// The guard only skips a redundant write. For example, setting ID to 7 while it
				// already holds 7 leaves the field untouched, and no notification follows in
				// either case.
				if ((this._ID != value))
				{
					this._ID = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_INTERNALID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		public int INTERNALID
		{
			get
			{
				return this._INTERNALID;
			}
			set
			{
				if ((this._INTERNALID != value))
				{
					this._INTERNALID = value;
				}
			}
		}
		
		/// <summary>
		/// This column has no NOT NULL and no CanBeNull=false, so LINQ to SQL treats a NULL value
		/// as allowed and the property is left null for such rows.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EXTERNALID", DbType="NVarChar(50)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
		public string EXTERNALID
		{
			get
			{
				return this._EXTERNALID;
			}
			set
			{
				if ((this._EXTERNALID != value))
				{
					this._EXTERNALID = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TYPE", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
		public int TYPE
		{
			get
			{
				return this._TYPE;
			}
			set
			{
				if ((this._TYPE != value))
				{
					this._TYPE = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PRIORITY", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
		public int PRIORITY
		{
			get
			{
				return this._PRIORITY;
			}
			set
			{
				if ((this._PRIORITY != value))
				{
					this._PRIORITY = value;
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false tells LINQ to SQL the value is required, matching the NOT NULL in
		/// DbType. The C# string type can still hold null, so the attribute does not stop code from
		/// assigning one.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MEDIUM", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
		public string MEDIUM
		{
			get
			{
				return this._MEDIUM;
			}
			set
			{
				// String inequality compares content ordinally, not references, so a new string
				// instance with the same text is not stored.
				if ((this._MEDIUM != value))
				{
					this._MEDIUM = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SOURCESERVICE", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
		public string SOURCESERVICE
		{
			get
			{
				return this._SOURCESERVICE;
			}
			set
			{
				if ((this._SOURCESERVICE != value))
				{
					this._SOURCESERVICE = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SOURCEUSER", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=8)]
		public string SOURCEUSER
		{
			get
			{
				return this._SOURCEUSER;
			}
			set
			{
				if ((this._SOURCEUSER != value))
				{
					this._SOURCEUSER = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DESTINATION", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=9)]
		public string DESTINATION
		{
			get
			{
				return this._DESTINATION;
			}
			set
			{
				if ((this._DESTINATION != value))
				{
					this._DESTINATION = value;
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never keeps this column out of LINQ to SQL's optimistic concurrency check,
		/// which matters for NText because SQL Server cannot compare ntext values with the equals
		/// operator.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ALERTTEXT", DbType="NText NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=10)]
		public string ALERTTEXT
		{
			get
			{
				return this._ALERTTEXT;
			}
			set
			{
				if ((this._ALERTTEXT != value))
				{
					this._ALERTTEXT = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TRIGGEREDRULE", DbType="NVarChar(100)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=11)]
		public string TRIGGEREDRULE
		{
			get
			{
				return this._TRIGGEREDRULE;
			}
			set
			{
				if ((this._TRIGGEREDRULE != value))
				{
					this._TRIGGEREDRULE = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_STATUS", DbType="NVarChar(20) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=12)]
		public string STATUS
		{
			get
			{
				return this._STATUS;
			}
			set
			{
				if ((this._STATUS != value))
				{
					this._STATUS = value;
				}
			}
		}
		
		/// <summary>
		/// This column has the same required NText, never-checked mapping as ALERTTEXT.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MSGDATA", DbType="NText NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=13)]
		public string MSGDATA
		{
			get
			{
				return this._MSGDATA;
			}
			set
			{
				if ((this._MSGDATA != value))
				{
					this._MSGDATA = value;
				}
			}
		}
		
		/// <summary>
		/// CREATIONTIME is the only non-nullable DateTime in this class; ACCEPTEDTIME, CLOSINGTIME
		/// and TICKETTIMEOUT are all Nullable.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CREATIONTIME", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=14)]
		public System.DateTime CREATIONTIME
		{
			get
			{
				return this._CREATIONTIME;
			}
			set
			{
				// DateTime inequality compares Ticks only and ignores Kind, so a value that
				// differs only in Kind counts as equal and is not stored.
				if ((this._CREATIONTIME != value))
				{
					this._CREATIONTIME = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ACCEPTEDTIME", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=15)]
		public System.Nullable<System.DateTime> ACCEPTEDTIME
		{
			get
			{
				return this._ACCEPTEDTIME;
			}
			set
			{
				// Lifted inequality on Nullable treats null and null as equal, so no write
				// happens. A null compared with any DateTime is unequal, so setting a value over
				// null, or null over a value, always assigns.
				if ((this._ACCEPTEDTIME != value))
				{
					this._ACCEPTEDTIME = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CLOSINGTIME", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=16)]
		public System.Nullable<System.DateTime> CLOSINGTIME
		{
			get
			{
				return this._CLOSINGTIME;
			}
			set
			{
				if ((this._CLOSINGTIME != value))
				{
					this._CLOSINGTIME = value;
				}
			}
		}
		
		/// <summary>
		/// This column and the other Nullable int columns below come back as null when the row's
		/// value is NULL. Callers must check HasValue first, because reading Value on null throws
		/// InvalidOperationException.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OPTIONS", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=17)]
		public System.Nullable<int> OPTIONS
		{
			get
			{
				return this._OPTIONS;
			}
			set
			{
				// Lifted inequality means replacing null with 0 is a change and gets stored,
				// because null and 0 are not equal.
				if ((this._OPTIONS != value))
				{
					this._OPTIONS = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NOTIFYORIGINATORON", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=18)]
		public System.Nullable<int> NOTIFYORIGINATORON
		{
			get
			{
				return this._NOTIFYORIGINATORON;
			}
			set
			{
				if ((this._NOTIFYORIGINATORON != value))
				{
					this._NOTIFYORIGINATORON = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NOTIFYADMINSON", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=19)]
		public System.Nullable<int> NOTIFYADMINSON
		{
			get
			{
				return this._NOTIFYADMINSON;
			}
			set
			{
				if ((this._NOTIFYADMINSON != value))
				{
					this._NOTIFYADMINSON = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADMINSTONOTIFY", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=20)]
		public string ADMINSTONOTIFY
		{
			get
			{
				return this._ADMINSTONOTIFY;
			}
			set
			{
				if ((this._ADMINSTONOTIFY != value))
				{
					this._ADMINSTONOTIFY = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ADMINSNOTIFYSERVICE", DbType="NVarChar(100)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=21)]
		public string ADMINSNOTIFYSERVICE
		{
			get
			{
				return this._ADMINSNOTIFYSERVICE;
			}
			set
			{
				if ((this._ADMINSNOTIFYSERVICE != value))
				{
					this._ADMINSNOTIFYSERVICE = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TICKETTIMEOUT", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=22)]
		public System.Nullable<System.DateTime> TICKETTIMEOUT
		{
			get
			{
				return this._TICKETTIMEOUT;
			}
			set
			{
				if ((this._TICKETTIMEOUT != value))
				{
					this._TICKETTIMEOUT = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ESCALATIONSTEPSLEFT", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=23)]
		public System.Nullable<int> ESCALATIONSTEPSLEFT
		{
			get
			{
				return this._ESCALATIONSTEPSLEFT;
			}
			set
			{
				if ((this._ESCALATIONSTEPSLEFT != value))
				{
					this._ESCALATIONSTEPSLEFT = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ITERATIONCOUNT", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=24)]
		public System.Nullable<int> ITERATIONCOUNT
		{
			get
			{
				return this._ITERATIONCOUNT;
			}
			set
			{
				if ((this._ITERATIONCOUNT != value))
				{
					this._ITERATIONCOUNT = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EVENTID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=25)]
		public System.Nullable<int> EVENTID
		{
			get
			{
				return this._EVENTID;
			}
			set
			{
				if ((this._EVENTID != value))
				{
					this._EVENTID = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_STATUSCHANGEUSER", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=26)]
		public string STATUSCHANGEUSER
		{
			get
			{
				return this._STATUSCHANGEUSER;
			}
			set
			{
				if ((this._STATUSCHANGEUSER != value))
				{
					this._STATUSCHANGEUSER = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_STATUSCHANGESERVICE", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=27)]
		public string STATUSCHANGESERVICE
		{
			get
			{
				return this._STATUSCHANGESERVICE;
			}
			set
			{
				if ((this._STATUSCHANGESERVICE != value))
				{
					this._STATUSCHANGESERVICE = value;
				}
			}
		}
		
		/// <summary>
		/// Unlike ALERTTEXT and MSGDATA, this NText column is nullable, though it is still excluded
		/// from concurrency checks.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_STATUSCHANGEREASON", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=28)]
		public string STATUSCHANGEREASON
		{
			get
			{
				return this._STATUSCHANGEREASON;
			}
			set
			{
				if ((this._STATUSCHANGEREASON != value))
				{
					this._STATUSCHANGEREASON = value;
				}
			}
		}
		
		/// <summary>
		/// AcceptedBy and IsAcceptable use mixed case, so the mapped column names carry that same
		/// casing.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AcceptedBy", DbType="NVarChar(100)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=29)]
		public string AcceptedBy
		{
			get
			{
				return this._AcceptedBy;
			}
			set
			{
				if ((this._AcceptedBy != value))
				{
					this._AcceptedBy = value;
				}
			}
		}
		
		/// <summary>
		/// Bit maps to a three-state bool?: true, false, or null when the row's value is NULL. A
		/// plain if test needs == true or GetValueOrDefault.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsAcceptable", DbType="Bit")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=30)]
		public System.Nullable<bool> IsAcceptable
		{
			get
			{
				return this._IsAcceptable;
			}
			set
			{
				if ((this._IsAcceptable != value))
				{
					this._IsAcceptable = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TEAM", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=31)]
		public System.Nullable<int> TEAM
		{
			get
			{
				return this._TEAM;
			}
			set
			{
				if ((this._TEAM != value))
				{
					this._TEAM = value;
				}
			}
		}
		
		/// <summary>
		/// STATUSGROUP takes Order 32, the last slot. A new column added to this class would need
		/// Order 33 or higher to keep the existing element order.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_STATUSGROUP", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=32)]
		public System.Nullable<int> STATUSGROUP
		{
			get
			{
				return this._STATUSGROUP;
			}
			set
			{
				if ((this._STATUSGROUP != value))
				{
					this._STATUSGROUP = value;
				}
			}
		}
	}

	/// <summary>
	/// Holds one row of four columns, every one Nullable, so any column of a returned row may be
	/// NULL. Its DataMember Order values run from 1 to 4.
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public class fn_OnCallCalculateFillGapResult
	{
		
		private System.Nullable<int> _nResult;
		
		private System.Nullable<int> _ShiftID;
		
		private System.Nullable<System.DateTime> _ShiftDateStart;
		
		private System.Nullable<System.DateTime> _ShiftDateEnd;

		/// <summary>
		/// This constructor exists for the same reason as the first class's: LINQ to SQL creates
		/// the object before it writes the storage fields.
		/// </summary>
		public fn_OnCallCalculateFillGapResult()
		{
		}

		/// <summary>
		/// nResult is mapped under that exact name. Like every property here, its column name is
		/// the property name, because no Name appears in the attribute.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_nResult", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
		public System.Nullable<int> nResult
		{
			get
			{
				return this._nResult;
			}
			set
			{
				if ((this._nResult != value))
				{
					this._nResult = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShiftID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		public System.Nullable<int> ShiftID
		{
			get
			{
				return this._ShiftID;
			}
			set
			{
				if ((this._ShiftID != value))
				{
					this._ShiftID = value;
				}
			}
		}
		
		/// <summary>
		/// Nothing here relates ShiftDateStart to ShiftDateEnd. Either one may be null on its own,
		/// and any ordering between them comes only from the returned data.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShiftDateStart", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
		public System.Nullable<System.DateTime> ShiftDateStart
		{
			get
			{
				return this._ShiftDateStart;
			}
			set
			{
				if ((this._ShiftDateStart != value))
				{
					this._ShiftDateStart = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShiftDateEnd", DbType="DateTime")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
		public System.Nullable<System.DateTime> ShiftDateEnd
		{
			get
			{
				return this._ShiftDateEnd;
			}
			set
			{
				// Assignment follows the same Nullable rule as ShiftDateStart: null over null is
				// skipped, and any other difference is stored.
				if ((this._ShiftDateEnd != value))
				{
					this._ShiftDateEnd = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
