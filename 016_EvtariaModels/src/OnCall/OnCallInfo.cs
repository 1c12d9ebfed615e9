/*
 * Models one on-call assignment of a plan: the team, a time window made of start and end day codes
 * plus times of day, the on-duty profile with its addresses and shift, and its backups. Read-only
 * properties derive state from these inputs. Holiday or exception detection feeds
 * IsHolidayOrExceptionDayWithTime, and both feed IsOnCallService together with the 24x7 plan flag.
 * Members without DataMember, such as team addresses, the neighbouring holiday and exception dates
 * and times, and ScheduleId, are outside the data contract and must be set by whatever builds the
 * object.
 */
using System;
using Evtaria.Common.Definitions;
using System.Runtime.Serialization;
using Evtaria.Models.Teams;
using Evtaria.Models.Profiles;
using System.Collections.Generic;

namespace Evtaria.Models.OnCall
{
    [Serializable]
    [DataContract()]
    public class OnCallInfo
    {
        [DataMember()]
        public int PlanID
        {
            get;
            set;
        }

        [DataMember()]
        public OnCallPlanOptions PlanOptions
        {
            get;
            set;
        }

        [DataMember()]
        public int TeamID
        {
            get;
            set;
        }

        [DataMember()]
        public String TeamName
        {
            get;
            set;
        }

        [DataMember()]
        public TeamOptions TeamOptions
        {
            get;
            set;
        }

        /// <summary>
        /// Not a DataMember, so it is lost when the object passes through the data contract
        /// serializer.
        /// </summary>
        public List<OnCallContactAddressInfo> TeamAddresses
        {
            get;
            set;
        }

        // -1 Holidays, -2 Exceptions, 1-7 = Weekday (Sunday to Saturday)
        [DataMember()]
        public int? DayStart
        {
            get;
            set;
        }

        // -1 Holidays, -2 Exceptions, 1-7 = Weekday (Sunday to Saturday)
        [DataMember()]
        public int? DayEnd
        {
            get;
            set;
        }

        /// <summary>
        /// True only when both ends carry -1 or -2, in any mix; a null end or a weekday code at
        /// either end gives false. For example, DayStart -1 with DayEnd -2 is true, and DayStart -1
        /// with DayEnd 3 is false.
        /// </summary>
        public Boolean IsHolidayOrExceptionDay
        {
            get
            {
                return (this.DayStart == -1 || this.DayStart == -2) &&
                    (this.DayEnd == -1 || this.DayEnd == -2);
            }
        }

        /// <summary>
        /// Also requires a positive span within the day. 08:00 to 17:00 counts; equal times such as
        /// 00:00 to 00:00, or an end before the start, do not.
        /// </summary>
        public Boolean IsHolidayOrExceptionDayWithTime
        {
            get { return this.IsHolidayOrExceptionDay && this.TimeEnd > this.TimeStart; }
        }

        /// <summary>
        /// Tests only the AlldayOnCall flag; other plan option bits do not affect it.
        /// </summary>
        public Boolean Is24x7OnCall
        {
            get { return (this.PlanOptions & OnCallPlanOptions.AlldayOnCall) == OnCallPlanOptions.AlldayOnCall; }
        }

        /// <summary>
        /// First excludes holiday or exception rows that have no time window, then requires either
        /// the 24x7 flag or both day codes. For example, DayStart 2 with DayEnd 6 gives true.
        /// DayStart -1 with DayEnd -1 and TimeStart equal to TimeEnd gives false even with the 24x7
        /// flag. DayStart null without the flag gives false.
        /// </summary>
        public Boolean IsOnCallService
        {
            get { return (!this.IsHolidayOrExceptionDay || this.IsHolidayOrExceptionDayWithTime) && (Is24x7OnCall || (this.DayStart != null && this.DayEnd != null)); }
        }

        [DataMember()]
        public TimeSpan TimeStart
        {
            get;
            set;
        }

        [DataMember()]
        public TimeSpan TimeEnd
        {
            get;
            set;
        }

        [DataMember()]
        public TimeSpan HandoverTime
        {
            get;
            set;
        }

        [DataMember()]
        public int? ProfileID
        {
            get;
            set;
        }

        [DataMember()]
        public String ProfileName
        {
            get;
            set;
        }

        [DataMember()]
        public int? ProfileStatus
        {
            get;
            set;
        }

        /// <summary>
        /// Same 2-bit test as OnCallBackup.HasAlertsOff; a null ProfileStatus yields false.
        /// </summary>
        public Boolean HasAlertsOff
        {
            get
            {
                return (this.ProfileStatus & 2) == 2;
            }
        }

        [DataMember()]
        public string ProfileImageContent
        {
            get;
            set;
        }

        [DataMember()]
        public List<ContactAddressInfo> Addresses
        {
            get;
            set;
        }

        [DataMember()]
        public DateTime? ShiftStart
        {
            get;
            set;
        }

        [DataMember()]
        public DateTime? ShiftEnd
        {
            get;
            set;
        }

        [DataMember()]
        public DateTime? ScheduleShiftStart
        {
            get;
            set;
        }

        [DataMember()]
        public DateTime? ScheduleShiftEnd
        {
            get;
            set;
        }

        [DataMember()]
        public int? ShiftHierarchy
        {
            get;
            set;
        }

        [DataMember()]
        public OnCallShiftOptions? ShiftOptions
        {
            get;
            set;
        }

        [DataMember()]
        public List<OnCallBackup> Backups
        {
            get;
            set;
        }

        [DataMember()]
        public String TimeZoneId
        {
            get;
            set;
        }

        /// <summary>
        /// Resolved on every read, with no caching. A null or empty id gives the local zone, and
        /// any exception from the lookup, such as an unknown id, also falls back to the local zone
        /// instead of propagating. Inside the getter the name binds to the System type, so its
        /// static members are called.
        /// </summary>
        public TimeZoneInfo TimeZoneInfo
        {
            get
            {
                try
                {
                    return String.IsNullOrEmpty(this.TimeZoneId) ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(this.TimeZoneId);
                }
                catch
                {
                    return TimeZoneInfo.Local;
                }
            }
        }

        public DateTime? HolidayYesterday
        {
            get;
            set;
        }

        public DateTime? HolidayTomorrow
        {
            get;
            set;
        }

        public DateTime? ExceptionDayYesterday
        {
            get;
            set;
        }

        public DateTime? ExceptionDayTomorrow
        {
            get;
            set;
        }

        public TimeSpan? HolidaysTimeStart
        {
            get;
            set;
        }

        public TimeSpan? HolidaysTimeEnd
        {
            get;
            set;
        }

        public TimeSpan? ExceptionsTimeStart
        {
            get;
            set;
        }

        public TimeSpan? ExceptionsTimeEnd
        {
            get;
            set;
        }

        public int? ScheduleId
        {
            get;
            set;
        }

        /// <summary>
        /// Null nullable values format as empty text, so an unset shift prints as "or -".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}:{1} 24/7?:{2} {3}:{4} - {5}:{6} Handover: {7} or {8}-{9}. IsHolidayOrExceptionDay: {10}, IsOnCallService: {11}, IsHolidayOrExceptionDayWithTime: {12}",
                this.TeamName,
                this.ProfileName,
                this.Is24x7OnCall,
                this.DayStart,
                this.TimeStart,
                this.DayEnd,
                this.TimeEnd,
                this.HandoverTime,
                this.ShiftStart,
                this.ShiftEnd,
                this.IsHolidayOrExceptionDay,
                this.IsOnCallService,
                this.IsHolidayOrExceptionDayWithTime);
        }
    }
}
