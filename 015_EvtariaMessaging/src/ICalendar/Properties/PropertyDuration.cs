/*
 * Converts a nullable TimeSpan to and from an iCalendar duration such as "P2W" or "-P1DT2H30M".
 * The getter walks the characters after the P, collecting runs of digits and giving each run to
 * the field named by the letter that ends it. The setter writes whole weeks alone, and otherwise
 * writes days followed by a T section for hours, minutes and seconds.
 */
using System;

namespace Evtaria.Messaging.ICalendar.Properties
{
    public class PropertyDuration : ICalendar.Common.Property
    {
        public PropertyDuration() : this(null)
        {
        }

        public PropertyDuration(TimeSpan? tsValue)
        {
            Duration = tsValue;
        }

        public TimeSpan? Duration
        {
            get
            {
                string strDur = Value;
                if (strDur == null)
                {
                    return null;
                }

                bool bNeg = false;
                // "+P" and "P" read as positive, "-P" as negative, and any other start gives null.
                if (strDur.StartsWith("-P") == true)
                {
                    bNeg = true;
                }
                else if ((strDur.StartsWith("+P") == false) && (strDur.StartsWith("P") == false))
                {
                    return null;
                }

                //                 " P[nW]|[nD][T[nH][nM][nS]] | T[nH]nM[nS] ]

                int nWeeks = 0;
                int nDays = 0;
                int nHours = 0;
                int nMinutes = 0;
                int nSeconds = 0;

                // start after "P"
                int iPos = strDur.StartsWith("P") ? 1 : 2;
                for (int i = iPos; i < strDur.Length; i++)
                {
                    // Each non-digit ends a number. T and unknown letters only move iPos past
                    // them, and digits after the last letter are ignored. For "-P1DT2H30M": D at
                    // index 3 gives 1 day, T moves to index 5, H at 6 gives 2 hours, and M at 9
                    // gives 30 minutes. A letter with no digits before it passes an empty string
                    // to int.Parse, which throws.
                    if (char.IsDigit(strDur[i]) == false)
                    {
                        if (strDur[i] == 'W')
                        {
                            nWeeks = int.Parse(strDur.Substring(iPos, i - iPos));
                        }
                        else if (strDur[i] == 'D')
                        {
                            nDays = int.Parse(strDur.Substring(iPos, i - iPos));
                        }
                        else if (strDur[i] == 'H')
                        {
                            nHours = int.Parse(strDur.Substring(iPos, i - iPos));
                        }
                        else if (strDur[i] == 'M')
                        {
                            nMinutes = int.Parse(strDur.Substring(iPos, i - iPos));
                        }
                        else if (strDur[i] == 'S')
                        {
                            nSeconds = int.Parse(strDur.Substring(iPos, i - iPos));
                        }
                        iPos = i + 1;
                    }
                }

                // Weeks fold into days, and the sign is applied only after the span is built.
                TimeSpan tsRet = new TimeSpan(7 * nWeeks + nDays, nHours, nMinutes, nSeconds);
                return bNeg ? tsRet.Negate() : tsRet;
            }
            set
            {
                // A zero span clears the value, so it reads back as null rather than
                // TimeSpan.Zero.
                if ((value == null) || (value.Value.TotalSeconds == 0))
                {
                    Value = null;
                }
                else
                {
                    TimeSpan tsDur = value.Value;

                    System.Text.StringBuilder strBuild = new System.Text.StringBuilder(tsDur.TotalSeconds > 0 ? "P" : "-P");
                    // The sign is taken before Duration() makes the span positive, and
                    // milliseconds are never written.
                    tsDur = tsDur.Duration();

                    // 14 days with no time part becomes "P2W"; 15 days becomes "P15D".
                    if (tsDur.Hours + tsDur.Minutes + tsDur.Seconds == 0 && tsDur.Days % 7 == 0)
                    {
                        strBuild.AppendFormat("{0}W", tsDur.Days / 7);
                    }
                    else
                    {
                        if (tsDur.Days > 0)
                        {
                            strBuild.AppendFormat("{0}D", tsDur.Days);
                        }

                        if (tsDur.Hours + tsDur.Minutes + tsDur.Seconds > 0)
                        {
                            strBuild.Append("T");
                            if (tsDur.Hours > 0)
                            {
                                strBuild.AppendFormat("{0}H", tsDur.Hours);
                                // With hours present and non-zero seconds, minutes are always
                                // written, so 1h 0m 5s becomes "PT1H0M5S". Without hours, zero
                                // minutes are left out, so 5s becomes "PT5S".
                                if (tsDur.Seconds > 0)
                                {
                                    strBuild.AppendFormat("{0}M{1}S", tsDur.Minutes, tsDur.Seconds);
                                }
                                else if (tsDur.Minutes > 0)
                                {
                                    strBuild.AppendFormat("{0}M", tsDur.Minutes);
                                }
                            }
                            else
                            {
                                if (tsDur.Minutes > 0)
                                {
                                    strBuild.AppendFormat("{0}M", tsDur.Minutes);
                                }

                                if (tsDur.Seconds > 0)
                                {
                                    strBuild.AppendFormat("{0}S", tsDur.Seconds);
                                }
                            }
                        }
                    }
                    Value = strBuild.ToString();
                }
            }
        }
    }
}
