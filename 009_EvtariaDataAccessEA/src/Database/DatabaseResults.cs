/*
 * Holds row shapes for the results of stored procedures and table functions, one class per result
 * set, and each class is marked both for LINQ to SQL column mapping and for DataContract
 * serialization. Each public property wraps one private field, and its ColumnAttribute names that
 * field as Storage and gives the SQL type, while its DataMemberAttribute fixes its place in the
 * serialized order. Columns declared NOT NULL use plain value types and the rest use Nullable
 * types. Setters write the field only when the new value differs and raise no change notification,
 * so instances act as plain data holders.
 */
namespace Evtaria.DataAccess.EA.Database {
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Data;
    using System.Linq.Expressions;
    using System;

    /// <summary>
    /// For compatibility with EF
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    public class sp_OnCallGetCurrentDutiesResult
    {
        
        /// <summary>
        /// Backing field for PlanID. The property's ColumnAttribute names it as Storage, so LINQ to
        /// SQL writes the column value straight into this field when it builds a row, without going
        /// through the setter. Renaming the field means changing that Storage string as well.
        /// </summary>
        private int _PlanID;

        /// <summary>
        /// Nullable because the TeamID column is plain Int without NOT NULL, so a row whose TeamID
        /// is NULL leaves this field null and HasValue reports false.
        /// </summary>
        private System.Nullable<int> _TeamID;

        /// <summary>
        /// Typed string even though its column is NOT NULL, so a freshly constructed instance holds
        /// null here until a row value or the setter fills it.
        /// </summary>
        private string _TeamName;

        /// <summary>
        /// Plain int for an Int NOT NULL column, so it starts at 0 on a new instance and can never
        /// hold null.
        /// </summary>
        private int _HandoverTime;

        private int _PlanOptions;

        /// <summary>
        /// DayStart through TimeEnd are four nullable ints in a row, and each maps a nullable Int
        /// column. The code here attaches no unit or range to them.
        /// </summary>
        private System.Nullable<int> _DayStart;

        private System.Nullable<int> _DayEnd;

        private System.Nullable<int> _TimeStart;

        private System.Nullable<int> _TimeEnd;

        /// <summary>
        /// Nullable profile key, so a row can lack it while TeamName, mapped as NOT NULL, is still
        /// expected.
        /// </summary>
        private System.Nullable<int> _ProfileID;

        private string _ProfileName;

        /// <summary>
        /// Status arrives as a raw nullable int, and nothing in this class maps it to an enum or
        /// checks its range.
        /// </summary>
        private System.Nullable<int> _Status;

        /// <summary>
        /// Maps an NVarChar(MAX) column, so the mapping gives this text no length limit, unlike
        /// ProfileName, whose DbType caps it at 100 characters.
        /// </summary>
        private string _ProfileImageContent;

        /// <summary>
        /// ShiftStart and ShiftEnd are nullable DateTime values, and no check here keeps ShiftEnd
        /// after ShiftStart.
        /// </summary>
        private System.Nullable<System.DateTime> _ShiftStart;

        private System.Nullable<System.DateTime> _ShiftEnd;

        /// <summary>
        /// ShiftHierarchy and ShiftOptions are nullable ints passed through unchanged from the
        /// result set.
        /// </summary>
        private System.Nullable<int> _ShiftHierarchy;

        private System.Nullable<int> _ShiftOptions;

        /// <summary>
        /// Holiday and exception windows come as two pairs of nullable ints, start and end, and
        /// each side can be null on its own.
        /// </summary>
        private System.Nullable<int> _HolidaysTimeStart;

        private System.Nullable<int> _HolidaysTimeEnd;

        private System.Nullable<int> _ExceptionsTimeStart;

        private System.Nullable<int> _ExceptionsTimeEnd;

        /// <summary>
        /// Four nullable dates follow, one pair for holidays and one for exception days, each split
        /// into a yesterday and a tomorrow value.
        /// </summary>
        private System.Nullable<System.DateTime> _HolidayYesterday;

        private System.Nullable<System.DateTime> _HolidayTomorrow;

        private System.Nullable<System.DateTime> _ExceptionDayYesterday;

        private System.Nullable<System.DateTime> _ExceptionDayTomorrow;

        /// <summary>
        /// Public parameterless constructor that sets nothing, leaving every field at its default
        /// until column values are written: 0 for ints and null for nullable and string fields.
        /// </summary>
        public sp_OnCallGetCurrentDutiesResult()
        {
        }

        /// <summary>
        /// Int NOT NULL maps to a non-nullable int. Order 1 makes PlanID the first element the
        /// DataContract serializer writes, and this class's Order numbers run 1 to 25 without
        /// repeats, so they alone fix the element order.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_PlanID", DbType = "Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public int PlanID
        {
            // Returns the field as stored, with no conversion or default substitution.
            get
            {
                return this._PlanID;
            }
            // The setter writes only when the value changes and does nothing else, so an equal
            // value is a no-op. For example, setting 7 when _PlanID is already 7 compares 7 != 7,
            // gets false and skips the write.
            set
            {
                if ((this._PlanID != value))
                {
                    this._PlanID = value;
                }
            }
        }
        
        /// <summary>
        /// The DbType lacks NOT NULL, so the property is int? and a NULL team column comes through
        /// as null rather than 0.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_TeamID", DbType = "Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public System.Nullable<int> TeamID
        {
            get
            {
                return this._TeamID;
            }
            set
            {
                // Lifted comparison on int?: null != null is false, so null stays null without a
                // write, while null != 3 is true and stores 3.
                if ((this._TeamID != value))
                {
                    this._TeamID = value;
                }
            }
        }
        
        /// <summary>
        /// CanBeNull = false tells LINQ to SQL that the column holds no NULLs, yet the string
        /// property still accepts null through this setter, which performs no check.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_TeamName", DbType = "NVarChar(255) NOT NULL", CanBeNull = false)]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string TeamName
        {
            get
            {
                return this._TeamName;
            }
            set
            {
                // String != compares contents, not references, so assigning an equal string built
                // elsewhere skips the write and keeps the current instance.
                if ((this._TeamName != value))
                {
                    this._TeamName = value;
                }
            }
        }
        
        /// <summary>
        /// HandoverTime is an Int NOT NULL column in serialized position 4, and the class does not
        /// convert it to a time type.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_HandoverTime", DbType = "Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public int HandoverTime
        {
            get
            {
                return this._HandoverTime;
            }
            set
            {
                if ((this._HandoverTime != value))
                {
                    this._HandoverTime = value;
                }
            }
        }
        
        /// <summary>
        /// PlanOptions is kept as a raw int from an Int NOT NULL column, and nothing in this class
        /// decodes it.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_PlanOptions", DbType = "Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public int PlanOptions
        {
            get
            {
                return this._PlanOptions;
            }
            set
            {
                if ((this._PlanOptions != value))
                {
                    this._PlanOptions = value;
                }
            }
        }
        
        /// <summary>
        /// DayStart is a nullable Int column, as are DayEnd, TimeStart and TimeEnd after it. The
        /// getter can return null, and reading Value on a null int? throws
        /// InvalidOperationException, so test HasValue first.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_DayStart", DbType = "Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
        public System.Nullable<int> DayStart
        {
            get
            {
                return this._DayStart;
            }
            set
            {
                if ((this._DayStart != value))
                {
                    this._DayStart = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_DayEnd", DbType = "Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 7)]
        public System.Nullable<int> DayEnd
        {
            get
            {
                return this._DayEnd;
            }
            set
            {
                if ((this._DayEnd != value))
                {
                    this._DayEnd = value;
                }
            }
        }
        
        /// <summary>
        /// TimeStart follows the same pattern: a nullable Int column, an int? property, serialized
        /// at position 8.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_TimeStart", DbType = "Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 8)]
        public System.Nullable<int> TimeStart
        {
            get
            {
                return this._TimeStart;
            }
            set
            {
                if ((this._TimeStart != value))
                {
                    this._TimeStart = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_TimeEnd", DbType = "Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 9)]
        public System.Nullable<int> TimeEnd
        {
            get
            {
                return this._TimeEnd;
            }
            set
            {
                if ((this._TimeEnd != value))
                {
                    this._TimeEnd = value;
                }
            }
        }
        
        /// <summary>
        /// ProfileID is nullable here, so a row can come back with no profile key while still
        /// carrying PlanID and TeamName.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ProfileID", DbType = "Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 10)]
        public System.Nullable<int> ProfileID
        {
            get
            {
                return this._ProfileID;
            }
            set
            {
                if ((this._ProfileID != value))
                {
                    this._ProfileID = value;
                }
            }
        }
        
        /// <summary>
        /// NVarChar(100) sets the column size only, and the setter performs no length check, so the
        /// property accepts a longer string.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ProfileName", DbType = "NVarChar(100)")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 11)]
        public string ProfileName
        {
            get
            {
                return this._ProfileName;
            }
            set
            {
                if ((this._ProfileName != value))
                {
                    this._ProfileName = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Status", DbType = "Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 12)]
        public System.Nullable<int> Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if ((this._Status != value))
                {
                    this._Status = value;
                }
            }
        }
        
        /// <summary>
        /// ProfileImageContent carries NVarChar(MAX) text and is serialized in position 13 like any
        /// other string member.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ProfileImageContent", DbType = "NVarChar(MAX)")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 13)]
        public string ProfileImageContent
        {
            get
            {
                return this._ProfileImageContent;
            }
            set
            {
                if ((this._ProfileImageContent != value))
                {
                    this._ProfileImageContent = value;
                }
            }
        }
        
        /// <summary>
        /// A DateTime column mapped to DateTime?, so a NULL shift start comes through as null.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ShiftStart", DbType = "DateTime")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 14)]
        public System.Nullable<System.DateTime> ShiftStart
        {
            get
            {
                return this._ShiftStart;
            }
            set
            {
                // The lifted DateTime comparison checks Ticks only, so a value equal in Ticks but
                // differing in Kind counts as unchanged and the old Kind stays.
                if ((this._ShiftStart != value))
                {
                    this._ShiftStart = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ShiftEnd", DbType = "DateTime")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 15)]
        public System.Nullable<System.DateTime> ShiftEnd
        {
            get
            {
                return this._ShiftEnd;
            }
            set
            {
                if ((this._ShiftEnd != value))
                {
                    this._ShiftEnd = value;
                }
            }
        }
        
        /// <summary>
        /// ShiftHierarchy is an int? in position 16, and this class gives it no ordering meaning.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ShiftHierarchy", DbType = "Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 16)]
        public System.Nullable<int> ShiftHierarchy
        {
            get
            {
                return this._ShiftHierarchy;
            }
            set
            {
                if ((this._ShiftHierarchy != value))
                {
                    this._ShiftHierarchy = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ShiftOptions", DbType = "Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 17)]
        public System.Nullable<int> ShiftOptions
        {
            get
            {
                return this._ShiftOptions;
            }
            set
            {
                if ((this._ShiftOptions != value))
                {
                    this._ShiftOptions = value;
                }
            }
        }
        
        /// <summary>
        /// Order values are unique and consecutive, so inserting a new member among positions 18 to
        /// 21 means renumbering every later member, which shifts the serialized element order.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_HolidaysTimeStart", DbType = "Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 18)]
        public System.Nullable<int> HolidaysTimeStart
        {
            get
            {
                return this._HolidaysTimeStart;
            }
            set
            {
                if ((this._HolidaysTimeStart != value))
                {
                    this._HolidaysTimeStart = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_HolidaysTimeEnd", DbType = "Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 19)]
        public System.Nullable<int> HolidaysTimeEnd
        {
            get
            {
                return this._HolidaysTimeEnd;
            }
            set
            {
                if ((this._HolidaysTimeEnd != value))
                {
                    this._HolidaysTimeEnd = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ExceptionsTimeStart", DbType = "Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 20)]
        public System.Nullable<int> ExceptionsTimeStart
        {
            get
            {
                return this._ExceptionsTimeStart;
            }
            set
            {
                if ((this._ExceptionsTimeStart != value))
                {
                    this._ExceptionsTimeStart = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ExceptionsTimeEnd", DbType = "Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 21)]
        public System.Nullable<int> ExceptionsTimeEnd
        {
            get
            {
                return this._ExceptionsTimeEnd;
            }
            set
            {
                if ((this._ExceptionsTimeEnd != value))
                {
                    this._ExceptionsTimeEnd = value;
                }
            }
        }
        
        /// <summary>
        /// HolidayYesterday and HolidayTomorrow, positions 22 and 23, each map a nullable DateTime
        /// column.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_HolidayYesterday", DbType = "DateTime")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 22)]
        public System.Nullable<System.DateTime> HolidayYesterday
        {
            get
            {
                return this._HolidayYesterday;
            }
            set
            {
                if ((this._HolidayYesterday != value))
                {
                    this._HolidayYesterday = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_HolidayTomorrow", DbType = "DateTime")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 23)]
        public System.Nullable<System.DateTime> HolidayTomorrow
        {
            get
            {
                return this._HolidayTomorrow;
            }
            set
            {
                if ((this._HolidayTomorrow != value))
                {
                    this._HolidayTomorrow = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ExceptionDayYesterday", DbType = "DateTime")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 24)]
        public System.Nullable<System.DateTime> ExceptionDayYesterday
        {
            get
            {
                return this._ExceptionDayYesterday;
            }
            set
            {
                if ((this._ExceptionDayYesterday != value))
                {
                    this._ExceptionDayYesterday = value;
                }
            }
        }
        
        /// <summary>
        /// The last member, at position 25, closes the ordered list, so a column appended after it
        /// would take Order 26.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ExceptionDayTomorrow", DbType = "DateTime")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order = 25)]
        public System.Nullable<System.DateTime> ExceptionDayTomorrow
        {
            get
            {
                return this._ExceptionDayTomorrow;
            }
            set
            {
                if ((this._ExceptionDayTomorrow != value))
                {
                    this._ExceptionDayTomorrow = value;
                }
            }
        }
    }

    /// <summary>
    /// For compatibility with EF
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    public class sp_TrackMailMessageResult
    {
        
        /// <summary>
        /// The only column of this result, an Int NOT NULL value, so it is 0 on a new instance.
        /// </summary>
        private int _Column1;
        
        /// <summary>
        /// Parameterless constructor with an empty body, doing the same as the implicit default
        /// one.
        /// </summary>
        public sp_TrackMailMessageResult()
        {
        }
        
        /// <summary>
        /// Name is set to an empty string here. The other classes in this file omit Name, which
        /// makes LINQ to SQL use the property name as the column name.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name="", Storage="_Column1", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int Column1
        {
            get
            {
                return this._Column1;
            }
            set
            {
                if ((this._Column1 != value))
                {
                    this._Column1 = value;
                }
            }
        }
    }

    /// <summary>
    /// For compatibility with EF
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    public class fn_GetEntityIdsOfSameTenantResult
    {
        
        /// <summary>
        /// Single-column row carrying one non-nullable entity ID.
        /// </summary>
        private int _EntityID;

        public fn_GetEntityIdsOfSameTenantResult()
        {
        }
        
        /// <summary>
        /// Int NOT NULL, so every row yields an int, never null.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntityID", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int EntityID
        {
            get
            {
                return this._EntityID;
            }
            set
            {
                if ((this._EntityID != value))
                {
                    this._EntityID = value;
                }
            }
        }
    }

    /// <summary>
    /// For compatibility with EF
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    public class fn_GetEntityIdsOfSameTenant2Result
    {
        
        /// <summary>
        /// Same shape as fn_GetEntityIdsOfSameTenantResult but a distinct type, so a list of one
        /// cannot be assigned to a variable typed for the other without copying the values.
        /// </summary>
        private int _EntityID;

        public fn_GetEntityIdsOfSameTenant2Result()
        {
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntityID", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int EntityID
        {
            get
            {
                return this._EntityID;
            }
            set
            {
                if ((this._EntityID != value))
                {
                    this._EntityID = value;
                }
            }
        }
    }

    /// <summary>
    /// For compatibility with EF
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    public class fn_GetAllowedPolicyIdsOfUserResult
    {
        
        /// <summary>
        /// Among this file's single-column results, PolicyId is the only nullable column, so a row
        /// can carry a null PolicyId.
        /// </summary>
        private System.Nullable<int> _PolicyId;

        public fn_GetAllowedPolicyIdsOfUserResult()
        {
        }
        
        /// <summary>
        /// Int without NOT NULL gives int?, so reading PolicyId.Value on a null row throws
        /// InvalidOperationException.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PolicyId", DbType="Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Nullable<int> PolicyId
        {
            get
            {
                return this._PolicyId;
            }
            set
            {
                if ((this._PolicyId != value))
                {
                    this._PolicyId = value;
                }
            }
        }
    }

    /// <summary>
    /// For compatibility with EF
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    public class fn_GetGlobalSystemAdminIDsResult
    {
        
        /// <summary>
        /// Non-nullable profile ID, one per row.
        /// </summary>
        private int _ProfileID;

        public fn_GetGlobalSystemAdminIDsResult()
        {
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileID", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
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
                    this._ProfileID = value;
                }
            }
        }
    }

    /// <summary>
    /// For compatibility with EF
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute()]
    public class sp_GetBufferedTenantInconsistenciesResult
    {
        
        /// <summary>
        /// Row describing one buffered tenant inconsistency between a parent entity and a child
        /// entity. ID maps an Int NOT NULL column.
        /// </summary>
        private int _ID;

        /// <summary>
        /// TenantID is the only nullable int in this class, and TenantName is nullable too, so a
        /// row can lack tenant data while the parent and child columns stay filled.
        /// </summary>
        private System.Nullable<int> _TenantID;

        private int _ParentEntityID;

        /// <summary>
        /// Entity and relation types are raw ints, and nothing in this class converts them to enums
        /// or checks their range.
        /// </summary>
        private int _ParentEntityType;

        private int _ChildEntityID;

        private int _ChildEntityType;

        private int _RelationType;

        /// <summary>
        /// The string columns split into two groups. ParentName and ChildName are NOT NULL with
        /// CanBeNull = false, while TenantName and both display names may be null.
        /// </summary>
        private string _TenantName;

        private string _ParentName;

        private string _ParentDisplayName;

        private string _ChildName;

        private string _ChildDisplayName;

        /// <summary>
        /// Bit NOT NULL maps to bool, so a new instance reports false until a row sets it.
        /// </summary>
        private bool _ChildDeleted;

        public sp_GetBufferedTenantInconsistenciesResult()
        {
        }
        
        /// <summary>
        /// Order numbers here run 1 to 13 in the same sequence as the fields, with no gaps or
        /// repeats.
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
                if ((this._ID != value))
                {
                    this._ID = value;
                }
            }
        }
        
        /// <summary>
        /// Int without NOT NULL, hence int?, at position 2.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TenantID", DbType="Int")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public System.Nullable<int> TenantID
        {
            get
            {
                return this._TenantID;
            }
            set
            {
                if ((this._TenantID != value))
                {
                    this._TenantID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentEntityID", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int ParentEntityID
        {
            get
            {
                return this._ParentEntityID;
            }
            set
            {
                if ((this._ParentEntityID != value))
                {
                    this._ParentEntityID = value;
                }
            }
        }
        
        /// <summary>
        /// ParentEntityType and ChildEntityType hold numeric type codes from the database as plain
        /// ints.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentEntityType", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public int ParentEntityType
        {
            get
            {
                return this._ParentEntityType;
            }
            set
            {
                if ((this._ParentEntityType != value))
                {
                    this._ParentEntityType = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChildEntityID", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public int ChildEntityID
        {
            get
            {
                return this._ChildEntityID;
            }
            set
            {
                if ((this._ChildEntityID != value))
                {
                    this._ChildEntityID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChildEntityType", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public int ChildEntityType
        {
            get
            {
                return this._ChildEntityType;
            }
            set
            {
                if ((this._ChildEntityType != value))
                {
                    this._ChildEntityType = value;
                }
            }
        }
        
        /// <summary>
        /// RelationType, position 7, is likewise a raw Int NOT NULL value.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RelationType", DbType="Int NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public int RelationType
        {
            get
            {
                return this._RelationType;
            }
            set
            {
                if ((this._RelationType != value))
                {
                    this._RelationType = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TenantName", DbType="NVarChar(255)")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public string TenantName
        {
            get
            {
                return this._TenantName;
            }
            set
            {
                if ((this._TenantName != value))
                {
                    this._TenantName = value;
                }
            }
        }
        
        /// <summary>
        /// CanBeNull = false records the NOT NULL column for LINQ to SQL, yet the setter still lets
        /// code assign null.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentName", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public string ParentName
        {
            get
            {
                return this._ParentName;
            }
            set
            {
                if ((this._ParentName != value))
                {
                    this._ParentName = value;
                }
            }
        }
        
        /// <summary>
        /// Nullable, unlike ParentName, so a row can carry a parent name but no display name.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentDisplayName", DbType="NVarChar(255)")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=10)]
        public string ParentDisplayName
        {
            get
            {
                return this._ParentDisplayName;
            }
            set
            {
                if ((this._ParentDisplayName != value))
                {
                    this._ParentDisplayName = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChildName", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=11)]
        public string ChildName
        {
            get
            {
                return this._ChildName;
            }
            set
            {
                if ((this._ChildName != value))
                {
                    this._ChildName = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChildDisplayName", DbType="NVarChar(255)")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=12)]
        public string ChildDisplayName
        {
            get
            {
                return this._ChildDisplayName;
            }
            set
            {
                if ((this._ChildDisplayName != value))
                {
                    this._ChildDisplayName = value;
                }
            }
        }
        
        /// <summary>
        /// Bit NOT NULL maps to bool, the last member at position 13.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChildDeleted", DbType="Bit NOT NULL")]
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=13)]
        public bool ChildDeleted
        {
            get
            {
                return this._ChildDeleted;
            }
            set
            {
                // Assigning the current bool value skips the write, like every other setter in
                // this file.
                if ((this._ChildDeleted != value))
                {
                    this._ChildDeleted = value;
                }
            }
        }
    }
}
